namespace SocialInsurance.Germany.Messages.Pocos
{
    /// <summary>
    /// Datensatz Beitragserhebung DSBE (Version 01).
    /// </summary>
    public class DSBE01 : Datensatz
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
