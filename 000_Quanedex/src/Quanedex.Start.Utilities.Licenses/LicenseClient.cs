using System;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Security.Authentication;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Quanedex.Common;

namespace Quanedex.Start.Utilities.Licenses
{
    /// <summary>
    /// Der Zugang zum Lizenzserver (<see cref="DConfiguration.SysLicenseServerUrl"/>): JSON über HTTP POST.
    /// </summary>
    public sealed class LicenseClient : IDisposable
    {
        private readonly HttpClient _http = new HttpClient { Timeout = TimeSpan.FromSeconds(DConfiguration.SysConnectionTimeout) };

        public bool IsLoggedIn => _http.DefaultRequestHeaders.Authorization != null;

        /// <summary>
        /// Meldet sich am Lizenzserver an; abgelehnte Anmeldedaten ergeben eine <see cref="InvalidCredentialException"/>.
        /// </summary>
        public async Task LoginAsync(NetworkCredential credential, CancellationToken ct)
        {
            var answer = await PostAsync<JObject>("login", new { user = credential.UserName, password = credential.Password }, ct);
            _http.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", (string)answer["token"]);
        }

        internal async Task<T> PostAsync<T>(string path, object content, CancellationToken ct)
        {
            var uri = new Uri(new Uri(DConfiguration.SysLicenseServerUrl), path);
            var body = new StringContent(JsonConvert.SerializeObject(content), Encoding.UTF8, "application/json");
            using (var response = await _http.PostAsync(uri, body, ct))
            {
                var text = await response.Content.ReadAsStringAsync();
                if (response.IsSuccessStatusCode)
                {
                    return JsonConvert.DeserializeObject<T>(text);
                }

                var error = GetError(text) ?? $"Der Lizenzserver antwortete mit {(int)response.StatusCode} {response.ReasonPhrase}.";
                if (response.StatusCode == HttpStatusCode.Unauthorized)
                {
                    throw new InvalidCredentialException(error);
                }

                throw new HttpRequestException(error);
            }
        }

        public void Dispose()
        {
            _http.Dispose();
        }

        private static string GetError(string text)
        {
            try
            {
                return (string)JObject.Parse(text)["error"];
            }
            catch (JsonException)
            {
                return null;
            }
        }
    }
}
