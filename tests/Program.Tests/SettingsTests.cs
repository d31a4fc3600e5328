using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using Eve;
using Eve.Crypt;
using Microsoft.Win32;
using NHibernate.Linq;
using Portable.Licensing;
using Quanedex.Common;
using Quanedex.Common.DbUtil;
using Quanedex.Common.FbUtils;
using Quanedex.Common.Storage.Statistics;
using Quanedex.Entities;
using Quanedex.LicenseInformation;
using Settings.CryptoBackup;
using Xunit;
using static Program.Tests.EveTests;

namespace Program.Tests
{
    /// <summary>
    /// The jobs of the settings console, each run as Settings.exe under Mono as a user would start it.
    /// </summary>
    [Collection(nameof(Installation))]
    public class SettingsTests
    {
        private const string InstallKey = @"HKEY_LOCAL_MACHINE\Software\Quanedex\Install";
        /// <summary>
        /// The private key of an ITSG request, encrypted with "antrag". A fixed key: Mono's PKCS#12 export pads RSA numbers
        /// that are shorter than their kind, and Mono's own import then finds no private key (about one new key in 40).
        /// </summary>
        private const string RequestKey =
            "-----BEGIN RSA PRIVATE KEY-----\n" +
            "Proc-Type: 4,ENCRYPTED\n" +
            "DEK-Info: AES-256-CBC,B9710C798A88785E9255B86620FE5AEC\n" +
            "\n" +
            "npiwTvsfGq4Y0ZdVf6SwoGkGc1Kno5aPbDsqxzdBXecowd8mYFXm1pee3yAwnaxt\n" +
            "1RhBm6Xi14Z6k7Ym3ra1AKDZDClguj+jtvGYv7pzPVMNRW0pevaj1YFV6ycduoKp\n" +
            "lgKmSZWIJE81C92ukYfP1bYCZoyWjodv/AFYz6wJHlVeN8LYUzawEctONCB/RTd8\n" +
            "07buxfyi3w64BshvpgR9jCmBoXUXQ+VAD6CJfDQ+seZZtaeUL744uaEEGJqtSgjH\n" +
            "iWTf3vn9JmNmmN+eeMK5q4auprq9+TITp6uhMi15SEBzhNAB/MdG76FiS2SvBI6a\n" +
            "n2zhU/eT0IrEmMAO9h4V5njqTq26Kra7SeTI1GQlnNSsCE4RL8ZkKIlH/9csUttd\n" +
            "wwdDfUoq6S+QAIr4uW8jCaIHAJO9rcgQtZF1EBRXXiyXNvzbXxag7wRFMiYPqYjF\n" +
            "CuCfzr+G6q1Dz+jvKg4Pu0qgHE8PsAg4YR2vHxAsZ5UL9n8hqRAcvYIyh6sSn1cq\n" +
            "fKi9c7fnLQZUEVteCog7gTbheZOIJKKYvVSXKW9VugioeX3TNXgGbJPBphO30Slp\n" +
            "u69PgMQeKFMO5CZHeKEznpuFCguaQYRmOu2FqaMF9Vh0436EEx0WHNiidHXco6yD\n" +
            "1oBbHj2SiliIi52k0+IWLwomPO0UiznC7YRKYz/XTj91mMZPbIAR6DD0O3Ww5aYl\n" +
            "iEt3JxQc028OrEqNVMwXG5ZrKaQbKgOlHhApAJGYJQrf5vuS4rNFWWtbGkwxQ0di\n" +
            "3gVEdHj+cVlKXxKxDveE0iZSSzaioW3IXWyoVJePYRZJ/Xt1mO4dQqs4CBNvTrm8\n" +
            "-----END RSA PRIVATE KEY-----\n";

        private static readonly HttpClient Http = new HttpClient();
        private readonly Installation _installation;

        public SettingsTests(Installation installation)
        {
            _installation = installation;
        }

        [Fact]
        public void Help_is_shown_without_arguments_and_a_wrong_option_is_named()
        {
            var help = Settings(null);
            Assert.Equal(0, help.ExitCode);
            Assert.Contains("--install-certs-file=VALUE", help.Output);

            var wrong = Settings(null, "-d");
            Assert.Equal(1, wrong.ExitCode);
            Assert.Contains("Missing required value for option '-d'.", wrong.Output);
        }

        [Fact]
        public void A_setting_is_set_typed_encrypted_or_per_user_read_listed_deleted_and_reset()
        {
            var file = Path.Combine(Folder(), "wert.txt");
            Assert.Equal(0, Settings(null, "-s:SysConnectionTimeout=75", "-t", "System.Int32", "-s:lohn/abrechnung=42").ExitCode);
            Settings(null, "-e", "-s:lohn/kennwort=geheim");
            Settings(null, "-u", "-s:ansicht/farbe=blau");

            Assert.Equal(75, DConfiguration.SysConnectionTimeout);
            var read = Settings(null, "-g:lohn/abrechnung", "-g:lohn/kennwort", $"-g:lohn/abrechnung={file}", "-u", "-g:ansicht/farbe", "-n", "SysDbType");
            Assert.Equal(new[] { "42", DEncryption.Encrypt("geheim"), "blau" }, Lines(read.Output).Take(3));
            Assert.Contains("Firebird", Lines(read.Output));
            Assert.Equal("42", File.ReadAllText(file));
            var list = Settings(null, "-l").Output;
            Assert.Contains("lohn/abrechnung:int=42", Lines(list));
            Assert.Contains("!ansicht/farbe:string=blau", Lines(list));
            Assert.Contains("SysConnectionTimeout:int=75", Lines(list));
            Assert.Contains("lohn/abrechnung (System.Int32)", Lines(Settings(null, "-k").Output));

            Settings(null, "-d", "lohn/abrechnung");
            Assert.Equal(new[] { string.Empty, DEncryption.Encrypt("geheim") }, Lines(Settings(null, "--stdout", "-g:lohn/abrechnung", "-g:lohn/kennwort").Output));
            Assert.Equal(0, Settings(null, "-d", "lohn/*").ExitCode);
            Assert.Equal(string.Empty, Settings(null, "-g:lohn/kennwort").Output.Trim());
            Settings(null, "-r");
            Assert.Equal(30, DConfiguration.SysConnectionTimeout);
            Assert.Equal(new[] { "blau" }, Lines(Settings(null, "-u", "-g:ansicht/farbe").Output));
        }

        [Fact]
        public void A_settings_file_is_imported_and_a_new_database_folder_reaches_the_registry()
        {
            var dbDir = DConfiguration.SysDbDir;
            var newDbDir = Path.Combine(Folder(), "daten") + "/";
            var file = Path.Combine(Folder(), "einrichtung.settings");
            File.WriteAllLines(file, new[] { "# Einrichtung", "SysConnectionTimeout=80", "lohn/abrechnung:int=7", "Db/data=" + newDbDir });
            try
            {
                var import = Settings(null, $"-i:{file}");
                Assert.Equal(0, import.ExitCode);
                Assert.Contains("Verarbeite Datei " + file, import.Output);
                Assert.Equal(80, DConfiguration.SysConnectionTimeout);
                Assert.Equal(new[] { "7", newDbDir }, Lines(Settings(null, "-g:lohn/abrechnung", "-g:SysDbDir").Output));
            }
            finally
            {
                Settings(null, "-r", $"-x:{InstallKey}\\dbpath={dbDir}");
            }
        }

        [Fact]
        public void A_registry_value_is_written_with_its_type()
        {
            const string key = @"HKEY_LOCAL_MACHINE\Software\Quanedex\Tests";
            try
            {
                Assert.Equal(0, Settings(null, $"-x:{key}\\Text=hallo", "-t", "System.Int32", $"-x:{key}\\Zahl=5").ExitCode);
                Assert.Equal("hallo", Registry.GetValue(key, "Text", null));
                Assert.Equal(5, Registry.GetValue(key, "Zahl", null));
            }
            finally
            {
                Registry.LocalMachine.DeleteSubKeyTree(@"Software\Quanedex\Tests", false);
            }
        }

        [Fact]
        public void The_database_schema_is_created_then_complete_and_the_id_table_is_lifted()
        {
            File.Delete(DatabaseHelper.DatabaseName);
            Assert.Contains("Verarbeite Update 1: Erfolgreich", Settings(null, "-f").Output);
            Assert.DoesNotContain("Verarbeite", Settings(null, "--update-db").Output);

            using (var session = DatabaseHelper.SessionFactory.OpenStatelessSession())
            {
                Assert.True(Convert.ToInt32(session.CreateSQLQuery("SELECT COUNT(*) FROM RDB$RELATIONS WHERE RDB$SYSTEM_FLAG = 0").UniqueResult()) > 40);
                session.CreateSQLQuery("INSERT INTO \"Mandant\" (\"Id\", \"Name\") VALUES (5000000, 'Import')").ExecuteUpdate();
            }

            using (var updater = DatabaseHelper.CreateIdUpdater())
            {
                Assert.True(updater.IsUpdateRequired);
            }

            Assert.Equal(0, Settings(null, "--init-id-table").ExitCode);
            using (var updater = DatabaseHelper.CreateIdUpdater())
            {
                Assert.False(updater.IsUpdateRequired);
            }
        }

        [Fact]
        public void Stored_licences_are_shown_an_unsigned_one_is_not_activated_and_the_licence_server_refuses()
        {
            const string unsigned =
                "<License><Id>6f1c1b3e-59a4-4b7e-9a55-2d1a0c9f4e11</Id><Type>Standard</Type><Quantity>5</Quantity>" +
                "<ProductFeatures><Feature name=\"nw\">5</Feature><Feature name=\"variante\">Professional</Feature></ProductFeatures>" +
                "<Signature>MEUCIQDx</Signature></License>";
            var file = Path.Combine(Folder(), "fremd.lic");
            File.WriteAllText(file, unsigned);
            Settings(null, "--remove-licenses");
            Assert.Equal(0, Settings(null, $"--activate-license={file}").ExitCode);
            Assert.Empty(LicenseStore.Load());

            LicenseStore.Save(new[] { License.Load(unsigned) });
            var shown = Lines(Settings(null, "--show-stored-licenses", "--show-effective-license").Output);
            Assert.Contains("Lizenz-Schlüssel: 6f1c1b3e-59a4-4b7e-9a55-2d1a0c9f4e11", shown);
            Assert.Contains("\tProdukt       : QUANEDEX Lohnabzug Professional", shown);
            Assert.Contains("\t- Netzwerk (5)", shown);
            Assert.Contains("Aktiv  : False", shown);

            var server = Installation.StartStandInServer(out var port);
            try
            {
                var refused = Settings(null, $"-x:{InstallKey}\\LicenseServerUrl=http://127.0.0.1:{port}/license/",
                    "-s:SysCustomerLogin=kunde", "-s:SysCustomerPassword=geheim", "--validate-licenses", "--update-licenses");
                Assert.Equal(1, refused.ExitCode);
                Assert.Contains("InvalidCredentialException", refused.Output);
            }
            finally
            {
                server.Kill();
            }

            Settings(null, "--remove-licenses");
            Assert.Empty(LicenseStore.Load());
        }

        [Fact]
        public void Passwords_are_encrypted_a_key_file_opens_with_the_right_password_and_a_backup_is_decrypted()
        {
            var encrypted = Settings(null, "--pw-encrypt=geheim").Output.Trim().Split(new[] { " => " }, StringSplitOptions.None);
            Assert.Equal("geheim", CertStoreDatabase.ToString(CertStoreDatabase.DecryptPassword(encrypted[1].Substring("Olümp: ".Length))));
            Assert.Equal("Lohnabzug: " + DEncryption.Encrypt("geheim"), encrypted[2]);

            var dir = Folder();
            OpenSsl(dir, "genrsa -aes256 -passout pass:richtig -traditional -out antrag.key 1024");
            var keyFile = Lines(Settings(null, $"--key-file={Path.Combine(dir, "antrag.key")}", "--pw=falsch", "--pw=richtig").Output);
            Assert.StartsWith("Test mit passwort falsch: Fehlgeschlagen mit Fehler", keyFile[1]);
            Assert.Equal("Test mit passwort richtig: 1 RSA-Parameter gefunden", keyFile[2]);

            // A backup as the backup tool writes it: the data key encrypted for the password in the header, then the data.
            var data = Encoding.ASCII.GetBytes("office.fbk als tar.bz");
            var dataKey = Guid.NewGuid().ToByteArray();
            var backup = Path.Combine(dir, "Sicherung.tar.bze");
            var header = new EncryptionInfo();
            header.Keys["Datenbankpasswort"] = Transform(CryptoFactory.CreateCryptoAlgorithm("geheim").CreateEncryptor(), dataKey);
            using (var output = File.Create(backup))
            {
                header.Save(output);
                var cipher = Transform(CryptoFactory.CreateCryptoAlgorithm(dataKey).CreateEncryptor(), data);
                output.Write(cipher, 0, cipher.Length);
            }

            Settings(null, $"--decrypt-db={backup}", "--pw=falsch", "--pw=geheim");
            Assert.Equal(data, File.ReadAllBytes(Path.Combine(dir, "Sicherung.tar.bz")));
        }

        [Fact]
        public void An_itsg_answer_completes_the_stored_request_and_a_recovered_backup()
        {
            var dir = Folder();
            var root = TrustCentre(dir);
            File.WriteAllText(Path.Combine(dir, "98765432.key"), RequestKey);
            OpenSsl(dir, "req -new -key 98765432.key -passin pass:antrag -out 98765432.csr -subj /OU=BN98765432/CN=Lohnbuero");
            OpenSsl(dir, "x509 -req -in 98765432.csr -CA root.pem -CAkey root.key -CAcreateserial -days 2 -out user.pem");
            OpenSsl(dir, "crl2pkcs7 -nocrl -certfile user.pem -certfile root.pem -outform DER -out antwort.p7c");
            var request = CertStoreDatabase.CreateCert(Absender(), CertStoreEntryType.P12, EveCertStoreStatus.Requested);
            request.CertStoreKey = File.ReadAllBytes(Path.Combine(dir, "98765432.key"));
            request.CertStorePwd = CertStoreDatabase.EncryptPassword(CertStoreDatabase.FromString("antrag"));
            Save(request);
            try
            {
                Assert.Equal(0, Settings(null, $"--install-certs-file={Path.Combine(dir, "root.pem")}").ExitCode);
                Assert.Equal(0, Settings(null, $"--apply-itsg-p7c={Path.Combine(dir, "antwort.p7c")}").ExitCode);
                Assert.Equal(0, Settings(null, $"--itsg-csr-folder={dir}", "--pw=falsch", "--pw=antrag",
                    $"--apply-itsg-p7c={Path.Combine(dir, "antwort.p7c")}").ExitCode);

                using (var session = DatabaseHelper.SessionFactory.OpenSession())
                {
                    // the request and the entry recovered from its backup files
                    var entries = session.Query<EveCertStore>().Where(x => x.Absender == request.Absender).OrderBy(x => x.Id).ToList();
                    Assert.Equal(2, entries.Count);
                    Assert.All(entries, x => Assert.Equal(EveCertStoreStatus.Valid, x.Status));
                    Assert.All(entries, x => Assert.True(CertStoreDatabase.GetCertificate(x).HasPrivateKey));
                    Assert.All(entries, x => Assert.Contains("BN98765432", CertStoreDatabase.GetCertificate(x).Subject));
                }
            }
            finally
            {
                Untrust(root);
            }
        }

        [Fact]
        public void Certificates_are_installed_from_a_file_and_from_the_database()
        {
            var dir = Folder();
            var root = TrustCentre(dir);
            OpenSsl(dir, "req -newkey rsa:2048 -nodes -keyout user.key -out user.csr -subj /OU=BN98765432/CN=Lohnbuero");
            OpenSsl(dir, "x509 -req -in user.csr -CA root.pem -CAkey root.key -CAcreateserial -days 2 -out user.pem");
            OpenSsl(dir, "pkcs12 -export -in user.pem -inkey user.key -out user.p12 -passout pass:geheim -certpbe PBE-SHA1-3DES -keypbe PBE-SHA1-3DES -macalg sha1");
            var entry = CertStoreDatabase.CreateCert(Absender(), CertStoreEntryType.P12, EveCertStoreStatus.Valid);
            _ = EveMain.Instance;
            CertStoreDatabase.SaveP12(entry, File.ReadAllBytes(Path.Combine(dir, "user.p12")), null, CertStoreDatabase.FromString("geheim"));
            try
            {
                Assert.Equal(0, Settings(null, $"--install-certs-file={Path.Combine(dir, "root.pem")}").ExitCode);
                Assert.True(IsInstalled(root, StoreName.Root, StoreLocation.LocalMachine));

                var install = Settings(null, "--install-certs:0=");
                Assert.Contains($"Install certificate with ID {entry.CertStoreId}", install.Output);
                var userStore = Path.Combine(_installation.Root, "home", ".mono", "certs", "My");
                Assert.Single(Directory.GetFiles(userStore));
            }
            finally
            {
                Untrust(root);
            }
        }

        [Fact]
        public void Usage_information_is_sent_under_the_installation_id_and_resetting_the_id_forgets_it()
        {
            FbUtil.CreateDatabase();
            using (var session = DatabaseHelper.SessionFactory.OpenStatelessSession())
            {
                new StatisticsClient(session).AddModuleUsages("Olümp", "Send", null);
            }

            var server = Installation.StartStandInServer(out var port);
            try
            {
                var sent = Settings(null, $"-x:{InstallKey}\\InformationServiceUrl=http://127.0.0.1:{port}/information/", "--send-info");
                Assert.Equal(0, sent.ExitCode);
                var url = $"http://127.0.0.1:{port}/information/{Settings(null, "-g:SysInformationId").Output.Trim()}";
                Assert.Contains("\"Module\":\"Olümp\",\"Action\":\"Send\"", Http.GetStringAsync(url).Result);
                using (var session = DatabaseHelper.SessionFactory.OpenStatelessSession())
                {
                    Assert.Empty(new StatisticsClient(session).GetModuleUsages());
                }

                Assert.Equal(0, Settings(null, "--reset-info-id").ExitCode);
                Assert.Equal(HttpStatusCode.NotFound, Http.GetAsync(url).Result.StatusCode);
                Assert.Equal(string.Empty, Settings(null, "-g:SysInformationId").Output.Trim());
            }
            finally
            {
                server.Kill();
            }
        }

        [Fact]
        public void The_interactive_console_runs_a_piped_script_with_the_Eve_library()
        {
            var console = Settings("import Eve\nname = Eve.MeldeDaten.MessageFileName.Parse('EDUA0000042')\nprint(name.Method, name.IntNumber)\n", "--interactive");
            Assert.Equal(0, console.ExitCode);
            Assert.Contains("DUA 42", console.Output);
        }

        /// <summary>
        /// Runs Settings.exe with the user's own folders inside the installation, <paramref name="input"/> as its standard input;
        /// returns its exit code and what it wrote (standard output, then standard error).
        /// </summary>
        private (int ExitCode, string Output) Settings(string input, params string[] args) => SettingsConsole(_installation, input, args);

        internal static (int ExitCode, string Output) SettingsConsole(Installation installation, string input, params string[] args)
        {
            var start = new ProcessStartInfo("mono", $"\"{Path.Combine(Installation.BinDir, "Settings.exe")}\" " + string.Join(" ", args.Select(x => $"\"{x}\"")))
            {
                UseShellExecute = false,
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
            };
            start.EnvironmentVariables["XDG_CONFIG_HOME"] = Path.Combine(installation.Root, "home");
            using (var process = Process.Start(start))
            {
                process.StandardInput.Write(input ?? string.Empty);
                process.StandardInput.Close();
                var error = process.StandardError.ReadToEndAsync();
                var output = process.StandardOutput.ReadToEnd();
                Assert.True(process.WaitForExit(120000), "Settings.exe did not end");
                return (process.ExitCode, output + error.Result);
            }
        }

        private static string[] Lines(string text)
        {
            return (text.EndsWith("\n") ? text.Remove(text.Length - 1) : text).Split('\n');
        }

        private string Folder()
        {
            return Directory.CreateDirectory(Path.Combine(_installation.Root, Guid.NewGuid().ToString("N"))).FullName;
        }

        private static byte[] Transform(ICryptoTransform transform, byte[] data)
        {
            using (transform)
            {
                return transform.TransformFinalBlock(data, 0, data.Length);
            }
        }

        /// <summary>
        /// A root certificate standing in for the ITSG trust centre: root.pem with its key root.key in the folder.
        /// </summary>
        private static X509Certificate2 TrustCentre(string dir)
        {
            OpenSsl(dir, "req -x509 -newkey rsa:2048 -nodes -keyout root.key -out root.pem -days 2 -subj /O=ITSG-Test/CN=Wurzel-" + Guid.NewGuid().ToString("N"));
            return new X509Certificate2(Path.Combine(dir, "root.pem"));
        }

        private static void Untrust(X509Certificate2 root)
        {
            var store = new X509Store(StoreName.Root, StoreLocation.LocalMachine);
            store.Open(OpenFlags.ReadWrite);
            store.Remove(root);
            store.Close();
        }

        private static bool IsInstalled(X509Certificate2 certificate, StoreName name, StoreLocation location)
        {
            var store = new X509Store(name, location);
            store.Open(OpenFlags.ReadOnly);
            var found = store.Certificates.Find(X509FindType.FindByThumbprint, certificate.Thumbprint, false).Count != 0;
            store.Close();
            return found;
        }

        /// <summary>
        /// A sender with its client in a new database with the whole schema.
        /// </summary>
        private static AbsenderOnlineversand Absender()
        {
            FbUtil.CreateDatabase();
            using (var updater = DatabaseHelper.CreateUpdater())
            {
                updater.Execute();
            }

            var absender = new AbsenderOnlineversand { Betriebsnummer = "98765432", Name1 = "Lohnbüro" };
            using (var session = DatabaseHelper.SessionFactory.OpenSession())
            {
                session.Save(absender);
                session.Save(new Mandant { Name = "Lohnbüro", Absender = absender });
                session.Flush();
            }

            return absender;
        }

        private static void Save(EveCertStore entry)
        {
            using (var session = DatabaseHelper.SessionFactory.OpenSession())
            {
                session.Save(entry);
                session.Flush();
            }
        }
    }
}
