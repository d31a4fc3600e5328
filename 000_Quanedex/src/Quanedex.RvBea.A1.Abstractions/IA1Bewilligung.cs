using Quanedex.RvBea.Abstractions;

namespace Quanedex.RvBea.A1.Abstractions
{
    /// <summary>
    /// Bewilligung einer A1-Bescheinigung.
    /// </summary>
    public interface IA1Bewilligung : IRvBeaFachdaten
    {
        /// <summary>Ruft die Steuerungsdaten ab.</summary>
        IA1Steuerungsdaten Steuerungsdaten { get; }

        /// <summary>Ruft die Angaben zum Arbeitgeber ab.</summary>
        IA1AngabenArbeitgeber Angaben_Arbeitgeber { get; }
    }
}
