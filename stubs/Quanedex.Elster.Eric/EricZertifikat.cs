// Stand-in for Quanedex.Elster.Eric (EricZertifikat): the certificate handle that ERiC hands out for a certificate
// store (EricGetHandleToCertificate/EricCloseHandleToCertificate).
using System;
using System.Linq;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;

namespace Quanedex.Elster.Eric
{
    /// <summary>
    /// Geöffnetes ELSTER-Zertifikat (Signatur- und Verschlüsselungszertifikat).
    /// </summary>
    public class EricZertifikat : IDisposable
    {
        private byte[] _pfx;

        internal EricZertifikat(byte[] pfx)
        {
            _pfx = pfx;
        }

        /// <summary>
        /// Liest die Eigenschaften des Zertifikats.
        /// </summary>
        /// <param name="pin">PIN bzw. Passwort des Zertifikats.</param>
        public EricHoleZertifikatEigenschaften GetCertificateProperties(string pin = null)
        {
            return new EricHoleZertifikatEigenschaften(new EricZertifikatEigenschaften(GetVerschluesselungszertifikat(pin)));
        }

        /// <summary>
        /// Lädt das Verschlüsselungszertifikat mit dem privaten Schlüssel.
        /// </summary>
        internal X509Certificate2 GetVerschluesselungszertifikat(string pin)
        {
            if (_pfx == null)
                throw new ObjectDisposedException(nameof(EricZertifikat));

            var zertifikate = new X509Certificate2Collection();
            try
            {
                zertifikate.Import(_pfx, pin, X509KeyStorageFlags.Exportable);
            }
            catch (CryptographicException ex)
            {
                throw new EricException(EricException.FehlerPin, "Das Zertifikat konnte mit der angegebenen PIN nicht geöffnet werden.", ex);
            }

            var mitSchluessel = zertifikate.Cast<X509Certificate2>().Where(x => x.HasPrivateKey).ToList();
            if (mitSchluessel.Count == 0)
                throw new EricException(EricException.FehlerKeinToken, "Der Zertifikatsspeicher enthält kein Zertifikat mit privatem Schlüssel.");

            return mitSchluessel.FirstOrDefault(IstVerschluesselungszertifikat) ?? mitSchluessel.Last();
        }

        private static bool IstVerschluesselungszertifikat(X509Certificate2 zertifikat)
        {
            var usage = zertifikat.Extensions.OfType<X509KeyUsageExtension>().FirstOrDefault();
            return usage != null && (usage.KeyUsages & (X509KeyUsageFlags.KeyEncipherment | X509KeyUsageFlags.DataEncipherment)) != 0;
        }

        public void Dispose()
        {
            _pfx = null;
        }
    }
}
