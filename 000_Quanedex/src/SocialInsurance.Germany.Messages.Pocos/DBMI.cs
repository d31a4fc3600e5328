using NodaTime;

namespace SocialInsurance.Germany.Messages.Pocos
{
    /// <summary>
    /// Datenbaustein DBMI - Mitgliedschaft.
    /// </summary>
    public class DBMI : Datenbaustein
    {
        /// <summary>
        /// Familienname.
        /// </summary>
        public string FMNA { get; set; }

        /// <summary>
        /// Geburtsdatum.
        /// </summary>
        public LocalDate GBDT { get; set; }

        /// <summary>
        /// Geschlecht des AN. 1 = männlich, 2 = weiblich, leer bei Erstmeldungen (AN-Neuanmeldung) 3 = Divers 5 = unbestimmt.
        /// </summary>
        public string GE { get; set; }

        /// <summary>
        /// Numerische Angabe, die von der empfangenden Krankenkasse dem AN eindeutig zugeordnet wurde. Bei AG-Meldungen von Erstmeldungen (AN-Neuanmeldung) ist die Kennung des AN hier auf Null „0“ zu setzen.
        /// </summary>
        public string KEAN { get; set; }

        /// <summary>
        /// Namenszusatz.
        /// </summary>
        public string NAZU { get; set; }

        /// <summary>
        /// Titel.
        /// </summary>
        public string TITEL { get; set; }

        /// <summary>
        /// Vorname.
        /// </summary>
        public string VONA { get; set; }

        /// <summary>
        /// Vorsatzwort.
        /// </summary>
        public string VOSA { get; set; }
    }
}
