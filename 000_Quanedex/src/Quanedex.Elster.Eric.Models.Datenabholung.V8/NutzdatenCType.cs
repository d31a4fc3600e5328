using System.Xml.Serialization;
using Quanedex.Elster.Eric.Models.Basis;

namespace Quanedex.Elster.Eric.Models.Datenabholung.V8
{
    /// <summary>
    /// Nutzdaten der Datenabholung.
    /// </summary>
    [XmlType(Namespace = ElsterNamespaces.ElsterV11)]
    public class NutzdatenCType
    {
        /// <summary>
        /// Auftrag bzw. Antwort der Datenabholung.
        /// </summary>
        public DatenabholungCType Datenabholung { get; set; }
    }
}
