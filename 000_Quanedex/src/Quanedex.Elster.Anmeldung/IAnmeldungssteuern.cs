
namespace Quanedex.Elster.Anmeldung
{
    /// <summary>
    /// Lohnsteuer-Anmeldung einer Datensatzversion.
    /// </summary>
    public interface IAnmeldungssteuern
    {
        /// <summary>
        /// Version des Datensatzes.
        /// </summary>
        string DatensatzVersion { get; }
    }
}
