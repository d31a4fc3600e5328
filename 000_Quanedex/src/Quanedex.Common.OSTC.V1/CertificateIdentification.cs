namespace Quanedex.Common.OSTC.V1
{
    /// <summary>
    /// Wie sich der Antragsteller gegenüber dem Trustcenter ausweist; der Client legt es nicht fest (der Antrag geht
    /// unterschrieben per Post an das Trustcenter).
    /// </summary>
    public enum CertificateIdentification
    {
    }
}
