namespace SocialInsurance.Germany.Messages.Pocos.AAG
{
    /// <summary>
    /// Datensatz Erstattung AAG DSER (Version 02).
    /// </summary>
    public class DSER02 : Datensatz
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
