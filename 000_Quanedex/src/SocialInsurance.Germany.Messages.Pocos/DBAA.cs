namespace SocialInsurance.Germany.Messages.Pocos
{
    /// <summary>
    /// Datenbaustein DBAA - Angaben zur Arbeitsunfähigkeit.
    /// </summary>
    public class DBAA : Datenbaustein
    {
        /// <summary>
        /// Anrede ansprechpartner AAG.
        /// </summary>
        public string ANRAA { get; set; }

        /// <summary>
        /// Email ansprechpartner AAG.
        /// </summary>
        public string EMAILAA { get; set; }

        /// <summary>
        /// Fax ansprechpartner AAG.
        /// </summary>
        public string FAXAA { get; set; }

        /// <summary>
        /// Name1Betrieb.
        /// </summary>
        public string NABE1 { get; set; }

        /// <summary>
        /// Name2Betrieb.
        /// </summary>
        public string NABE2 { get; set; }

        /// <summary>
        /// Name3Betrieb.
        /// </summary>
        public string NABE3 { get; set; }

        /// <summary>
        /// Name ansprechpartner AAG.
        /// </summary>
        public string NAMEAA { get; set; }

        /// <summary>
        /// Hausnummer betrieb.
        /// </summary>
        public string NRB { get; set; }

        /// <summary>
        /// Ort betrieb.
        /// </summary>
        public string ORTB { get; set; }

        /// <summary>
        /// Plz betrieb.
        /// </summary>
        public string PLZB { get; set; }

        /// <summary>
        /// Strasse betrieb.
        /// </summary>
        public string STRB { get; set; }

        /// <summary>
        /// Telefon ansprechpartner AAG.
        /// </summary>
        public string TELAA { get; set; }
    }
}
