using NodaTime;

namespace SocialInsurance.Germany.Messages.Pocos
{
    /// <summary>
    /// Datenbaustein DBTN - Teilnehmer.
    /// </summary>
    public class DBTN : Datenbaustein
    {
        /// <summary>
        /// Betriebsnummer kks entsch insolvenz umlage pflicht.
        /// </summary>
        public string BBNRENTIU { get; set; }

        /// <summary>
        /// Betriebsnummer kks entsch sofort meldepflicht.
        /// </summary>
        public string BBNRENTSO { get; set; }

        /// <summary>
        /// Betriebsnummer kks entscheidung pflicht U1.
        /// </summary>
        public string BBNRENTU1 { get; set; }

        /// <summary>
        /// DATENTIU.
        /// </summary>
        public LocalDate? DATENTIU { get; set; }

        /// <summary>
        /// DATENTSO.
        /// </summary>
        public LocalDate? DATENTSO { get; set; }

        /// <summary>
        /// Datum entscheidung pflicht U1.
        /// </summary>
        public LocalDate? DATENTU1 { get; set; }

        /// <summary>
        /// GUELTIU.
        /// </summary>
        public LocalDate? GUELTIU { get; set; }

        /// <summary>
        /// GUELTSO.
        /// </summary>
        public LocalDate? GUELTSO { get; set; }

        /// <summary>
        /// Datum gueltigkeit pflicht U1.
        /// </summary>
        public LocalDate? GUELTU1 { get; set; }

        /// <summary>
        /// Betrieb unterliegt insolvenz umlage pflicht.
        /// </summary>
        public bool INSOLVUPFL { get; set; }

        /// <summary>
        /// Unterliegt sofort meldepflicht.
        /// </summary>
        public bool SOFOPFL { get; set; }

        /// <summary>
        /// Betrieb unterliegt pflicht U1.
        /// </summary>
        public bool U1PFL { get; set; }
    }
}
