namespace SocialInsurance.Germany.Messages.Pocos
{
    /// <summary>
    /// Datenbaustein DBKS für die Seefahrt (KENNZKS = S).
    /// </summary>
    public class DBKSS : DBKS
    {
        /// <summary>
        /// Rv befreiung see.
        /// </summary>
        public string AQRVB { get; set; }

        /// <summary>
        /// Berufsgruppe see.
        /// </summary>
        public int BGR { get; set; }

        /// <summary>
        /// Fahrzeuggruppen see.
        /// </summary>
        public int FGR { get; set; }

        /// <summary>
        /// Patente see.
        /// </summary>
        public int PAT { get; set; }

        /// <summary>
        /// Versicherungsarten see.
        /// </summary>
        public int VA { get; set; }

        /// <summary>
        /// Nummer see.
        /// </summary>
        public int VKNR { get; set; }
    }
}
