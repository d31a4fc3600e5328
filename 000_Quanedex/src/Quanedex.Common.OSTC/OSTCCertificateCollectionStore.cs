using System.Security.Cryptography.X509Certificates;

namespace Quanedex.Common.OSTC
{
    /// <summary>
    /// Ein Zertifikatsspeicher, der zu jedem Zertifikat des Absenders auch seine Kette (Zwischen- und Wurzelzertifikate
    /// des Trustcenters) kennt.
    /// </summary>
    public abstract class OSTCCertificateCollectionStore : IOSTCCertificateStore
    {
        public abstract X509Certificate2 GetCertificate(SenderId senderId);

        /// <summary>
        /// Das Zertifikat und seine Kette, das Zertifikat zuerst.
        /// </summary>
        public abstract X509Certificate2Collection GetChain(X509Certificate2 certificate);
    }
}
