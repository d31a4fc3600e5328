using System.Xml.Serialization;
using Quanedex.Elster.Eric.Models.Basis;

namespace Quanedex.Elster.Eric.Models.Lohn
{
    /// <summary>
    /// ELSTER-Dokument mit Lohnsteuerbescheinigungen (ERiC-Format).
    /// </summary>
    [XmlRoot("Elster", Namespace = ElsterNamespaces.ElsterV11)]
    [XmlType(Namespace = ElsterNamespaces.ElsterV11)]
    public class Elster
    {
        /// <summary>
        /// Die Nutzdatenblöcke des DatenTeils.
        /// </summary>
        [XmlArrayItem("Nutzdatenblock")]
        public NutzdatenblockCType[] DatenTeil { get; set; }
    }
}
