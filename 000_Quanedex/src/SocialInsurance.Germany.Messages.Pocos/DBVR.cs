namespace SocialInsurance.Germany.Messages.Pocos
{
    /// <summary>
    /// Datenbaustein DBVR - Verarbeitungsrückmeldung der Datenstelle.
    /// </summary>
    public class DBVR : Datenbaustein
    {
        /// <summary>
        /// Von der Datenstelle zugeordnete Versicherungsnummer.
        /// </summary>
        public string VSNRZH { get; set; }

        /// <summary>
        /// Bereichsnummer vergabeanstalt.
        /// </summary>
        public int BRNR { get; set; }

        /// <summary>
        /// Abgabegrund.
        /// </summary>
        public int GDMQ { get; set; }
    }
}
