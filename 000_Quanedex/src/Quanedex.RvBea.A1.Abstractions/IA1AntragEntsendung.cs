using Quanedex.RvBea.Abstractions;

namespace Quanedex.RvBea.A1.Abstractions
{
    /// <summary>
    /// Antrag auf eine A1-Bescheinigung bei Entsendung.
    /// </summary>
    public interface IA1AntragEntsendung : IRvBeaFachdaten
    {
        /// <summary>Ruft die Steuerungsdaten ab.</summary>
        IA1Steuerungsdaten Steuerungsdaten { get; }
    }
}
