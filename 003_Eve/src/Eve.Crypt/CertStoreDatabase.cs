using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Security;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using Eve.DB;
using Eve.Exception;
using NHibernate.Linq;
using Quanedex.Entities;

namespace Eve.Crypt
{
    /// <summary>
    /// Zugriff auf die Zertifikate des Absenders in der Tabelle <see cref="EveCertStore"/>:
    /// PKCS#12 mit verschlüsseltem Kennwort speichern und wieder laden.
    /// </summary>
    public static class CertStoreDatabase
    {
        private const string EndDateFormat = "yyyyMMddHHmmss";

        /// <summary>
        /// Der Name des Eintragstyps, wie er in <see cref="EveCertStore.CertStoreType"/> steht.
        /// </summary>
        public static string ToString(CertStoreEntryType type)
        {
            switch (type)
            {
                case CertStoreEntryType.Elster:
                    return "Elster";
                case CertStoreEntryType.P12:
                    return "P12";
                case CertStoreEntryType.SelfCert:
                    return "SelfCert";
                default:
                    throw new ArgumentOutOfRangeException(nameof(type), type, null);
            }
        }

        /// <summary>
        /// Wie <see cref="ToString(CertStoreEntryType)"/>.
        /// </summary>
        public static string AsString(CertStoreEntryType type)
        {
            return ToString(type);
        }

        /// <summary>
        /// Der Klartext des Kennworts (eine leere Zeichenkette für <c>null</c>).
        /// </summary>
        public static string ToString(SecureString value)
        {
            if (value == null)
                return string.Empty;

            var ptr = Marshal.SecureStringToGlobalAllocUnicode(value);
            try
            {
                return Marshal.PtrToStringUni(ptr);
            }
            finally
            {
                Marshal.ZeroFreeGlobalAllocUnicode(ptr);
            }
        }

        /// <summary>
        /// Das Kennwort als <see cref="SecureString"/>.
        /// </summary>
        public static SecureString FromString(string value)
        {
            var result = new SecureString();
            foreach (var c in value ?? string.Empty)
                result.AppendChar(c);
            result.MakeReadOnly();
            return result;
        }

        /// <summary>
        /// Verschlüsselt das Kennwort für <see cref="EveCertStore.CertStorePwd"/>.
        /// </summary>
        public static string EncryptPassword(SecureString password)
        {
            return password == null ? null : new Rijndael().Encrypt(ToString(password));
        }

        /// <summary>
        /// Entschlüsselt das Kennwort aus <see cref="EveCertStore.CertStorePwd"/>.
        /// </summary>
        public static SecureString DecryptPassword(string encryptedPassword)
        {
            return encryptedPassword == null ? null : FromString(new Rijndael().Decrypt(encryptedPassword));
        }

        /// <summary>
        /// Legt einen neuen (noch nicht gespeicherten) Eintrag für den Absender an.
        /// </summary>
        public static EveCertStore CreateCert(AbsenderOnlineversand sender, CertStoreEntryType type, EveCertStoreStatus status)
        {
            return new EveCertStore
            {
                Absender = sender,
                CertStoreBn = sender?.Betriebsnummer,
                CertStoreType = ToString(type),
                Status = status,
            };
        }

        /// <summary>
        /// Speichert das PKCS#12 mit dem verschlüsselten Kennwort im Eintrag und den Eintrag in der Datenbank.
        /// </summary>
        /// <param name="entry">Der Eintrag.</param>
        /// <param name="p12">Das Zertifikat mit privatem Schlüssel (PKCS#12).</param>
        /// <param name="chain">Die Zertifikatskette (serialisierter Zertifikatsspeicher) oder <c>null</c>.</param>
        /// <param name="password">Das Kennwort des PKCS#12.</param>
        public static void SaveP12(EveCertStore entry, byte[] p12, byte[] chain, SecureString password)
        {
            if (entry == null)
                throw new ArgumentNullException(nameof(entry));
            if (p12 == null)
                throw new ArgumentNullException(nameof(p12));

            var certificate = new X509Certificate2(p12, ToString(password), X509KeyStorageFlags.Exportable);
            entry.CertStoreBlob = p12;
            entry.CertStoreCert = certificate.RawData;
            entry.CertStoreChain = chain;
            entry.CertStorePwd = EncryptPassword(password);
            entry.CertStoreEndDate = certificate.NotAfter.ToString(EndDateFormat);

            using (var dbAction = new DbAction())
            {
                dbAction.Session.SaveOrUpdate(entry);
                dbAction.Session.Flush();

                // Nur eine hier begonnene Transaktion festschreiben; sonst tut das der Aufrufer.
                dbAction.Transaction?.Commit();
            }
        }

        /// <summary>
        /// Legt im Eintrag einen Zertifikatsantrag ab: den Request (PKCS#10), den privaten Schlüssel (PEM, mit dem
        /// Kennwort verschlüsselt) und das verschlüsselte Kennwort; die Antwort des Trustcenters wird später dazu gelesen.
        /// </summary>
        public static EveCertStore SaveRequest(EveCertStore entry, byte[] p10, byte[] key, SecureString password)
        {
            entry.CertStoreP10 = p10;
            entry.CertStoreKey = key;
            entry.CertStorePwd = EncryptPassword(password);
            return entry;
        }

        /// <summary>
        /// Lädt den neuesten Eintrag des Absenders mit dem Typ und Status.
        /// </summary>
        public static EveCertStore LoadCert(AbsenderOnlineversand absender, CertStoreEntryType type, EveCertStoreStatus status)
        {
            return LoadCert(absender, type, status, false).CertStoreEntry;
        }

        /// <summary>
        /// Lädt den neuesten Eintrag des Absenders mit dem Typ und Status.
        /// </summary>
        /// <param name="absender">Der Absender.</param>
        /// <param name="type">Der Eintragstyp.</param>
        /// <param name="status">Der Status.</param>
        /// <param name="fix">
        /// Ein PKCS#12, dessen privater Schlüssel nicht nutzbar ist, aus Zertifikat und Schlüssel neu erstellen
        /// (die Änderung muss der Aufrufer festschreiben).
        /// </param>
        public static CertStoreLoadResult LoadCert(AbsenderOnlineversand absender, CertStoreEntryType type, EveCertStoreStatus status, bool fix)
        {
            using (var dbAction = new DbAction())
            {
                var entry = Query(dbAction, absender, type)
                    .Where(x => x.Status == status)
                    .OrderByDescending(x => x.CertStoreId)
                    .FirstOrDefault();
                return new CertStoreLoadResult(entry, fix && Fix(dbAction, entry));
            }
        }

        /// <summary>
        /// Lädt alle Einträge des Absenders mit dem Typ (neueste zuerst).
        /// </summary>
        public static IEnumerable<CertStoreLoadResult> LoadCerts(AbsenderOnlineversand absender, CertStoreEntryType type, bool fix = false)
        {
            using (var dbAction = new DbAction())
            {
                return Query(dbAction, absender, type)
                    .OrderByDescending(x => x.CertStoreId)
                    .ToList()
                    .Select(x => new CertStoreLoadResult(x, fix && Fix(dbAction, x)))
                    .ToList();
            }
        }

        /// <summary>
        /// Das Zertifikat des Eintrags, mit privatem Schlüssel, wenn einer hinterlegt ist.
        /// </summary>
        public static X509Certificate2 GetCertificate(EveCertStore entry)
        {
            if (entry == null)
                throw new ArgumentNullException(nameof(entry));

            if (entry.CertStoreBlob != null && entry.CertStoreBlob.Length != 0)
            {
                if (entry.CertStorePwd == null)
                    return new X509Certificate2(entry.CertStoreBlob);

                var pfxCerts = new X509Certificate2Collection();
                pfxCerts.Import(entry.CertStoreBlob, ToString(DecryptPassword(entry.CertStorePwd)), X509KeyStorageFlags.Exportable);
                return pfxCerts.Cast<X509Certificate2>().FirstOrDefault(x => x.HasPrivateKey)
                    ?? pfxCerts.Cast<X509Certificate2>().First();
            }

            if (entry.CertStoreCert != null && entry.CertStoreCert.Length != 0)
            {
                if (entry.CertStoreKey != null && entry.CertStorePwd != null)
                    return PfxData.CreatePFX(entry.CertStoreCert, entry.CertStoreKey, DecryptPassword(entry.CertStorePwd), false);
                return new X509Certificate2(entry.CertStoreCert);
            }

            throw new CertStoreException("Zertifikat nicht hinterlegt.");
        }

        /// <summary>
        /// Die Eigenschaften des Zertifikats des Eintrags.
        /// </summary>
        public static CertInfoPoco GetCertInfo(EveCertStore entry)
        {
            var certificate = GetCertificate(entry);
            return new CertInfoPoco
            {
                PubKeySize = certificate.PublicKey.Key.KeySize,
                SigAlgo = certificate.SignatureAlgorithm.FriendlyName ?? certificate.SignatureAlgorithm.Value,
                StartDatum = certificate.NotBefore,
                EndDatum = certificate.NotAfter,
                Certificate = certificate,
            };
        }

        private static IQueryable<EveCertStore> Query(DbAction dbAction, AbsenderOnlineversand absender, CertStoreEntryType type)
        {
            var typeName = ToString(type);
            var betriebsnummer = absender.Betriebsnummer;
            return dbAction.Session.Query<EveCertStore>()
                .Where(x => x.CertStoreType == typeName)
                .Where(x => x.CertStoreBn == betriebsnummer)
                .Where(x => x.Absender == absender);
        }

        private static bool Fix(DbAction dbAction, EveCertStore entry)
        {
            if (entry == null || entry.CanUsePrivateKey() || !entry.TryRebuildPfx())
                return false;

            dbAction.Session.Update(entry);
            return true;
        }
    }
}
