using System.Xml.Serialization;
using Quanedex.Elster.Eric.Models.Basis;

namespace Quanedex.Elster.Eric.Models.Lohn.Lstb_storno_000001
{
    /// <summary>
    /// Stornierung einer übermittelten Lohnsteuerbescheinigung.
    /// </summary>
    [XmlType("StornierungCType", Namespace = ElsterNamespaces.ElsterV11)]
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
