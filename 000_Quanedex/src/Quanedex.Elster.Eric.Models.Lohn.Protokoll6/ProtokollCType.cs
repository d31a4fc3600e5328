using System.Xml.Serialization;

namespace Quanedex.Elster.Eric.Models.Lohn.Protokoll6
{
    /// <summary>
    /// Verarbeitungsprotokoll der Finanzverwaltung zu einer Lieferung von Lohnsteuerbescheinigungen (Version 6),
    /// abgeholt über die Datenabholung.
    /// </summary>
    [XmlRoot("Protokoll")]
    public class ProtokollCType
    {
        /// <summary>
        /// Status und Ergebnisse je Nutzdatenblock.
        /// </summary>
        public ProtokollDatenTeilCType DatenTeil { get; set; }

        /// <summary>
        /// Version des Protokolls.
        /// </summary>
        [XmlAttribute]
        public string version { get; set; }
    }
}
