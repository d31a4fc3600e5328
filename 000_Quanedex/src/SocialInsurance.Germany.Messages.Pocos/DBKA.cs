namespace SocialInsurance.Germany.Messages.Pocos
{
    /// <summary>
    /// Datenbaustein DBKA - Abweichende Anschrift des Betriebs.
    /// </summary>
    public class DBKA : Datenbaustein
    {
        /// <summary>
        /// Hausnummer.
        /// </summary>
        public string HNR { get; set; }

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
        /// Ort.
        /// </summary>
        public string ORT { get; set; }

        /// <summary>
        /// Postleitzahl Postfach.
        /// </summary>
        public string PLZPO { get; set; }

        /// <summary>
        /// Postleitzahl.
        /// </summary>
        public string PLZZU { get; set; }

        /// <summary>
        /// Postfach.
        /// </summary>
        public string POSTFACH { get; set; }

        /// <summary>
        /// Straße.
        /// </summary>
        public string STR { get; set; }
    }
}
