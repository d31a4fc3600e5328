namespace SocialInsurance.Germany.Messages.Pocos.BNA
{
    /// <summary>
    /// Datensatz Beitragsnachweis BW02 (Version 10).
    /// </summary>
    public class BW0210 : Datensatz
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
        /// Laufende Nummer.
        /// </summary>
        public int LFDNR { get; set; }
    }
}
