namespace Quanedex.RvBea.Abstractions
{
    /// <summary>
    /// Die gelieferte Datei wurde an die zuständige Stelle weitergeleitet.
    /// </summary>
    public interface IVerarbeitungsergebnisWeiterleitungsbestaetigung : IVerarbeitungsergebnisInhalt
    {
        /// <summary>Ruft die Dateifolgenummer der weitergeleiteten Datei ab.</summary>
        string Dateifolgenummer_Original { get; }
    }
}
