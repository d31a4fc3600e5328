using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using Eve.Exception;
using Quanedex.Entities;

namespace Eve.Crypt
{
    /// <summary>
    /// Prüfen und Reparieren der Zertifikate eines <see cref="EveCertStore"/>-Eintrags.
    /// </summary>
    public static class EveCertStoreExtensions
    {
        /// <summary>
        /// Das Zertifikat des Eintrags hat einen privaten Schlüssel, der zum Zertifikat passt.
        /// </summary>
        public static bool CanUsePrivateKey(this EveCertStore entry)
        {
            if (entry?.CertStoreBlob == null || entry.CertStoreBlob.Length == 0)
                return false;

            try
            {
                return PfxData.IsCertCryptWorking(CertStoreDatabase.GetCertificate(entry));
            }
            catch (CryptographicException)
            {
                return false;
            }
            catch (CertStoreException)
            {
                return false;
            }
        }

        /// <summary>
        /// Erstellt das PKCS#12 des Eintrags aus dem Zertifikat und dem privaten Schlüssel neu.
        /// </summary>
        /// <returns><c>true</c>, wenn der Eintrag geändert wurde.</returns>
        public static bool TryRebuildPfx(this EveCertStore entry)
        {
            if (entry?.CertStoreCert == null || entry.CertStoreKey == null || entry.CertStorePwd == null)
                return false;

            try
            {
                var pwd = CertStoreDatabase.DecryptPassword(entry.CertStorePwd);
                var certificate = PfxData.CreatePFX(entry.CertStoreCert, entry.CertStoreKey, pwd, false);
                if (!PfxData.IsCertCryptWorking(certificate))
                    return false;

                entry.CertStoreBlob = certificate.Export(X509ContentType.Pfx, pwd);
                entry.CertStoreEndDate = certificate.NotAfter.ToString("yyyyMMddHHmmss");
                return true;
            }
            catch (CryptographicException)
            {
                return false;
            }
            catch (CertStoreException)
            {
                return false;
            }
        }
    }
}
