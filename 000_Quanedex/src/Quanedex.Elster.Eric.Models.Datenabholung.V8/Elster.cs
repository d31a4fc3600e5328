using System.Xml.Serialization;
using Quanedex.Elster.Eric.Models.Basis;

namespace Quanedex.Elster.Eric.Models.Datenabholung.V8
{
    /// <summary>
    /// ELSTER-Dokument der Datenabholung (der TransferHeader wird von ERiC erstellt).
    /// </summary>
    [XmlRoot("Elster", Namespace = ElsterNamespaces.ElsterV11)]
    [XmlType(Namespace = ElsterNamespaces.ElsterV11)]
    public class Elster
    {
        /// <summary>
        /// Die Nutzdatenblöcke.
        /// </summary>
        public DatenTeilCType DatenTeil { get; set; }
    }
}
