using NodaTime;

namespace SocialInsurance.Germany.Messages.Pocos
{
    /// <summary>
    /// Nachlaufsatz NCSZ (Version 01) einer Meldedatei.
    /// </summary>
    public class NCSZ : Datensatz
    {
        /// <summary>
        /// Zeitpunkt der Erstellung.
        /// </summary>
        public LocalDateTime ED { get; set; }

        /// <summary>
        /// Betriebsnummer des Absenders.
        /// </summary>
        public string ABSN { get; set; }

        /// <summary>
        /// Laufende Nummer der Datei.
        /// </summary>
        public int DTNR { get; set; }

        /// <summary>
        /// Betriebsnummer des Empfängers.
        /// </summary>
        public string EPNR { get; set; }

        /// <summary>
        /// Version.
        /// </summary>
        public int? VERNR { get; set; }

        /// <summary>
        /// Anzahl der Datensaetze.
        /// </summary>
        public int ZLSZ { get; set; }
    }
}
