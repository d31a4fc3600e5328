using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Security.Authentication;
using System.Threading;
using System.Threading.Tasks;
using Portable.Licensing;
using Quanedex.Common;
using Quanedex.LicenseManager.Models;
using Quanedex.Start.Utilities.Licenses;

namespace Quanedex.LicenseInformation
{
    /// <summary>
    /// Prüft, aktiviert und aktualisiert die Lizenzen dieses Rechners, online über den Lizenzserver oder offline aus Lizenzdateien.
    /// </summary>
    public sealed class LicenseManagement : IDisposable
    {
        /// <summary>
        /// Der öffentliche Schlüssel, mit dem der Hersteller seine Lizenzen signiert. Er liegt diesem Quelltext nicht bei;
        /// ohne ihn besteht keine Lizenz die Prüfung.
        /// </summary>
        private const string PublicKey = "";

        private readonly MachineInformation _machineInfo;
        private readonly LicenseClient _client = new LicenseClient();

        public LicenseManagement(MachineInformation machineInfo)
        {
            _machineInfo = machineInfo;
        }

        /// <summary>
        /// Der Zustand einer Lizenz ohne Rückfrage beim Lizenzserver: Signatur und Ablaufdatum.
        /// </summary>
        public static ActivationStatus GetStatus(License license, DateTime now)
        {
            if (!license.VerifySignature(PublicKey))
            {
                return ActivationStatus.Invalid;
            }

            return license.Expiration < now ? ActivationStatus.Expired : ActivationStatus.Active;
        }

        /// <summary>
        /// Meldet sich mit den hinterlegten Anmeldedaten an.
        /// </summary>
        public Task LoginAsync(CancellationToken ct)
        {
            var credential = DConfiguration.SysCustomerCredentials;
            if (credential == null)
            {
                throw new InvalidCredentialException("Es sind keine Anmeldedaten hinterlegt.");
            }

            return LoginAsync(credential, ct);
        }

        public Task LoginAsync(NetworkCredential credential, CancellationToken ct)
        {
            return _client.LoginAsync(credential, ct);
        }

        /// <summary>
        /// Entfernt die nicht mehr verwendbaren Lizenzen aus <paramref name="licenses"/> und liefert ihre Zustände.
        /// Nach einer Anmeldung fragt es dazu auch den Lizenzserver.
        /// </summary>
        public async Task<IReadOnlyCollection<ActivationStatus>> ValidateActivationsAsync(List<License> licenses, CancellationToken ct)
        {
            var now = DateTime.Now;
            var statuses = licenses.ToDictionary(x => x.Id, x => GetStatus(x, now));
            if (_client.IsLoggedIn && statuses.Values.Any(x => x == ActivationStatus.Active))
            {
                var answer = await _client.PostAsync<Dictionary<Guid, ActivationStatus>>(
                    "activations/validate", new { hardwareId = _machineInfo.HardwareId, licenses = ActiveIds(statuses) }, ct);
                foreach (var status in answer.Where(x => statuses.ContainsKey(x.Key)))
                {
                    statuses[status.Key] = status.Value;
                }
            }

            licenses.RemoveAll(x => statuses[x.Id] != ActivationStatus.Active);
            return statuses.Values.Where(x => x != ActivationStatus.Active).ToList();
        }

        /// <summary>
        /// Holt beim Lizenzserver die für diesen Rechner aktiven Lizenzen (nach einer Anmeldung).
        /// </summary>
        public async Task<LicenseActivationResult> UpdateActivationsAsync(List<License> licenses, CancellationToken ct)
        {
            var answer = await _client.PostAsync<List<string>>(
                "activations/update", new { hardwareId = _machineInfo.HardwareId, licenses = licenses.Select(x => x.Id) }, ct);
            var now = DateTime.Now;
            var active = answer.Select(License.Load).Where(x => GetStatus(x, now) == ActivationStatus.Active).ToList();
            return new LicenseActivationResult(licenses, active);
        }

        /// <summary>
        /// Offline-Aktivierung: übernimmt die gültigen Lizenzen aus <paramref name="newLicenses"/> (eine Lizenz mit gleicher
        /// Kennung wird ersetzt); ungültige werden nicht übernommen.
        /// </summary>
        public Task<LicenseActivationResult> UpdateActivationsAsync(List<License> licenses, IEnumerable<License> newLicenses)
        {
            var now = DateTime.Now;
            var active = licenses.ToList();
            foreach (var license in newLicenses.Where(x => GetStatus(x, now) == ActivationStatus.Active))
            {
                active.RemoveAll(x => x.Id == license.Id);
                active.Add(license);
            }

            return Task.FromResult(new LicenseActivationResult(licenses, active));
        }

        public void Dispose()
        {
            _client.Dispose();
        }

        private static IEnumerable<Guid> ActiveIds(Dictionary<Guid, ActivationStatus> statuses)
        {
            return statuses.Where(x => x.Value == ActivationStatus.Active).Select(x => x.Key).ToList();
        }
    }
}
