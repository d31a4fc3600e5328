using System.Collections.Generic;

namespace Quanedex.RvBea.Abstractions
{
    /// <summary>
    /// Das Ergebnis der Kernprüfung für einen abgewiesenen Datensatz.
    /// </summary>
    public interface IVerarbeitungsergebnisDatensatzabweisungKernpruefung
    {
        /// <summary>Ruft die Datensatz-ID des abgewiesenen Datensatzes ab.</summary>
        string Datensatz_ID { get; }

        /// <summary>Ruft die festgestellten Fehler ab.</summary>
        IReadOnlyList<IFehlercode> Fehlercode { get; }
    }
}
