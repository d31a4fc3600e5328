namespace SocialInsurance.Germany.Messages.Pocos
{
    /// <summary>
    /// Grundlage aller Datenbausteine eines Datensatzes.
    /// </summary>
    public abstract class Datenbaustein
    {
        /// <summary>
        /// Kennung des Datenbausteins (z. B. DBNA, DBFE).
        /// </summary>
        public string KE { get; set; }
    }
}
