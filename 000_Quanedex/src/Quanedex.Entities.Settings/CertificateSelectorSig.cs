namespace Quanedex.Entities.Settings
{
    /// <summary>
    /// Die Auswahl der Signaturkarte bzw. des Sticks, mit dem signiert wird.
    /// </summary>
    public class CertificateSelectorSig : CertificateSelector
    {
    }
}
