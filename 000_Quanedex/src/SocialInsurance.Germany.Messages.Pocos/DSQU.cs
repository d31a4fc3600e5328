namespace SocialInsurance.Germany.Messages.Pocos
{
    /// <summary>
    /// Datensatz Quittung DSQU (Version 01).
    /// </summary>
    public class DSQU : Datensatz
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
