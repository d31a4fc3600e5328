namespace Quanedex.RvBea.Abstractions
{
    /// <summary>
    /// Ein Fachdaten-Satz einer rvBEA-Datei (Antrag, Bescheinigung, Anforderung, Verarbeitungsergebnis, ...).
    /// </summary>
    public interface IRvBeaFachdaten
    {
    }
}
