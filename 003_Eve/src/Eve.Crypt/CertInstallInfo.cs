using System.Security.Cryptography.X509Certificates;

namespace Eve.Crypt
{
    /// <summary>
    /// Ein zu installierendes Zertifikat mit dem Ziel-Speicher (<see cref="CertInstaller"/>).
    /// </summary>
    public class CertInstallInfo
    {
        public CertInstallInfo(X509Certificate2 certificate, StoreName storeName, StoreLocation storeLocation)
        {
            Certificate = certificate;
            StoreName = storeName;
            StoreLocation = storeLocation;
        }

        public X509Certificate2 Certificate { get; }

        public StoreName StoreName { get; }

        public StoreLocation StoreLocation { get; }
    }
}
