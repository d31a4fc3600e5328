namespace SocialInsurance.Germany.Messages.Pocos
{
    /// <summary>
    /// Datenbaustein DBPA - Angaben zur Person des Ansprechpartners.
    /// </summary>
    public class DBPA : Datenbaustein
    {
        /// <summary>
        /// Betrieb abweichend hausnummer.
        /// </summary>
        public string HNRPA { get; set; }

        /// <summary>
        /// Kennzeichen loeschen postanschrift.
        /// </summary>
        public string KENNZLPA { get; set; }

        /// <summary>
        /// Laenderkennzeichen postanschrift.
        /// </summary>
        public string LDKZPA { get; set; }

        /// <summary>
        /// Betrieb abweichend name1.
        /// </summary>
        public string NAMEPA1 { get; set; }

        /// <summary>
        /// Betrieb abweichend name2.
        /// </summary>
        public string NAMEPA2 { get; set; }

        /// <summary>
        /// Betrieb abweichend name3.
        /// </summary>
        public string NAMEPA3 { get; set; }

        /// <summary>
        /// Betrieb abweichend ort.
        /// </summary>
        public string ORTPA { get; set; }

        /// <summary>
        /// Betrieb abweichend plz.
        /// </summary>
        public string PLZPA { get; set; }

        /// <summary>
        /// Postleitzahl Postfach.
        /// </summary>
        public string PLZPO { get; set; }

        /// <summary>
        /// Postfach.
        /// </summary>
        public string POSTFACH { get; set; }

        /// <summary>
        /// Betrieb abweichend strasse.
        /// </summary>
        public string STRPA { get; set; }
    }
}
