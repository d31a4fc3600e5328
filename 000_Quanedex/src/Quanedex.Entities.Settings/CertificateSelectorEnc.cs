namespace Quanedex.Entities.Settings
{
    /// <summary>
    /// Die Auswahl der Karte bzw. des Sticks, mit dem verschlüsselt wird.
    /// </summary>
    public class CertificateSelectorEnc : CertificateSelector
    {
    }
}
