using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Text.RegularExpressions;
using Quanedex.Common;
using Quanedex.Entities;
using NHibernate;
using NHibernate.Linq;
using log4net;

namespace Eve
{
    /// <summary>
    /// Lädt die öffentlichen Zertifikate der Annahmestellen (annahme-sha256.key des ITSG-Trustcenters)
    /// und legt sie für den Absender ab.
    /// </summary>
    public class LoadAnnahmeAgv
    {
        /// <summary>
        /// Schlüssel in <see cref="EveDbInfo"/> für den Zeitpunkt der letzten Aktualisierung.
        /// </summary>
        public const string DbInfoKey = "AnnahmeAgvUpdate";

        /// <summary>
        /// Typ der Einträge in <see cref="EveCertStore"/> für Annahmestellen-Zertifikate.
        /// </summary>
        public const string CertStoreType = "AnnahmeAgv";

        /// <summary>
        /// Adresse der Liste der Annahmestellen-Zertifikate.
        /// </summary>
        public const string DefaultUrl = "https://trustcenter-data.itsg.de/dale/annahme-sha256.key";

        private static readonly ILog _log = LogManager.GetLogger(typeof(LoadAnnahmeAgv));
        private static readonly Regex _betriebsnummer = new Regex(@"^(?:IK)?(\d{8,9})$", RegexOptions.Compiled);

        private readonly ISession _session;
        private readonly AbsenderOnlineversand _absender;

        public LoadAnnahmeAgv(ISession session, AbsenderOnlineversand absender)
        {
            _session = session ?? throw new ArgumentNullException(nameof(session));
            _absender = absender ?? throw new ArgumentNullException(nameof(absender));
        }

        /// <summary>
        /// Die Adresse, von der die Zertifikate geladen werden.
        /// </summary>
        public string Url { get; set; } = DefaultUrl;

        /// <summary>
        /// Lädt die Zertifikate der Annahmestellen aus dem Internet und speichert sie.
        /// </summary>
        public void LoadPublicCertsFromUrl()
        {
            _log.Info($"Lade Annahmestellen-Zertifikate von {Url}");
            using (var wc = DInetConnection.CreateWebClient())
            using (var stream = new MemoryStream(wc.DownloadData(Url)))
            {
                SaveCertsFromStream(stream);
            }
        }

        /// <summary>
        /// Liest die Zertifikate der Annahmestellen aus einer Datei (annahme*.agv/.key) und speichert sie.
        /// </summary>
        /// <param name="stream">Inhalt der Zertifikatsliste.</param>
        public void SaveCertsFromStream(Stream stream)
        {
            string text;
            using (var reader = new StreamReader(stream, Encoding.ASCII))
            {
                text = reader.ReadToEnd();
            }

            var certificates = ReadCertificates(text).ToList();
            if (certificates.Count == 0)
            {
                throw new InvalidDataException("Die Liste der Annahmestellen-Zertifikate enthält keine Zertifikate.");
            }

            var existingAgvs = _session.Query<EveAnnahmeAgv>().Where(x => x.Absender == _absender).ToList();
            var existingCerts = _session.Query<EveCertStore>()
                .Where(x => x.Absender == _absender && x.CertStoreType == CertStoreType)
                .ToList()
                .ToLookup(x => x.CertStoreBn);

            foreach (var group in certificates.GroupBy(GetBetriebsnummer).Where(x => x.Key != null))
            {
                // Das am längsten gültige Zertifikat der Annahmestelle verwenden
                var certificate = group.OrderByDescending(x => x.NotAfter).First();
                var bn = group.Key;

                var entry = existingCerts[bn].FirstOrDefault() ?? new EveCertStore
                {
                    Absender = _absender,
                    CertStoreBn = bn,
                    CertStoreType = CertStoreType,
                };
                entry.CertStoreCert = certificate.RawData;
                entry.CertStoreEndDate = certificate.NotAfter.ToString("yyyy-MM-dd");
                entry.Status = certificate.NotAfter >= DateTime.Now ? EveCertStoreStatus.Valid : EveCertStoreStatus.Expired;
                _session.SaveOrUpdate(entry);

                if (!existingAgvs.Any(x => x.AgvBn == bn))
                {
                    var agv = new EveAnnahmeAgv { Absender = _absender, AgvBn = bn };
                    _session.Save(agv);
                    existingAgvs.Add(agv);
                }
            }

            var dbInfo = _session.Query<EveDbInfo>().SingleOrDefault(x => x.Key == DbInfoKey) ?? new EveDbInfo { Key = DbInfoKey };
            dbInfo.Value = DateTime.Now;
            _session.SaveOrUpdate(dbInfo);

            _log.Info($"{certificates.Count} Annahmestellen-Zertifikate für den Absender {_absender.Betriebsnummer} gespeichert");
        }

        private static IEnumerable<X509Certificate2> ReadCertificates(string text)
        {
            var block = new StringBuilder();
            foreach (var rawLine in text.Split('\n').Concat(new[] { string.Empty }))
            {
                var line = rawLine.Trim();
                if (line.Length == 0 || line.StartsWith("-----", StringComparison.Ordinal))
                {
                    if (block.Length != 0)
                    {
                        X509Certificate2 certificate = null;
                        try
                        {
                            certificate = new X509Certificate2(Convert.FromBase64String(block.ToString()));
                        }
                        catch (FormatException ex)
                        {
                            _log.Warn("Ungültiger Eintrag in der Liste der Annahmestellen-Zertifikate", ex);
                        }
                        catch (System.Security.Cryptography.CryptographicException ex)
                        {
                            _log.Warn("Ungültiges Zertifikat in der Liste der Annahmestellen-Zertifikate", ex);
                        }

                        block.Clear();
                        if (certificate != null)
                            yield return certificate;
                    }
                    continue;
                }

                block.Append(line);
            }
        }

        private static string GetBetriebsnummer(X509Certificate2 certificate)
        {
            foreach (var part in certificate.SubjectName.Decode(X500DistinguishedNameFlags.UseNewLines).Split('\n'))
            {
                var item = part.Trim();
                if (!item.StartsWith("OU=", StringComparison.OrdinalIgnoreCase))
                    continue;

                var match = _betriebsnummer.Match(item.Substring(3).Trim());
                if (match.Success)
                    return match.Groups[1].Value;
            }

            return null;
        }
    }
}
