using System.Xml.Serialization;

namespace Quanedex.Elster.Lohn.LStBStornoV1
{
    /// <summary>
    /// Stornierung einer übermittelten Lohnsteuerbescheinigung.
    /// </summary>
    [XmlType("StornierungCType", Namespace = Quanedex.Elster.Lohn.ElsterNamespace.Value)]
    public class StornierungCType
    {
        /// <summary>
        /// Jahr des Zuflusses des Arbeitslohns.
        /// </summary>
        public string Zuflussjahr { get; set; }

        /// <summary>
        /// Angaben zum Arbeitnehmer.
        /// </summary>
        public AllgemeinCType Allgemein { get; set; }

        /// <summary>
        /// Die zu stornierende Bescheinigung.
        /// </summary>
        public AnweisungCType Anweisung { get; set; }

        /// <summary>
        /// Angaben zum Arbeitgeber.
        /// </summary>
        public ArbeitgeberCType Arbeitgeber { get; set; }
    }
}
