using System.Collections.Generic;

namespace Quanedex.RvBea.Abstractions
{
    /// <summary>
    /// Datensätze der gelieferten Datei wurden bei der Kernprüfung abgewiesen.
    /// </summary>
    public interface IVerarbeitungsergebnisDatensatzabweisung : IVerarbeitungsergebnisInhalt
    {
        /// <summary>Ruft die Dateifolgenummer der gelieferten Datei ab.</summary>
        string Dateifolgenummer_Original { get; }

        /// <summary>Ruft die Ergebnisse der Kernprüfung je abgewiesenem Datensatz ab.</summary>
        IReadOnlyList<IVerarbeitungsergebnisDatensatzabweisungKernpruefung> Kernpruefung { get; }
    }
}
