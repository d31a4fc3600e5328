using NodaTime;

namespace SocialInsurance.Germany.Messages.Pocos
{
    /// <summary>
    /// Datenbaustein DBKV (Version 02) - Krankenversicherung.
    /// </summary>
    public class DBKV02 : Datenbaustein
    {
        /// <summary>
        /// BBGRUATG.
        /// </summary>
        public string BBGRUATG { get; set; }

        /// <summary>
        /// BBGRUKUG.
        /// </summary>
        public int BBGRUKUG { get; set; }

        /// <summary>
        /// Verchlüsselte Beitragsgruppen.
        /// </summary>
        public string BYGR { get; set; }

        /// <summary>
        /// Einmaliges entgelt.
        /// </summary>
        public int EZEG { get; set; }

        /// <summary>
        /// KENNZGLESV.
        /// </summary>
        public int KENNZGLESV { get; set; }

        /// <summary>
        /// Kennzeichnung der Betriebsstätte, in der der Arbeitnehmer tätig ist. 000 = Teil des Betriebes (maximal 3-stellig).
        /// </summary>
        public string KENNZRK { get; set; }

        /// <summary>
        /// Gibt an, dass eine frühere Meldung storniert wird.
        /// </summary>
        public bool KENNZST { get; set; }

        /// <summary>
        /// KVGD.
        /// </summary>
        public int KVGD { get; set; }

        /// <summary>
        /// LFDEG.
        /// </summary>
        public int LFDEG { get; set; }

        /// <summary>
        /// RJEG.
        /// </summary>
        public string RJEG { get; set; }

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
