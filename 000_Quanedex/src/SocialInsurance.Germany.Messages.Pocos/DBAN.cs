namespace SocialInsurance.Germany.Messages.Pocos
{
    /// <summary>
    /// Datenbaustein DBAN - Anschrift.
    /// </summary>
    public class DBAN : Datenbaustein
    {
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

        /// <summary>
        /// Anschriftenzusatz.
        /// </summary>
        public string ADRZU { get; set; }

        /// <summary>
        /// Länderkennzeichen nach PLZ-Länder-Zuordnungsdatei.
        /// </summary>
        public string LDKZ { get; set; }
    }
}
