using System.Collections.Generic;

namespace Quanedex.RvBea.Abstractions
{
    /// <summary>
    /// Eine rvBEA-Datei: Vorlaufsatz, Kommunikationsdaten und die enthaltenen Fachdaten.
    /// </summary>
    public interface IRvBea
    {
        /// <summary>Ruft den Vorlaufsatz ab.</summary>
        IVorlaufsatz Vorlaufsatz { get; }

        /// <summary>Ruft die Kommunikationsdaten ab (null, wenn die Datei keine enthält).</summary>
        IKommunikationsdaten Kommunikationsdaten { get; }

        /// <summary>Ruft die Fachdaten (Datensätze) der Datei ab.</summary>
        IReadOnlyList<IRvBeaFachdaten> Fachdaten { get; }
    }
}
