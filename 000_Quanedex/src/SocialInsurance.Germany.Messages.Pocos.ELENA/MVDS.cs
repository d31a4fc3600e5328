namespace SocialInsurance.Germany.Messages.Pocos.ELENA
{
    /// <summary>
    /// ELENA-Datensatz MVDS (Version 01).
    /// </summary>
    public class MVDS : Datensatz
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
