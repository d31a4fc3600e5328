using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using Eve;
using Eve.Crypt;
using Eve.MeldeDaten.Archivdruck;
using Quanedex.Common.DbUtil;
using Quanedex.Common.FbUtils;
using Quanedex.Entities;
using Xunit;

namespace Program.Tests
{
    [Collection(nameof(Installation))]
    public class EveTests
    {
        /// <summary>
        /// A throwaway certificate with its private key, made by openssl as PKCS#12 that Mono reads.
        /// </summary>
        internal static X509Certificate2 Certificate(string name)
        {
            var dir = Path.Combine(Path.GetTempPath(), "quanedex-cert-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            try
            {
                X509Certificate2 certificate;
                do
                {
                    OpenSsl(dir, $"req -x509 -newkey rsa:2048 -nodes -keyout key.pem -out cert.pem -days 2 -subj /CN={name}");
                    OpenSsl(dir, "pkcs12 -export -in cert.pem -inkey key.pem -out cert.p12 -passout pass:geheim -certpbe PBE-SHA1-3DES -keypbe PBE-SHA1-3DES -macalg sha1");
                    certificate = new X509Certificate2(Path.Combine(dir, "cert.p12"), "geheim", X509KeyStorageFlags.Exportable);
                }
                // Mono's own PKCS#12 export pads RSA numbers shorter than their kind and then finds no private key in it
                // (about one new key in 40); the product exports stored certificates, so such a key is made anew.
                while (!new X509Certificate2(certificate.Export(X509ContentType.Pfx, "geheim"), "geheim").HasPrivateKey);

                return certificate;
            }
            finally
            {
                Directory.Delete(dir, true);
            }
        }

        internal static void OpenSsl(string dir, string args)
        {
            using (var process = Process.Start(new ProcessStartInfo("openssl", args) { WorkingDirectory = dir, UseShellExecute = false, RedirectStandardError = true }))
            {
                process.StandardError.ReadToEnd();
                process.WaitForExit();
                Assert.Equal(0, process.ExitCode);
            }
        }

        [Fact]
        public void A_payload_signed_and_encrypted_for_the_receiver_is_decrypted_and_verified_only_by_the_receiver()
        {
            var sender = Certificate("Absender");
            var receiver = Certificate("Annahmestelle");
            var payload = Encoding.UTF8.GetBytes("VOSZ Meldung für die Annahmestelle");

            var message = CryptSv.EncryptMessage(payload, receiver, sender);

            Assert.Equal(payload, CryptSv.DecryptMessage(message, new[] { receiver, sender }));
            Assert.ThrowsAny<Exception>(() => CryptSv.DecryptMessage(message, new[] { sender }));
        }

        [Fact]
        public void A_pkcs12_certificate_is_stored_with_its_password_encrypted_and_loaded_back_with_its_private_key()
        {
            FbUtil.CreateDatabase();
            using (var updater = DatabaseHelper.CreateUpdater())
            {
                updater.Execute();
            }

            _ = EveMain.Instance;
            var absender = new AbsenderOnlineversand { Betriebsnummer = "98765432", Name1 = "Lohnbüro" };
            using (var session = EveMain.SessionFactory.OpenSession())
            {
                session.Save(absender);
                session.Flush();
            }

            var certificate = Certificate("Lohnbüro");
            var entry = CertStoreDatabase.CreateCert(absender, CertStoreEntryType.P12, EveCertStoreStatus.Valid);
            CertStoreDatabase.SaveP12(entry, certificate.Export(X509ContentType.Pkcs12, "neues Kennwort"), null, CertStoreDatabase.FromString("neues Kennwort"));

            var loaded = CertStoreDatabase.LoadCert(absender, CertStoreEntryType.P12, EveCertStoreStatus.Valid);
            Assert.NotEqual("neues Kennwort", loaded.CertStorePwd);
            var back = CertStoreDatabase.GetCertificate(loaded);
            Assert.Equal(certificate.Thumbprint, back.Thumbprint);
            Assert.True(back.HasPrivateKey);
            Assert.Null(CertStoreDatabase.LoadCert(absender, CertStoreEntryType.Elster, EveCertStoreStatus.Valid));
        }

        private const string Erstellt = "20261210120000000000";

        /// <summary>
        /// A record of the given length, blank but for the texts at their 1-based positions, as the FeldSpec tables place them.
        /// </summary>
        private static string Satz(int length, params object[] positionsAndTexts)
        {
            var satz = new StringBuilder(new string(' ', length));
            for (var i = 0; i < positionsAndTexts.Length; i += 2)
            {
                var text = (string)positionsAndTexts[i + 1];
                satz.Remove((int)positionsAndTexts[i] - 1, text.Length).Insert((int)positionsAndTexts[i] - 1, text);
            }

            return satz.ToString();
        }

        /// <summary>
        /// The record header (positions 1 to 63) from sender 98765432 to receiver 66667777, with a DBFE block per error.
        /// </summary>
        private static string Satz(string kennung, int length, string version, string[] fehler, params object[] positionsAndTexts)
        {
            var kopf = new object[] { 1, kennung, 5, "AGDEU", 10, "98765432", 25, "66667777", 40, version, 42, Erstellt, 62, fehler.Length == 0 ? "0" : "1", 63, fehler.Length.ToString() };
            return Satz(length, kopf.Concat(positionsAndTexts).ToArray()) + string.Concat(fehler.Select(x => "DBFE" + x.PadRight(72)));
        }

        private static MeldeDatensatzDatei Datei(string name, params string[] saetze)
        {
            var vosz = Satz("VOSZ", 99, "01", new string[0], 64, "000042", 70, "Lohnbüro");
            var ncsz = Satz("NCSZ", 63, "01", new[] { "NCSZH10" });
            var text = string.Join("\r\n", new[] { vosz }.Concat(saetze).Concat(new[] { ncsz })) + "\r\n";
            return new MeldeDatensatzDatei(Encoding.GetEncoding(28591).GetBytes(text), Path.Combine("/data", name));
        }

        [Fact]
        public void Archive_print_decodes_the_records_of_each_procedure_and_explains_their_errors()
        {
            var deuev = Datei("EDUA0000042",
                Satz("DSKO", 415, "04", new[] { "DSKO540" }, 64, "98765432", 94, "Lohnbüro Muster", 184, "12345"),
                Satz("DSME", 63, "04", new[] { "DSME020", "DSME130" }),
                Satz("DSKK", 190, "01", new string[0], 64, "12345678A123", 76, "01", 113, "11112222", 171, "NNNJNNN")
                    + Satz(95, 1, "DBBG", 5, "N", 48, "20260101", 56, "20261130"));

            Assert.Equal(VerfahrensKuerzel.DUA, deuev.VerfahrensKuerzel);
            Assert.Equal("Lohnbüro Muster", deuev.DatensatzDsko.NameErsteller);
            var fehler = deuev.DatensatzDsko.GetFehlerInfo(deuev.DatensatzDsko.DatenbausteineDbfe.Single().Fehler);
            Assert.Equal(new[] { "DSKO540", "Feldinhalt ist leer.", "" }, new[] { fehler.Kuerzel, fehler.Beschreibung, fehler.FeldInhalt });
            Assert.Equal(new[] { "DSME020", "DSME130" }, deuev.DatensaetzeDsme.Single().DatenbausteineDbfe.Select(x => x.Fehler));
            Assert.Equal("20261130", deuev.DatensaetzeDskk.Single().DatenbausteinDbbg.ZeitraumEnde);

            var dsbe = Datei("EBEA0000043", Satz("DSBE", 377, "01", new string[0], 66, "Bäckerei Muster")).DatensaetzeDsbe.Single();
            Assert.Equal("Bäckerei Muster", dsbe.ArbeitgeberName);
            var dser = Datei("EAAG0000044", Satz("DSER", 223, "05", new[] { "DSER010" }, 64, "12345678A123", 76, "19800101")).DatensaetzeDser.Single();
            Assert.Equal(new[] { "12345678A123", "19800101" }, new[] { dser.Versicherungsnummer, dser.Geburtsdatum });
            Assert.Equal(new[] { "DSER010" }, dser.Fehler.Select(x => x.Fehler));
            var bw02 = Datei("EBNA0000045", Satz("BW02", 63, "12", new string[0])).DatensaetzeBw02.Single();
            Assert.Equal(12, bw02.Version);

            // A DSER belongs to the AAG procedure only: in a DEUEV file it is refused.
            var refused = Datei("EDUA0000046", Satz("DSER", 223, "05", new string[0]));
            Assert.Throws<ArgumentException>(() => refused.Records.ToList());
        }
    }
}
