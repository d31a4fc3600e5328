
namespace Quanedex.Elster.Lohn
{
    /// <summary>
    /// Lohnsteuerbescheinigung einer Datensatzversion.
    /// </summary>
    public interface ILohnsteuerBescheinigung
    {
        /// <summary>
        /// Version des Datensatzes.
        /// </summary>
        string ElementVersion { get; }
    }
}
