using System;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Org.BouncyCastle.X509;

namespace Quanedex.Common.OSTC.V1
{
    /// <summary>
    /// Der Zertifizierungsdienst des Trustcenters (JSON über HTTP): Anträge stellen, ihren Stand abfragen und
    /// ausgestellte Zertifikate abholen. Ein Folgeantrag wird mit dem bisherigen Zertifikat des Absenders signiert.
    /// </summary>
    public class OSTCClient
    {
        private readonly IOSTCCertificateStore _certStore;
        private readonly Uri _baseUri;
        private readonly ICredentials _credentials;

        public OSTCClient(IOSTCCertificateStore certStore, Uri baseUri, ICredentials credentials)
        {
            _certStore = certStore;
            _baseUri = baseUri;
            _credentials = credentials;
        }

        public IWebProxy Proxy { get; set; }

        public async Task<OSTCApplicationResult> SendApplication(OSTCAntrag application, Pkcs10Data request, bool isFirstApplication)
        {
            string certificate = null, signature = null;
            if (!isFirstApplication)
            {
                var current = _certStore.GetCertificate(SenderId.FromBnr(application.Antragsteller.IK_BN.Substring(2)))
                    ?? throw new InvalidOperationException("Für den Folgeantrag fehlt das bisherige Zertifikat mit seinem privaten Schlüssel.");
                using (var key = current.GetRSAPrivateKey())
                {
                    signature = Convert.ToBase64String(key.SignData(request.CertRequestDer, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1));
                }

                certificate = Convert.ToBase64String(current.RawData);
            }

            var body = JsonConvert.SerializeObject(new { antrag = application, request = Convert.ToBase64String(request.CertRequestDer), certificate, signature });
            using (var content = new StringContent(body, Encoding.UTF8, "application/json"))
            {
                return JsonConvert.DeserializeObject<OSTCApplicationResult>(
                    Encoding.UTF8.GetString(await SendAsync(x => x.PostAsync(new Uri(_baseUri, "antrag"), content))));
            }
        }

        public async Task<OSTCOrderResult> QueryOrderStatus(SenderId senderId, string orderId)
        {
            var uri = new Uri(_baseUri, $"antrag/{Uri.EscapeDataString(orderId)}?absender={senderId}");
            return JsonConvert.DeserializeObject<OSTCOrderResult>(Encoding.UTF8.GetString(await SendAsync(x => x.GetAsync(uri))));
        }

        /// <summary>
        /// Holt das ausgestellte Zertifikat mit seiner Kette (PKCS#7) ab.
        /// </summary>
        public async Task<X509Certificate2Collection> DownloadCertificate(string downloadUrl)
        {
            var p7c = await SendAsync(x => x.GetAsync(new Uri(_baseUri, downloadUrl)));
            return new X509Certificate2Collection(new X509CertificateParser().ReadCertificates(p7c)
                .Cast<Org.BouncyCastle.X509.X509Certificate>()
                .Select(x => new X509Certificate2(x.GetEncoded()))
                .ToArray());
        }

        private async Task<byte[]> SendAsync(Func<HttpClient, Task<HttpResponseMessage>> send)
        {
            using (var handler = new HttpClientHandler { Proxy = Proxy, UseProxy = Proxy != null, Credentials = _credentials, PreAuthenticate = true })
            using (var http = new HttpClient(handler) { Timeout = TimeSpan.FromSeconds(DConfiguration.SysConnectionTimeout) })
            using (var response = await send(http))
            {
                var data = await response.Content.ReadAsByteArrayAsync();
                if (!response.IsSuccessStatusCode)
                {
                    throw new HttpRequestException($"Das Trustcenter antwortete mit {(int)response.StatusCode} {response.ReasonPhrase}: {Encoding.UTF8.GetString(data)}");
                }

                return data;
            }
        }
    }
}
