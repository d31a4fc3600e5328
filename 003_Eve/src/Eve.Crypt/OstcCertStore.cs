using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using NHibernate;
using NHibernate.Linq;
using Quanedex.Common.OSTC;
using Quanedex.Entities;
using Quanedex.Oluemp.KomServer;

namespace Eve.Crypt
{
    /// <summary>
    /// Die Zertifikate für den Datenaustausch mit den Annahmestellen (OSTC): das ITSG-Zertifikat des Absenders
    /// und die Zertifikate der Annahmestellen, wie sie in <see cref="EveCertStore"/> abgelegt sind.
    /// </summary>
    public class OstcCertStore : OSTCCertificateCollectionStore, IOstcCertificates
    {
        private const string BetriebsnummerPrefix = "BN";

        private readonly ISession _session;
        private readonly AbsenderOnlineversand _absender;
        private readonly List<EveCertStore> _senderEntries;

        /// <summary>
        /// Liest die gültigen ITSG-Zertifikate des Absenders gleich hier, damit sie auch nach dem Schließen der
        /// Datenbanksitzung verfügbar sind (der Zertifizierungsantrag signiert einen Folgeantrag später damit).
        /// </summary>
        public OstcCertStore(ISession session, AbsenderOnlineversand absender)
        {
            _session = session ?? throw new ArgumentNullException(nameof(session));
            _absender = absender ?? throw new ArgumentNullException(nameof(absender));
            var type = CertStoreDatabase.ToString(CertStoreEntryType.P12);
            _senderEntries = _session.Query<EveCertStore>()
                .Where(x => x.Absender == _absender && x.CertStoreType == type && x.Status == EveCertStoreStatus.Valid)
                .OrderByDescending(x => x.CertStoreId)
                .ToList();
        }

        public OstcCertStore(ISession session, Mandant mandant)
            : this(session, mandant?.Absender)
        {
        }

        /// <summary>
        /// Die Kennung des Absenders.
        /// </summary>
        public SenderId SenderId => SenderId.FromBnr(_absender.Betriebsnummer);

        /// <summary>
        /// Das gültige ITSG-Zertifikat (mit privatem Schlüssel) des Absenders oder <c>null</c>.
        /// </summary>
        public override X509Certificate2 GetCertificate(SenderId senderId)
        {
            return GetSenderEntries(senderId)
                .Select(TryGetCertificate)
                .FirstOrDefault(x => x != null && x.HasPrivateKey);
        }

        /// <summary>
        /// Alle gültigen ITSG-Zertifikate (mit privatem Schlüssel) des Absenders, das neueste zuerst;
        /// ältere werden zur Entschlüsselung von Rückmeldungen benötigt.
        /// </summary>
        public IReadOnlyCollection<X509Certificate2> GetCertificates(SenderId senderId)
        {
            return GetSenderEntries(senderId)
                .Select(TryGetCertificate)
                .Where(x => x != null && x.HasPrivateKey)
                .ToList();
        }

        /// <summary>
        /// Das Zertifikat der Annahmestelle oder <c>null</c>.
        /// </summary>
        public X509Certificate2 GetCertificate(ReceiverId receiverId)
        {
            var betriebsnummer = ToBetriebsnummer(receiverId.ToString());
            var entry = _session.Query<EveCertStore>()
                .Where(x => x.Absender == _absender && x.CertStoreType == LoadAnnahmeAgv.CertStoreType)
                .Where(x => x.CertStoreBn == betriebsnummer && x.Status == EveCertStoreStatus.Valid)
                .OrderByDescending(x => x.CertStoreId)
                .ToList()
                .FirstOrDefault(x => x.CertStoreCert != null);
            return entry == null ? null : new X509Certificate2(entry.CertStoreCert);
        }

        X509Certificate2 IOstcCertificates.GetCertificate(string betriebsnummer) => GetCertificate(ReceiverId.FromBnr(betriebsnummer));

        IReadOnlyList<X509Certificate2> IOstcCertificates.GetPrivateCertificates(string betriebsnummer) => GetCertificates(SenderId.FromBnr(betriebsnummer)).ToList();

        /// <summary>
        /// Das Zertifikat des Absenders und die bei ihm gespeicherte Zertifikatskette (ITSG-Wurzel- und Zwischenzertifikate).
        /// </summary>
        public override X509Certificate2Collection GetChain(X509Certificate2 certificate)
        {
            var result = new X509Certificate2Collection();
            if (certificate != null)
                result.Add(certificate);
            var entries = GetSenderEntries(SenderId)
                .Where(x => x.CertStoreChain != null && x.CertStoreChain.Length != 0);
            foreach (var entry in entries)
            {
                if (certificate != null && entry.CertStoreCert != null
                    && !entry.CertStoreCert.SequenceEqual(certificate.RawData))
                {
                    continue;
                }

                result.Import(entry.CertStoreChain);
                break;
            }

            return result;
        }

        /// <summary>
        /// Stellt sicher, dass das Zertifikat des Absenders und seine Kette im Zertifikatsspeicher
        /// des Benutzers installiert sind (für die Client-Authentifizierung beim Versand).
        /// </summary>
        public void EnsureStoredCertificates(X509Certificate2 certificate)
        {
            if (certificate == null)
                return;

            CertInstaller.Install(CertInstaller.GetMissingCertificates(certificate, CertInstallMode.Default, this, false));
        }

        private List<EveCertStore> GetSenderEntries(SenderId senderId)
        {
            var betriebsnummer = ToBetriebsnummer(senderId.ToString());
            return _senderEntries.Where(x => x.CertStoreBn == betriebsnummer).ToList();
        }

        private static X509Certificate2 TryGetCertificate(EveCertStore entry)
        {
            try
            {
                return CertStoreDatabase.GetCertificate(entry);
            }
            catch (System.Exception)
            {
                return null;
            }
        }

        private static string ToBetriebsnummer(string id)
        {
            return id.StartsWith(BetriebsnummerPrefix, StringComparison.Ordinal) ? id.Substring(BetriebsnummerPrefix.Length) : id;
        }
    }
}
