namespace SocialInsurance.Germany.Messages.Pocos
{
    /// <summary>
    /// Datenbaustein DBBM. Steht in einer Meldung (DSME) und in einer Meldedatei auch als eigener Satz.
    /// </summary>
    public class DBBM : Datensatz
    {
        /// <summary>
        /// Vom Absender vergebene Datensatz-ID.
        /// </summary>
        public string DSID { get; set; }
    }
}
