using System.Xml.Serialization;
using Quanedex.Elster.Eric.Models.Basis;

namespace Quanedex.Elster.Eric.Models.Lohn
{
    /// <summary>
    /// Nutzdatenblock eines ELSTER-Dokuments.
    /// </summary>
    [XmlType(Namespace = ElsterNamespaces.ElsterV11)]
    public class NutzdatenblockCType
    {
        /// <summary>
        /// Die Nutzdaten.
        /// </summary>
        public NutzdatenCType Nutzdaten { get; set; }
    }
}
