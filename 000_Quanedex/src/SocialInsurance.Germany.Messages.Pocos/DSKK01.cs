namespace SocialInsurance.Germany.Messages.Pocos
{
    /// <summary>
    /// Datensatz Krankenkassenmeldung DSKK (Version 01).
    /// </summary>
    public class DSKK01 : Datensatz
    {
        /// <summary>
        /// Vom Absender vergebene Datensatz-ID.
        /// </summary>
        public string DSID { get; set; }

        /// <summary>
        /// Fehlerkennzeichen.
        /// </summary>
        public FehlerKennzeichen FEKZ { get; set; }

        /// <summary>
        /// Betriebsnummer des Arbeitgebers.
        /// </summary>
        public string BBNRAG { get; set; }

        /// <summary>
        /// Versicherungsnummer.
        /// </summary>
        public string VSNR { get; set; }

        /// <summary>
        /// Aktenzeichen des Arbeitgebers (Personalnummer).
        /// </summary>
        public string AZAG { get; set; }

        /// <summary>
        /// Gibt an, dass der Datenbaustein DBNA vorhanden ist.
        /// </summary>
        public bool MMNA { get; set; }

        /// <summary>
        /// Datenbaustein DBNA.
        /// </summary>
        public DBNA DBNA { get; set; }
    }
}
