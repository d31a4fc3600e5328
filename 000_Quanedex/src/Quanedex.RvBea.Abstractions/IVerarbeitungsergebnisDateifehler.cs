namespace Quanedex.RvBea.Abstractions
{
    /// <summary>
    /// Die gelieferte Datei wurde wegen eines Fehlers abgewiesen.
    /// </summary>
    public interface IVerarbeitungsergebnisDateifehler : IVerarbeitungsergebnisInhalt
    {
        /// <summary>Ruft die Dateifolgenummer der abgewiesenen Datei ab.</summary>
        string Dateifolgenummer_Original { get; }

        /// <summary>Ruft die Fehlernummer ab.</summary>
        string Fehlernummer { get; }

        /// <summary>Ruft den Fehlertext ab.</summary>
        string Fehlertext { get; }
    }
}
