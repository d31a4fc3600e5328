using System.Collections.Generic;
using System.Xml.Serialization;

namespace Quanedex.Elster.Eric.Models.Lohn.Protokoll6
{
    /// <summary>
    /// DatenTeil des Verarbeitungsprotokolls.
    /// </summary>
    public class ProtokollDatenTeilCType
    {
        /// <summary>
        /// Die Ergebnisse je Nutzdatenblock der Lieferung.
        /// </summary>
        [XmlElement("Nutzdatenblock")]
        public List<ProtokollNutzdatenblockCType> Nutzdatenblock { get; set; } = new List<ProtokollNutzdatenblockCType>();

        /// <summary>
        /// Status der Verarbeitung.
        /// </summary>
        [XmlAttribute]
        public ProtokollStatusCodeSType code { get; set; }
    }
}
