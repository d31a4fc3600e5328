using Quanedex.RvBea.Abstractions;

namespace Quanedex.RvBea.A1.Abstractions
{
    /// <summary>
    /// Antrag auf eine Ausnahmevereinbarung (A1).
    /// </summary>
    public interface IA1Ausnahmevereinbarung : IRvBeaFachdaten
    {
        /// <summary>Ruft die Steuerungsdaten ab.</summary>
        IA1Steuerungsdaten Steuerungsdaten { get; }
    }
}
