namespace SocialInsurance.Germany.Messages.Pocos
{
    /// <summary>
    /// Datenbaustein DBBV - Beschäftigungsverbot.
    /// </summary>
    public class DBBV : Datenbaustein
    {
        /// <summary>
        /// Bic.
        /// </summary>
        public string BIC { get; set; }

        /// <summary>
        /// Kontonummer iban.
        /// </summary>
        public string IBAN { get; set; }

        /// <summary>
        /// Angaben kontoinhaber.
        /// </summary>
        public string KTOINH { get; set; }

        /// <summary>
        /// Verreichnung mit beitrags monat.
        /// </summary>
        public int VERMO { get; set; }

        /// <summary>
        /// Verwendungszweck.
        /// </summary>
        public string VERWZWECK { get; set; }

        /// <summary>
        /// Uberweisung oder verrechnung.
        /// </summary>
        public int ÜBVER { get; set; }
    }
}
