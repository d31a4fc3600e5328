namespace SocialInsurance.Germany.Messages.Pocos
{
    /// <summary>
    /// Datensatz Versicherungsnummernvergabe DSVV (Version 01).
    /// </summary>
    public class DSVV01 : Datensatz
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
        /// Versicherungsnummer.
        /// </summary>
        public string VSNR { get; set; }
    }
}
