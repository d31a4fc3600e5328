namespace Quanedex.RvBea.Abstractions
{
    /// <summary>
    /// Die Kommunikationsdaten einer rvBEA-Datei.
    /// </summary>
    public interface IKommunikationsdaten
    {
        /// <summary>Ruft den Namen des Dateierstellers ab.</summary>
        string Name_Dateiersteller { get; }
    }
}
