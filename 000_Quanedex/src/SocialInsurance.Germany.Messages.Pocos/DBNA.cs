namespace SocialInsurance.Germany.Messages.Pocos
{
    /// <summary>
    /// Datenbaustein DBNA - Name.
    /// </summary>
    public class DBNA : Datenbaustein
    {
        /// <summary>
        /// Familienname.
        /// </summary>
        public string FMNA { get; set; }

        /// <summary>
        /// Vorname.
        /// </summary>
        public string VONA { get; set; }

        /// <summary>
        /// Vorsatzwort.
        /// </summary>
        public string VOSA { get; set; }

        /// <summary>
        /// Namenszusatz.
        /// </summary>
        public string NAZU { get; set; }

        /// <summary>
        /// Titel.
        /// </summary>
        public string TITEL { get; set; }
    }
}
