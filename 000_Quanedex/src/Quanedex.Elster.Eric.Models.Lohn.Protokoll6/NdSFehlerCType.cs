using System.Xml.Serialization;

namespace Quanedex.Elster.Eric.Models.Lohn.Protokoll6
{
    /// <summary>
    /// Fehler eines nicht verarbeiteten Nutzdatensatzes.
    /// </summary>
    public class NdSFehlerCType
    {
        /// <summary>
        /// Fehlernummer.
        /// </summary>
        [XmlAttribute]
        public string fehlerNummer { get; set; }

        /// <summary>
        /// Fehlertext.
        /// </summary>
        [XmlAttribute]
        public string fehlerText { get; set; }
    }
}
