using NodaTime;

namespace SocialInsurance.Germany.Messages.Pocos
{
    /// <summary>
    /// Datenbaustein DBGB - Geburtsangaben.
    /// </summary>
    public class DBGB : Datenbaustein
    {
        /// <summary>
        /// Geburtsdatum.
        /// </summary>
        public LocalDate GBDT { get; set; }

        /// <summary>
        /// Geburtsort.
        /// </summary>
        public string GBOT { get; set; }

        /// <summary>
        /// Geburtsname.
        /// </summary>
        public string GBNA { get; set; }

        /// <summary>
        /// Namenszusatz geburtsname.
        /// </summary>
        public string GBNAZU { get; set; }

        /// <summary>
        /// Vorsatzwort geburtsname.
        /// </summary>
        public string GBVORSA { get; set; }

        /// <summary>
        /// Geschlecht des AN. 1 = männlich, 2 = weiblich, leer bei Erstmeldungen (AN-Neuanmeldung) 3 = Divers 5 = unbestimmt.
        /// </summary>
        public string GE { get; set; }
    }
}
