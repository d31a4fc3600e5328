using NodaTime;

namespace SocialInsurance.Germany.Messages.Pocos.BNA
{
    /// <summary>
    /// Vorlaufsatz VOSZ (Version 06) einer Beitragsnachweis-Datei.
    /// </summary>
    public class VOSZ06 : Datensatz
    {
        /// <summary>
        /// Verfahrensmerkmal.
        /// </summary>
        public string VFMM { get; set; }

        /// <summary>
        /// Betriebsnummer des Absenders.
        /// </summary>
        public string BBNRAB { get; set; }

        /// <summary>
        /// Betriebsnummer des Empfängers.
        /// </summary>
        public string BBNREP { get; set; }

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
    }
}
