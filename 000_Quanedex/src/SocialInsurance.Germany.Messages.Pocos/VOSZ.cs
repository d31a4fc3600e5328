using NodaTime;

namespace SocialInsurance.Germany.Messages.Pocos
{
    /// <summary>
    /// Vorlaufsatz VOSZ (Version 01) einer Meldedatei.
    /// </summary>
    public class VOSZ : Datensatz
    {
        /// <summary>
        /// Verfahrensmerkmal.
        /// </summary>
        public string VFMM { get; set; }

        /// <summary>
        /// Betriebsnummer des Absenders.
        /// </summary>
        public string ABSN { get; set; }

        /// <summary>
        /// Betriebsnummer des Empfängers.
        /// </summary>
        public string EPNR { get; set; }

        /// <summary>
        /// Zeitpunkt der Erstellung.
        /// </summary>
        public LocalDateTime ED { get; set; }

        /// <summary>
        /// Laufende Nummer der Datei.
        /// </summary>
        public int DTNR { get; set; }

        /// <summary>
        /// Kurzbezeichnung des Absenders.
        /// </summary>
        public string NAAB { get; set; }

        /// <summary>
        /// Version.
        /// </summary>
        public int? VERNR { get; set; }
    }
}
