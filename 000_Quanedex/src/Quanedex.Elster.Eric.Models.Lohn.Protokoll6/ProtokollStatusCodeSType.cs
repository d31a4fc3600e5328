using System.Xml.Serialization;

namespace Quanedex.Elster.Eric.Models.Lohn.Protokoll6
{
    /// <summary>
    /// Status der Verarbeitung einer Lieferung.
    /// </summary>
    public enum ProtokollStatusCodeSType
    {
        /// <summary>
        /// Alle Nutzdatensätze wurden verarbeitet.
        /// </summary>
        [XmlEnum("1")]
        Item1,

        /// <summary>
        /// Die Lieferung wurde verarbeitet, einzelne Nutzdatensätze wurden abgewiesen.
        /// </summary>
        [XmlEnum("2")]
        Item2,

        /// <summary>
        /// Die Lieferung wurde noch nicht verarbeitet.
        /// </summary>
        [XmlEnum("3")]
        Item3
    }
}
