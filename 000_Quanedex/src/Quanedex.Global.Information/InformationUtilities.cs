using System;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Quanedex.Common;
using Quanedex.Common.DbUtil;
using Quanedex.Common.Storage.Statistics;

namespace Quanedex.Global.Information
{
    /// <summary>
    /// Berichtet dem Informationsdienst (<see cref="DConfiguration.SysInformationServiceUrl"/>) unter der Kennung dieser
    /// Installation (<see cref="DConfiguration.SysInformationId"/>), welche Funktionen genutzt wurden
    /// (die Nutzungsstatistik der Programmdatenbank, <see cref="StatisticsClient"/>).
    /// </summary>
    public static class InformationUtilities
    {
        /// <summary>
        /// Sendet die seit dem letzten Bericht aufgenommenen Nutzungen und entfernt sie danach aus der Datenbank;
        /// beim ersten Bericht erhält die Installation ihre Kennung.
        /// </summary>
        public static async Task SendInformation()
        {
            var id = DConfiguration.SysInformationId;
            if (string.IsNullOrEmpty(id))
            {
                id = Guid.NewGuid().ToString("N");
                DConfiguration.SysInformationId = id;
            }

            using (var session = DatabaseHelper.SessionFactory.OpenStatelessSession())
            {
                var statistics = new StatisticsClient(session);
                var usages = statistics.GetModuleUsages();
                var report = new { product = DOffice.Product, version = DSystem.Fileversion, usages };
                await SendAsync(HttpMethod.Post, id, JsonConvert.SerializeObject(report));
                if (usages.Count != 0)
                {
                    statistics.RemoveModuleUsages(usages.Max(x => x.UsedAt));
                }
            }
        }

        /// <summary>
        /// Gibt die Kennung der Installation auf; der Informationsdienst vergisst, was unter ihr berichtet wurde.
        /// Der nächste Bericht erhält eine neue Kennung.
        /// </summary>
        public static async Task Reset()
        {
            var id = DConfiguration.SysInformationId;
            DConfiguration.SysInformationId = string.Empty;
            if (!string.IsNullOrEmpty(id))
            {
                await SendAsync(HttpMethod.Delete, id, null);
            }
        }

        private static async Task SendAsync(HttpMethod method, string id, string json)
        {
            using (var http = new HttpClient { Timeout = TimeSpan.FromSeconds(DConfiguration.SysConnectionTimeout) })
            using (var request = new HttpRequestMessage(method, new Uri(new Uri(DConfiguration.SysInformationServiceUrl), id)))
            {
                if (json != null)
                {
                    request.Content = new StringContent(json, Encoding.UTF8, "application/json");
                }

                using (var response = await http.SendAsync(request))
                {
                    if (!response.IsSuccessStatusCode)
                    {
                        throw new HttpRequestException($"Der Informationsdienst antwortete mit {(int)response.StatusCode} {response.ReasonPhrase}.");
                    }
                }
            }
        }
    }
}
