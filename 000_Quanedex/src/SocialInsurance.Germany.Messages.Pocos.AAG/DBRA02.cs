using NodaTime;

namespace SocialInsurance.Germany.Messages.Pocos.AAG
{
    /// <summary>
    /// Datenbaustein DBRA (Version 02) - Rückmeldung zum Erstattungsantrag.
    /// </summary>
    public class DBRA02 : Datenbaustein
    {
        /// <summary>
        /// Beginn des Erstattungszeitraums.
        /// </summary>
        public LocalDate EZEITVOM { get; set; }

        /// <summary>
        /// Ende des Erstattungszeitraums.
        /// </summary>
        public LocalDate EZEITBIS { get; set; }

        /// <summary>
        /// Beantragter Erstattungsbetrag in Cent.
        /// </summary>
        public int BEBU { get; set; }

        /// <summary>
        /// Festgestellter Erstattungsbetrag in Cent.
        /// </summary>
        public int FEBU { get; set; }

        /// <summary>
        /// Grund der Abweichung.
        /// </summary>
        public int GAB { get; set; }

        /// <summary>
        /// Kennzeichen der Feststellung.
        /// </summary>
        public string KENNF { get; set; }

        /// <summary>
        /// Abweichender Beginn des Erstattungszeitraums.
        /// </summary>
        public LocalDate? AEZEITVOM { get; set; }

        /// <summary>
        /// Abweichendes Ende des Erstattungszeitraums.
        /// </summary>
        public LocalDate? AEZEITBIS { get; set; }
    }
}
