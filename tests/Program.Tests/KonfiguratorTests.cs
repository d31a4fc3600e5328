using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Forms;
using Fusionbird.FusionToolkit.FusionTrackBar;
using Microsoft.Win32;
using Quanedex;
using Quanedex.Common;
using Quanedex.Common.FbUtils;
using Quanedex.Start.Utilities;
using Xunit;

namespace Program.Tests
{
    [Collection(nameof(Installation))]
    public class KonfiguratorTests
    {
        private static T Field<T>(Config config, string name)
        {
            return (T)typeof(Config).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(config);
        }

        private static void Click(Config config, string handler)
        {
            typeof(Config).GetMethod(handler, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(config, new object[] { null, EventArgs.Empty });
        }

        private static string[] TabNames(string[] args)
        {
            using (var config = new Config(args))
            {
                return Field<TabControl>(config, "tabcontrol").TabPages.Cast<TabPage>().Select(x => x.Name).ToArray();
            }
        }

        [Fact]
        public void Start_shows_all_tabs_or_only_the_licence_or_the_system_information()
        {
            Installation.Isolated(() => Assert.Equal(new[] { "tabMain", "tabDb", "tabNetwork", "tabSys", "tabKey" }, TabNames(new string[0])));
            Installation.Isolated(() => Assert.Equal(new[] { "tabKey" }, TabNames(new[] { "-k" })));
            Installation.Isolated(() => Assert.Equal(new[] { "tabSys" }, TabNames(new[] { "-s" })));
        }

        [Fact]
        public void Settings_applied_on_the_main_and_network_tabs_are_there_on_the_next_start()
        {
            Installation.Isolated(() =>
            {
                using (var config = new Config(new string[0]))
                {
                    Field<CheckBox>(config, "tooltips").Checked = false;
                    Field<FusionTrackBar>(config, "track_uiScaleX").Value = 15;
                    Field<ComboBox>(config, "proxytype").SelectedIndex = 1;
                    Field<TextBox>(config, "proxyserver").Text = "proxy.local";
                    Field<TextBox>(config, "proxyport").Text = "3128";
                    Field<ComboBox>(config, "cmbUpdateCheckInterval").SelectedIndex = 2;
                    Click(config, "btnApply_Click");
                }
            });
            Installation.Isolated(() =>
            {
                using (var config = new Config(new string[0]))
                {
                    Assert.False(Field<CheckBox>(config, "tooltips").Checked);
                    Assert.Equal(15, Field<FusionTrackBar>(config, "track_uiScaleX").Value);
                    Assert.Equal("proxy.local", Field<TextBox>(config, "proxyserver").Text);
                    Assert.Equal("3128", Field<TextBox>(config, "proxyport").Text);
                    Assert.Equal(2, Field<ComboBox>(config, "cmbUpdateCheckInterval").SelectedIndex);
                }
            });
            Installation.Isolated(() =>
            {
                Assert.Equal(1350, DConfiguration.SysWorkspaceWidth);
                Assert.Equal("proxy.local:3128", Registry.GetValue(DConfiguration.InstallKey + @"\Proxy", "Server", null));
            });
        }

        [Fact]
        public void Database_reset_creates_an_empty_database_and_reconnect_links_it()
        {
            Installation.Isolated(() =>
            {
                var dbDir = DConfiguration.SysDbDir;
                File.WriteAllText(Path.Combine(dbDir, "lohn123456.mdb"), "Kasten");
                Directory.CreateDirectory(Path.Combine(dbDir, "Elster", "psa"));
                File.WriteAllBytes(Path.Combine(dbDir, "Elster", "psa", "psa.dat"), new byte[100]);
                using (var config = new Config(new string[0]))
                using (var dialogs = new Dialogs(DialogResult.Yes))
                {
                    Click(config, "btnResetDb_Click");
                    var database = FbUtil.GetFbDbFileName(dbDir);
                    Assert.True(File.Exists(database));
                    Assert.False(File.Exists(Path.Combine(dbDir, "lohn123456.mdb")));
                    Assert.Equal("Datenbankgröße: " + DFormat.ToFileSize(new FileInfo(database).Length + 100), Field<Label>(config, "label02").Text);

                    Assert.True(DConfiguration.IsClientMdbUpdateRequired(DConfiguration.SysConfigDir, dbDir));
                    Click(config, "btnCompressDb_Click");
                    Assert.False(DConfiguration.IsClientMdbUpdateRequired(DConfiguration.SysConfigDir, dbDir));
                    Assert.Single(dialogs.Messages);
                }
            });
        }

        [Fact]
        public void Moving_the_databases_waits_for_the_network_licence()
        {
            Installation.Isolated(() =>
            {
                using (var config = new Config(new string[0]))
                {
                    Assert.True(Field<TextBox>(config, "dbdir").ReadOnly);
                }
            });
        }

        [Fact]
        public void A_server_name_asks_that_server_for_its_aliases_and_no_server_is_harmless()
        {
            Installation.Isolated(() =>
            {
                var server = new TcpListener(IPAddress.Loopback, 7253);
                server.Server.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
                server.Start();
                Task.Run(() =>
                {
                    var answer = Encoding.ASCII.GetBytes("office\r\nemployees\n");
                    while (true)
                    {
                        using (var client = server.AcceptTcpClient())
                        {
                            client.GetStream().Write(answer, 0, answer.Length);
                        }
                    }
                });
                // A server name without a colon, as the SQL Server option stores it.
                DConfiguration.SysDbNameForServerUnexpanded = "office";
                using (new Dialogs(DialogResult.OK))
                using (var config = new Config(new string[0]))
                {
                    var aliases = Field<ComboBox>(config, "DbAliases");
                    Field<TextBox>(config, "DbServerName").Text = "127.0.0.1";
                    var watch = Stopwatch.StartNew();
                    while (aliases.Items.Count < 3 && watch.ElapsedMilliseconds < 10000)
                    {
                        Application.DoEvents();
                    }

                    Assert.Equal(new[] { "office", "employees", "office" }, aliases.Items.Cast<string>());
                    server.Stop();

                    aliases.Text = "kept";
                    Field<TextBox>(config, "DbServerName").Text = "127.0.0.1 ";
                    watch.Restart();
                    while (aliases.DataSource != null && watch.ElapsedMilliseconds < 10000)
                    {
                        Application.DoEvents();
                    }

                    Assert.Null(aliases.DataSource);
                    Assert.Equal("kept", aliases.Text);
                }
            });
        }

        [Fact]
        public void Connection_test_reports_a_failure_and_certificate_exceptions_are_cleared()
        {
            DConfiguration.SysCertExceptionFingerprints = "AB12";
            Installation.Isolated(() =>
            {
                var closed = new TcpListener(IPAddress.Loopback, 0);
                closed.Start();
                var port = ((IPEndPoint)closed.LocalEndpoint).Port;
                closed.Stop();
                using (var config = new Config(new string[0]))
                using (var dialogs = new Dialogs(DialogResult.OK))
                {
                    Field<ComboBox>(config, "proxytype").SelectedIndex = 1;
                    Field<TextBox>(config, "proxyserver").Text = "127.0.0.1";
                    Field<TextBox>(config, "proxyport").Text = port.ToString();
                    Click(config, "btnTestCon_Click");
                    Assert.Equal(new[] { "Es konnte keine Verbindung zum Internet aufgebaut werden. Bitte korrigieren Sie ggf. Ihre Proxy-Server-Einstellungen." }, dialogs.Messages);
                    Assert.True(Field<Button>(config, "btnTestCon").Enabled);

                    Click(config, "btnDeleteCertExceptions_Click");
                }
            });
            Assert.Null(DConfiguration.SysCertExceptionFingerprints);
        }

        [Fact]
        public void Login_is_refused_by_the_licence_server_with_the_programs_message()
        {
            using (var server = Installation.StartStandInServer(out var port))
            {
                try
                {
                    using (var key = Registry.LocalMachine.CreateSubKey(@"Software\Quanedex\Install"))
                    {
                        key.SetValue("LicenseServerUrl", $"http://127.0.0.1:{port}/license/");
                        key.Flush();
                    }

                    Installation.Isolated(() =>
                    {
                        using (var config = new Config(new string[0]))
                        using (var dialogs = new Dialogs(DialogResult.OK))
                        {
                            Click(config, "btnLogin_Click");
                            var watch = Stopwatch.StartNew();
                            while (dialogs.Messages.Count < 2 && watch.ElapsedMilliseconds < 20000)
                            {
                                Application.DoEvents();
                            }

                            Assert.Equal("Ungültige Anmeldedaten\r\nDer Benutzername und/oder das Kennwort sind fehlerhaft.", dialogs.Messages.Last());
                        }
                    });
                }
                finally
                {
                    server.Kill();
                }
            }
        }

        [Fact]
        public void Diagnostics_are_collected_into_a_file_without_passwords()
        {
            DConfiguration.SysDbUserPassword = "geheim123";
            var file = Path.GetTempFileName();
            using (var collector = new DiagnosticsCollector())
            {
                collector.SaveTo(file);
            }

            var text = File.ReadAllText(file);
            File.Delete(file);
            Assert.Contains("Installationsverzeichnis: " + DConfiguration.SysInstallDir, text);
            Assert.Contains("SysDbUserPassword = ***", text);
            Assert.DoesNotContain("geheim123", text);
        }

        [Fact]
        public void Command_line_sets_registry_values_registers_ocx_controls_and_ends_on_unknown_arguments()
        {
            var ocx = Path.Combine(DConfiguration.SysInstallDir, "Lohn.ocx");
            File.WriteAllText(ocx, "ocx");
            Assert.False(OcxControlRegistration.ValidateRegistration());

            Assert.Equal(0, Installation.Run("Config.exe", $"\"-x:{DConfiguration.InstallKey}\\Proxy\\Server=proxy:8080\" -r"));
            Installation.Isolated(() =>
            {
                Assert.Equal("proxy:8080", Registry.GetValue(DConfiguration.InstallKey + @"\Proxy", "Server", null));
                Assert.True(OcxControlRegistration.ValidateRegistration());
            });

            Assert.Equal(0, Installation.Run("Config.exe", "--unknown"));
        }
    }
}
