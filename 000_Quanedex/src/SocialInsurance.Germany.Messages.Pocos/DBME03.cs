using NodaTime;

namespace SocialInsurance.Germany.Messages.Pocos
{
    /// <summary>
    /// Datenbaustein DBME (Version 03) - Meldesachverhalt.
    /// </summary>
    public class DBME03 : Datenbaustein
    {
        /// <summary>
        /// Verchlüsselte Beitragsgruppen.
        /// </summary>
        public string BYGR { get; set; }

        /// <summary>
        /// Erforderlich bei Entgeltmeldung Sonst nicht belegt (nur ganzzahlige Beträge, durch 100 teilbar).
        /// </summary>
        public int EG { get; set; }

        /// <summary>
        /// Inhalte: "F", Leer Wird im Anwendungsbereich der BV Entgegenabrechnung verwendet. Ansonsten ist kein Inhalt zulässig.
        /// </summary>
        public string KENNZGLE { get; set; }

        /// <summary>
        /// "1" = Mehrfachbeschäftigung/versicherungspflichtige Beschäftigung "0" = nur bei Meldungen nach § 13 Absatz 3 SGB V.
        /// </summary>
        public string KENNZMF { get; set; }

        /// <summary>
        /// Kennzeichnung der Betriebsstätte, in der der Arbeitnehmer tätig ist. 000 = Teil des Betriebes (maximal 3-stellig).
        /// </summary>
        public string KENNZRK { get; set; }

        /// <summary>
        /// Gibt an, dass eine frühere Meldung storniert wird.
        /// </summary>
        public bool KENNZST { get; set; }

        /// <summary>
        /// Taetigkeits schluessel.
        /// </summary>
        public string TTSC { get; set; }

        /// <summary>
        /// Erforderlich bei Entgeltmeldung "0" = nicht belegt "1" = EURO.
        /// </summary>
        public string WG { get; set; }

        /// <summary>
        /// Anzahl Tage kurzfristig Beschäftigter.
        /// </summary>
        public int ZLTG { get; set; }

        /// <summary>
        /// Beginn des Zeitraums: Format: JJJJMMTT, fehlt bei stundenweiser Meldung (dann verantwortliche Krankenkasse aus BN erkennbar).
        /// </summary>
        public LocalDate ZRBG { get; set; }

        /// <summary>
        /// Zeitraum ende.
        /// </summary>
        public LocalDate ZREN { get; set; }
    }
}
