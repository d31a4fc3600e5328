using System.Security.Cryptography.X509Certificates;

namespace Quanedex.Common.OSTC
{
    /// <summary>
    /// Die Zertifikate, mit denen ein Absender gegenüber dem Trustcenter auftritt.
    /// </summary>
    public interface IOSTCCertificateStore
    {
        /// <summary>
        /// Das gültige Zertifikat (mit privatem Schlüssel) des Absenders oder <c>null</c>.
        /// </summary>
        X509Certificate2 GetCertificate(SenderId senderId);
    }
}
