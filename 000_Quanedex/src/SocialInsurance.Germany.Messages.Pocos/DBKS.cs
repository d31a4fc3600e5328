namespace SocialInsurance.Germany.Messages.Pocos
{
    /// <summary>
    /// Datenbaustein DBKS - Knappschaft/Seefahrt. Je nach Kennzeichen ein <see cref="DBKSK"/> oder <see cref="DBKSS"/>.
    /// </summary>
    public class DBKS : Datenbaustein
    {
        /// <summary>
        /// Kennzeichen Knappschaft (K) oder Seefahrt (S).
        /// </summary>
        public string KENNZKS { get; set; }
    }
}
