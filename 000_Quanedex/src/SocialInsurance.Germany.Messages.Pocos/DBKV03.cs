using NodaTime;

namespace SocialInsurance.Germany.Messages.Pocos
{
    /// <summary>
    /// Datenbaustein DBKV (Version 03) - Krankenversicherung.
    /// </summary>
    public class DBKV03 : Datenbaustein
    {
        /// <summary>
        /// Verchlüsselte Beitragsgruppen.
        /// </summary>
        public string BYGR { get; set; }

        /// <summary>
        /// Einmaliges entgelt.
        /// </summary>
        public int EZEG { get; set; }

        /// <summary>
        /// Kennzeichnung der Betriebsstätte, in der der Arbeitnehmer tätig ist. 000 = Teil des Betriebes (maximal 3-stellig).
        /// </summary>
        public string KENNZRK { get; set; }

        /// <summary>
        /// Gibt an, dass eine frühere Meldung storniert wird.
        /// </summary>
        public bool KENNZST { get; set; }

        /// <summary>
        /// Laufendes entgelt av.
        /// </summary>
        public int LFDAV { get; set; }

        /// <summary>
        /// Laufendes entgelt kv pv.
        /// </summary>
        public int LFDKV { get; set; }

        /// <summary>
        /// Laufendes entgelt rv.
        /// </summary>
        public int LFDRV { get; set; }

        /// <summary>
        /// Sv tage.
        /// </summary>
        public int SVTG { get; set; }

        /// <summary>
        /// Zeitraum beginn.
        /// </summary>
        public LocalDate ZRBGKV { get; set; }

        /// <summary>
        /// Zeitraum ende.
        /// </summary>
        public LocalDate ZRENKV { get; set; }
    }
}
