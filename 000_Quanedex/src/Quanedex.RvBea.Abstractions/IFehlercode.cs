namespace Quanedex.RvBea.Abstractions
{
    /// <summary>
    /// Ein Fehler der Kernprüfung.
    /// </summary>
    public interface IFehlercode
    {
        /// <summary>Ruft die Fehlernummer ab.</summary>
        string Fehlernummer { get; }

        /// <summary>Ruft den Fehlertext ab.</summary>
        string Fehlertext { get; }
    }
}
