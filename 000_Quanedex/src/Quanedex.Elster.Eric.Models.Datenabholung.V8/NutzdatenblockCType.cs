using System.Xml.Serialization;
using Quanedex.Elster.Eric.Models.Basis;

namespace Quanedex.Elster.Eric.Models.Datenabholung.V8
{
    /// <summary>
    /// Nutzdatenblock: Header und Nutzdaten.
    /// </summary>
    [XmlType(Namespace = ElsterNamespaces.ElsterV11)]
    public class NutzdatenblockCType
    {
        /// <summary>
        /// Header des Nutzdatenblocks.
        /// </summary>
        public NutzdatenHeaderCType NutzdatenHeader { get; set; }

        /// <summary>
        /// Die Nutzdaten.
        /// </summary>
        public NutzdatenCType Nutzdaten { get; set; }
    }
}
