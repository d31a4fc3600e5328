using System;
using System.IO;
using System.Net;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using Eve.Crypt;
using Org.BouncyCastle.Security;
using Quanedex.Elster.Eric;
using Quanedex.Entities;

namespace Eve
{
    /// <summary>
    /// Zertifikat für die Authentifizierung und Transportverschlüsselung bei ELSTER-Verfahren.
    /// </summary>
    public sealed class EveCertificateInfo : IDisposable
    {
        /// <summary>
        /// Der Bereich, unter dem das Passwort des ELSTER-Zertifikats (die PIN der Signaturkarte) erfragt und gemerkt wird.
        /// </summary>
        public const string SmartCardCredentialRealm = "ELSTER";

        private readonly EricZertifikat _zertifikat;
        private readonly string _pin;
        private string _tempFile;

        /// <summary>
        /// Erzeugt ein temporäres Zertifikat für den Absender (Versand ohne Signatur).
        /// </summary>
        /// <param name="absender">Absender für den Online-Versand.</param>
        public EveCertificateInfo(AbsenderOnlineversand absender)
        {
            if (absender == null)
                throw new ArgumentNullException(nameof(absender));

            _pin = Guid.NewGuid().ToString("N");
            var name = $"{absender.Name1} {absender.Name2}".Trim();
            var certificate = EveMain.CreateTemporaryCertificate((string.IsNullOrEmpty(name) ? absender.Betriebsnummer : name).Replace(",", " "),
                absender.Email, EveMain.ElsterHerstellerId, typeof(EveMain).Assembly.GetName().Version.ToString(), absender.Ort, "DE");
            // PKCS#12 über BouncyCastle: Monos eigener Export verliert bei manchen Schlüsseln den privaten Schlüssel.
            _zertifikat = Open(EveMain.LinkPrivateKeyToCert(DotNetUtilities.FromX509Certificate(certificate),
                DotNetUtilities.GetRsaKeyPair((RSA)certificate.PrivateKey), CertStoreDatabase.FromString(_pin)));

            IsTemporary = true;
        }

        /// <summary>
        /// Lädt das ELSTER-Zertifikat (Software-Zertifikat) aus dem Zertifikatsspeicher der Datenbank.
        /// </summary>
        /// <param name="certStore">Eintrag des Zertifikatsspeichers.</param>
        public EveCertificateInfo(EveCertStore certStore)
        {
            if (certStore == null)
                throw new ArgumentNullException(nameof(certStore));
            if (certStore.CertStoreBlob == null || certStore.CertStoreBlob.Length == 0)
                throw new InvalidOperationException("Das ELSTER-Zertifikat ist unvollständig.");

            _pin = certStore.CertStorePwd == null ? null : CertStoreDatabase.ToString(CertStoreDatabase.DecryptPassword(certStore.CertStorePwd));
            _zertifikat = Open(certStore.CertStoreBlob);
            Pruefe();
        }

        /// <summary>
        /// Verwendet das ELSTER-Zertifikat eines Sicherheitstokens (Stick/Karte).
        /// </summary>
        /// <param name="zertifikat">Das geöffnete Zertifikat.</param>
        /// <param name="credentials">Anmeldeinformationen mit der PIN.</param>
        public EveCertificateInfo(EricZertifikat zertifikat, ICredentials credentials)
        {
            _zertifikat = zertifikat ?? throw new ArgumentNullException(nameof(zertifikat));
            _pin = (credentials as NetworkCredential)?.Password;
            Pruefe();
        }

        /// <summary>
        /// Das Zertifikat ist ein temporäres Zertifikat (Versand ohne Signatur).
        /// </summary>
        public bool IsTemporary { get; }

        /// <summary>
        /// Liefert die Verschlüsselungsparameter für ERiC.
        /// </summary>
        public EricVerschluesselungsParameter GetCryptoParameter()
        {
            return new EricVerschluesselungsParameter(_zertifikat, _pin);
        }

        /// <summary>
        /// Die Eigenschaften des Zertifikats (Schlüssellänge, Signaturalgorithmus, Gültigkeit).
        /// </summary>
        public EricHoleZertifikatEigenschaften GetCertificateProperties()
        {
            return _zertifikat.GetCertificateProperties(_pin);
        }

        /// <summary>
        /// Liefert den öffentlichen Schlüssel (Zertifikat) für den Transferheader.
        /// </summary>
        public byte[] GetPublicKey()
        {
            return GetCryptoParameter().GetPublicKey();
        }

        private void Pruefe()
        {
            try
            {
                GetPublicKey();
            }
            catch
            {
                Dispose();
                throw;
            }
        }

        private EricZertifikat Open(byte[] pfx)
        {
            _tempFile = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".pfx");
            File.WriteAllBytes(_tempFile, pfx);
            return new EricZertifikatsspeicher(_tempFile).Open();
        }

        public void Dispose()
        {
            _zertifikat?.Dispose();
            if (_tempFile != null)
            {
                try
                {
                    File.Delete(_tempFile);
                }
                catch (IOException)
                {
                }
                _tempFile = null;
            }
        }
    }
}
