namespace SocialInsurance.Germany.Messages.Pocos
{
    /// <summary>
    /// Datenbaustein DBHB - Hinzuverdienst / Beitragserhebung.
    /// </summary>
    public class DBHB : Datenbaustein
    {
        /// <summary>
        /// Hoeherversicherung.
        /// </summary>
        public int HB { get; set; }

        /// <summary>
        /// Vorzeichen hoeherversicherung.
        /// </summary>
        public string VZHB { get; set; }
    }
}
