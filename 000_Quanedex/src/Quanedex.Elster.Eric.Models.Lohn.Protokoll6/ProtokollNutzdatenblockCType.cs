using System.Collections.Generic;
using System.Xml.Serialization;

namespace Quanedex.Elster.Eric.Models.Lohn.Protokoll6
{
    /// <summary>
    /// Ergebnis der Verarbeitung eines Nutzdatenblocks.
    /// </summary>
    public class ProtokollNutzdatenblockCType
    {
        /// <summary>
        /// Fehler der nicht verarbeiteten Nutzdatensätze.
        /// </summary>
        [XmlElement("NdSFehler")]
        public List<NdSFehlerCType> NdSFehler { get; set; } = new List<NdSFehlerCType>();

        /// <summary>
        /// NutzdatenTicket des Nutzdatenblocks.
        /// </summary>
        [XmlAttribute]
        public string ticket { get; set; }

        /// <summary>
        /// Anzahl der verarbeiteten Nutzdatensätze.
        /// </summary>
        [XmlAttribute(DataType = "nonNegativeInteger")]
        public string verarbeiteteNdS { get; set; }

        /// <summary>
        /// Anzahl der nicht verarbeiteten Nutzdatensätze.
        /// </summary>
        [XmlAttribute(DataType = "nonNegativeInteger")]
        public string nichtverarbeiteteNdS { get; set; }
    }
}
