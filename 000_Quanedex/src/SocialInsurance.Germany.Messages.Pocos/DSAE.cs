namespace SocialInsurance.Germany.Messages.Pocos
{
    /// <summary>
    /// Datensatz DSAE (Version 01).
    /// </summary>
    public class DSAE : Datensatz
    {
        /// <summary>
        /// Vom Absender vergebene Datensatz-ID.
        /// </summary>
        public string DSID { get; set; }

        /// <summary>
        /// Fehlerkennzeichen.
        /// </summary>
        public FehlerKennzeichen FEKZ { get; set; }
    }
}
