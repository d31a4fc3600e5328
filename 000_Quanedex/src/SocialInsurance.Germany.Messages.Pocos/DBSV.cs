namespace SocialInsurance.Germany.Messages.Pocos
{
    /// <summary>
    /// Datenbaustein DBSV - Sozialausgleich / Sonstige Versicherung.
    /// </summary>
    public class DBSV : Datenbaustein
    {
        /// <summary>
        /// Kennzeichen sv ausweis.
        /// </summary>
        public bool KENNZSVA { get; set; }
    }
}
