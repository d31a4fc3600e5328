using Quanedex.RvBea.Abstractions;

namespace Quanedex.RvBea.A1.Abstractions
{
    /// <summary>
    /// Ablehnung eines A1-Antrags.
    /// </summary>
    public interface IA1Ablehnung : IRvBeaFachdaten
    {
        /// <summary>Ruft die Steuerungsdaten ab.</summary>
        IA1Steuerungsdaten Steuerungsdaten { get; }

        /// <summary>Ruft die Angaben zum Arbeitgeber ab.</summary>
        IA1AngabenArbeitgeber Angaben_Arbeitgeber { get; }
    }
}
