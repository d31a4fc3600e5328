using System.Xml.Serialization;

namespace Quanedex.Elster.Anmeldung
{
    /// <summary>
    /// ELSTER-Dokument mit Lohnsteuer-Anmeldungen (Format der offenen ELSTER-Schnittstelle).
    /// </summary>
    [XmlRoot("Elster", Namespace = ElsterNamespace.Value)]
    [XmlType(Namespace = ElsterNamespace.Value)]
    public class Elster
    {
        /// <summary>
        /// Die Nutzdatenblöcke des DatenTeils.
        /// </summary>
        [XmlArrayItem("Nutzdatenblock")]
        public NutzdatenblockCType[] DatenTeil { get; set; }
    }
}
