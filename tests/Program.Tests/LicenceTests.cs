using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Security.Authentication;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Win32;
using Portable.Licensing;
using Quanedex.Common;
using Quanedex.LicenseInformation;
using Quanedex.LicenseManager.Models;
using Xunit;

namespace Program.Tests
{
    [Collection(nameof(Installation))]
    public class LicenceTests
    {
        private const string Unsigned =
            "<License><Id>6f1c1b3e-59a4-4b7e-9a55-2d1a0c9f4e11</Id><Type>Standard</Type><Quantity>5</Quantity>" +
            "<ProductFeatures><Feature name=\"nw\">1</Feature></ProductFeatures><Signature>MEUCIQDx</Signature></License>";

        [Fact]
        public async Task Login_and_online_activation_are_refused_by_the_licence_server()
        {
            var free = new TcpListener(IPAddress.Loopback, 0);
            free.Start();
            var port = ((IPEndPoint)free.LocalEndpoint).Port;
            free.Stop();
            var start = new ProcessStartInfo("mono", $"\"{Path.Combine(Installation.BinDir, "StandInServer.exe")}\" --port {port}")
            {
                UseShellExecute = false,
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
            };
            using (var server = Process.Start(start))
            using (var manager = new LicenseManagement(new MachineInformation(true)))
            {
                try
                {
                    Assert.StartsWith("listening", server.StandardOutput.ReadLine());
                    Registry.SetValue(DConfiguration.InstallKey, "LicenseServerUrl", $"http://127.0.0.1:{port}/license/");

                    var login = await Assert.ThrowsAsync<InvalidCredentialException>(
                        () => manager.LoginAsync(new NetworkCredential("kunde", "geheim"), CancellationToken.None));
                    Assert.Equal("Die Anmeldedaten wurden vom Lizenzserver abgelehnt.", login.Message);
                    var update = await Assert.ThrowsAsync<HttpRequestException>(
                        () => manager.UpdateActivationsAsync(new List<License>(), CancellationToken.None));
                    Assert.Equal("Der Lizenzserver hat die Anfrage abgelehnt.", update.Message);
                }
                finally
                {
                    server.Kill();
                }
            }
        }

        [Fact]
        public async Task Offline_activation_refuses_a_licence_that_is_not_validly_signed_and_a_stored_one_is_not_used()
        {
            var license = License.Load(Unsigned);
            using (var manager = new LicenseManagement(new MachineInformation(true)))
            {
                var result = await manager.UpdateActivationsAsync(new List<License>(), new[] { license });
                Assert.False(result.IsChanged);
                Assert.Empty(result.ActiveLicenses);

                LicenseStore.Save(new[] { license });
                var stored = LicenseStore.Load().ToList();
                Assert.Equal(license.Id, Assert.Single(stored).Id);
                var query = new LicenseQuery();
                Assert.False(query.IsActive);
                Assert.False(query.HasModule("nw"));

                var removed = await manager.ValidateActivationsAsync(stored, CancellationToken.None);
                Assert.Equal(new[] { ActivationStatus.Invalid }, removed);
                Assert.Empty(stored);
            }

            LicenseStore.Save(new License[0]);
        }
    }
}
