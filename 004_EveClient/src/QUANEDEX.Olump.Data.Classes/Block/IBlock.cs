namespace QUANEDEX.Olump.Data.Classes.Block
{
    /// <summary>
    /// Ein Datenbaustein eines Meldesatzes, aufbereitet für den Ausdruck.
    /// </summary>
    public interface IBlock
    {
        /// <summary>
        /// Gibt an, ob der Datenbaustein im Meldesatz vorhanden ist.
        /// </summary>
        bool IsBlock { get; }

        /// <summary>
        /// Die Kennung des Datenbausteins.
        /// </summary>
        string Kennung { get; }
    }
}
