namespace SocialInsurance.Germany.Messages.Pocos
{
    /// <summary>
    /// Datenbaustein DBAP (Version 01) - Ansprechpartner der Krankenkasse.
    /// </summary>
    public class DBAP01 : Datenbaustein
    {
        /// <summary>
        /// Anrede des Ansprechpartners (M/W).
        /// </summary>
        public string ANRAP { get; set; }

        /// <summary>
        /// Name des Ansprechpartners.
        /// </summary>
        public string NAMEAP { get; set; }

        /// <summary>
        /// Telefonnummer des Ansprechpartners.
        /// </summary>
        public string TELAP { get; set; }

        /// <summary>
        /// Faxnummer des Ansprechpartners.
        /// </summary>
        public string FAXAP { get; set; }

        /// <summary>
        /// E-Mail-Adresse des Ansprechpartners.
        /// </summary>
        public string EMAILAP { get; set; }

        /// <summary>
        /// Name, Teil 1.
        /// </summary>
        public string NAME1 { get; set; }

        /// <summary>
        /// Name, Teil 2.
        /// </summary>
        public string NAME2 { get; set; }

        /// <summary>
        /// Name, Teil 3.
        /// </summary>
        public string NAME3 { get; set; }

        /// <summary>
        /// Postleitzahl.
        /// </summary>
        public string PLZ { get; set; }

        /// <summary>
        /// Ort.
        /// </summary>
        public string ORT { get; set; }

        /// <summary>
        /// Straße.
        /// </summary>
        public string STR { get; set; }

        /// <summary>
        /// Hausnummer.
        /// </summary>
        public string NR { get; set; }
    }
}
