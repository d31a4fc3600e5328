using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using log4net;

namespace Eve.Crypt
{
    /// <summary>
    /// Installiert Zertifikate (das Zertifikat des Absenders und die Kette des ITSG-Trustcenters)
    /// in den Zertifikatsspeicher von Windows.
    /// </summary>
    public static class CertInstaller
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(CertInstaller));

        /// <summary>
        /// Liest die Zertifikate einer Datei (DER, PEM oder PKCS#7) für die Installation
        /// im Zertifikatsspeicher des Rechners: selbst signierte als Stammzertifikate, die übrigen als Zwischenzertifikate.
        /// </summary>
        public static IReadOnlyList<CertInstallInfo> Load(string fileName)
        {
            var certificates = new PfxData().GetCertsFromP7C(File.ReadAllBytes(fileName));
            return certificates
                .Select(x => new CertInstallInfo(x, IsSelfSigned(x) ? StoreName.Root : StoreName.CertificateAuthority, StoreLocation.LocalMachine))
                .ToList();
        }

        /// <summary>
        /// Schreibt die Zertifikate (PEM) in eine Datei, aus der <see cref="Load"/> sie wieder liest, z. B. für die
        /// Installation durch die Einstellungskonsole mit Administratorrechten.
        /// </summary>
        public static void Save(IEnumerable<CertInstallInfo> certInfos, string fileName)
        {
            File.WriteAllLines(fileName, certInfos.Select(x =>
                "-----BEGIN CERTIFICATE-----\n" + Convert.ToBase64String(x.Certificate.RawData, Base64FormattingOptions.InsertLineBreaks) + "\n-----END CERTIFICATE-----"));
        }

        /// <summary>
        /// Für die Installation werden Administratorrechte benötigt (Speicher des Rechners).
        /// </summary>
        public static bool IsRootRequired(IEnumerable<CertInstallInfo> certInfos)
        {
            return certInfos.Any(x => x.StoreLocation == StoreLocation.LocalMachine);
        }

        /// <summary>
        /// Ermittelt die Zertifikate, die für das Zertifikat des Absenders noch nicht installiert sind:
        /// das Zertifikat selbst (persönlicher Speicher) und die Kette (Stamm- und Zwischenzertifikate).
        /// </summary>
        /// <param name="certificate">Das Zertifikat des Absenders.</param>
        /// <param name="mode">Wohin installiert werden soll.</param>
        /// <param name="certStore">Der Zugriff auf die gespeicherte Zertifikatskette.</param>
        /// <param name="force">Auch bereits installierte Zertifikate liefern.</param>
        public static IReadOnlyList<CertInstallInfo> GetMissingCertificates(X509Certificate2 certificate, CertInstallMode mode, OstcCertStore certStore, bool force)
        {
            force |= (mode & CertInstallMode.ForceInstall) != 0;
            var userLocation = (mode & CertInstallMode.InstallUserCertInMachine) != 0 ? StoreLocation.LocalMachine : StoreLocation.CurrentUser;
            var itsgLocation = (mode & CertInstallMode.InstallItsgCertInMachine) != 0 ? StoreLocation.LocalMachine : StoreLocation.CurrentUser;

            var result = new List<CertInstallInfo>();
            if (certificate == null)
                return result;

            result.Add(new CertInstallInfo(certificate, StoreName.My, userLocation));
            var chain = certStore?.GetChain(certificate) ?? new X509Certificate2Collection();
            foreach (var chainCert in chain.Cast<X509Certificate2>().Where(x => x.Thumbprint != certificate.Thumbprint))
            {
                result.Add(new CertInstallInfo(chainCert, IsSelfSigned(chainCert) ? StoreName.Root : StoreName.CertificateAuthority, itsgLocation));
            }

            return force ? result : result.Where(x => !IsInstalled(x)).ToList();
        }

        /// <summary>
        /// Installiert die Zertifikate.
        /// </summary>
        public static void Install(IEnumerable<CertInstallInfo> certInfos)
        {
            foreach (var group in certInfos.GroupBy(x => new { x.StoreName, x.StoreLocation }))
            {
                var store = new X509Store(group.Key.StoreName, group.Key.StoreLocation);
                try
                {
                    store.Open(OpenFlags.ReadWrite);
                    foreach (var info in group)
                    {
                        _log.Info($"Installiere Zertifikat {info.Certificate.Subject} ({info.Certificate.Thumbprint}) in {group.Key.StoreLocation}/{group.Key.StoreName}");
                        store.Add(info.Certificate);
                    }
                }
                finally
                {
                    store.Close();
                }
            }
        }

        private static bool IsInstalled(CertInstallInfo info)
        {
            var store = new X509Store(info.StoreName, info.StoreLocation);
            try
            {
                store.Open(OpenFlags.ReadOnly | OpenFlags.OpenExistingOnly);
                return store.Certificates.Find(X509FindType.FindByThumbprint, info.Certificate.Thumbprint, false).Count != 0;
            }
            catch (System.Security.Cryptography.CryptographicException)
            {
                return false;
            }
            finally
            {
                store.Close();
            }
        }

        private static bool IsSelfSigned(X509Certificate2 certificate)
        {
            return certificate.SubjectName.RawData.SequenceEqual(certificate.IssuerName.RawData);
        }
    }
}
