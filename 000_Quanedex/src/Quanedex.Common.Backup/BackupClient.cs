using System;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Security.Authentication;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace Quanedex.Common.Backup
{
    /// <summary>
    /// Die Anmeldung des Kunden am Online-Datensicherungsdienst (<see cref="DConfiguration.SysBackupServerUrl"/>) mit den
    /// hinterlegten Anmeldedaten.
    /// </summary>
    public sealed class BackupClient : IDisposable
    {
        private readonly HttpClient _http = new HttpClient(new HttpClientHandler { Proxy = DInetConnection.CreateProxy() })
        {
            BaseAddress = new Uri(new Uri(DConfiguration.SysBackupServerUrl), "backup/"),
        };

        /// <summary>
        /// Meldet sich an; fehlende oder abgelehnte Anmeldedaten ergeben eine <see cref="InvalidCredentialException"/>.
        /// </summary>
        public async Task LoginAsync(CancellationToken ct)
        {
            var credentials = DConfiguration.SysCustomerCredentials ?? throw new InvalidCredentialException("Es sind keine Anmeldedaten hinterlegt.");
            _http.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Basic",
                Convert.ToBase64String(Encoding.UTF8.GetBytes(credentials.UserName + ":" + credentials.Password)));
            using (var response = await _http.GetAsync(string.Empty, ct))
            {
                if (response.StatusCode == HttpStatusCode.Unauthorized)
                {
                    throw new InvalidCredentialException("Der Datensicherungsdienst hat die Anmeldedaten abgelehnt.");
                }

                response.EnsureSuccessStatusCode();
            }
        }

        /// <summary>
        /// Wohin der angemeldete Kunde Sicherungen hochlädt.
        /// </summary>
        public Task<UploadInfo> GetUploadInfoAsync(CancellationToken ct)
        {
            if (_http.DefaultRequestHeaders.Authorization == null)
            {
                throw new InvalidOperationException("Nicht am Datensicherungsdienst angemeldet.");
            }

            return Task.FromResult(new UploadInfo(new Uri(_http.BaseAddress, "upload/")));
        }

        public void Dispose()
        {
            _http.Dispose();
        }
    }
}
