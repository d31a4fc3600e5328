// Stand-in for the ITSG trust centre's certification service (OSTC) under /ostc/: checks a certificate application
// (applicant, PKCS#10 request and its signature; a follow-up application also signed with the applicant's current
// certificate), issues the certificate at once from its own test CA (TrustCenterCa.pem) and serves it as PKCS#7 with
// the CA certificate. Applications and certificates are kept in memory.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using Newtonsoft.Json.Linq;
using Org.BouncyCastle.Asn1.X509;
using Org.BouncyCastle.Cms;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Operators;
using Org.BouncyCastle.Math;
using Org.BouncyCastle.OpenSsl;
using Org.BouncyCastle.Pkcs;
using Org.BouncyCastle.Security;
using Org.BouncyCastle.X509;
using Org.BouncyCastle.X509.Store;

namespace StandInServer
{
    public sealed class TrustCenterService : Service
    {
        private readonly Dictionary<string, KeyValuePair<string, byte[]>> _orders = new Dictionary<string, KeyValuePair<string, byte[]>>();
        private readonly X509Certificate _caCertificate;
        private readonly AsymmetricKeyParameter _caKey;

        public TrustCenterService()
        {
            using (var stream = typeof(TrustCenterService).Assembly.GetManifestResourceStream("StandInServer.TrustCenterCa.pem"))
            using (var reader = new StreamReader(stream))
            {
                var pem = new PemReader(reader);
                _caCertificate = (X509Certificate)pem.ReadObject();
                _caKey = (AsymmetricKeyParameter)pem.ReadObject();
            }
        }

        public override string Prefix => "/ostc/";

        protected override void Respond(HttpListenerRequest request, HttpListenerResponse response, string subPath, string body)
        {
            lock (_orders)
            {
                var parts = subPath.Split('/');
                if (request.HttpMethod == "POST" && subPath == "antrag")
                    WriteJson(response, 200, Apply(JObject.Parse(body)));
                else if (request.HttpMethod == "GET" && parts.Length == 2 && parts[0] == "antrag")
                    WriteJson(response, 200, _orders.TryGetValue(parts[1], out var order) && order.Key == request.QueryString["absender"]
                        ? new { Status = "Finished", DownloadUrl = "zertifikat/" + parts[1] }
                        : (object)new { Status = "Unknown" });
                else if (request.HttpMethod == "GET" && parts.Length == 2 && parts[0] == "zertifikat" && _orders.TryGetValue(parts[1], out var issued))
                {
                    response.ContentType = "application/pkcs7-mime";
                    response.OutputStream.Write(issued.Value, 0, issued.Value.Length);
                }
                else
                    WriteJson(response, 404, new { error = $"Unbekannte Anfrage {request.HttpMethod} {subPath}." });
            }
        }

        private object Apply(JObject application)
        {
            var applicant = application["antrag"]?["Antragsteller"];
            var senderId = (string)applicant?["IK_BN"] ?? string.Empty;
            var missing = new[] { "IK_BN", "Firma", "Nachname", "Strasse", "PLZ", "Ort", "Email" }.Where(x => string.IsNullOrWhiteSpace((string)applicant?[x])).ToList();
            if (missing.Count != 0 || senderId.Length != 10 || !senderId.StartsWith("BN") || !senderId.Substring(2).All(char.IsDigit))
                return Refuse($"Die Angaben des Antragstellers fehlen oder sind ungültig ({string.Join(", ", missing.DefaultIfEmpty("IK_BN"))}).");

            var der = Convert.FromBase64String((string)application["request"] ?? string.Empty);
            var request = new Pkcs10CertificationRequest(der);
            var subject = request.GetCertificationRequestInfo().Subject;
            if (!request.Verify() || !subject.GetValueList(X509Name.OU).Cast<string>().Contains(senderId))
                return Refuse("Der Zertifikatsrequest ist nicht gültig signiert oder nennt einen anderen Absender.");

            var followUp = (string)application["certificate"] != null;
            if (followUp)
            {
                var current = new X509CertificateParser().ReadCertificate(Convert.FromBase64String((string)application["certificate"]));
                var verifier = SignerUtilities.GetSigner("SHA256WITHRSA");
                verifier.Init(false, current.GetPublicKey());
                verifier.BlockUpdate(der, 0, der.Length);
                if (!current.SubjectDN.GetValueList(X509Name.OU).Cast<string>().Contains(senderId)
                    || !verifier.VerifySignature(Convert.FromBase64String((string)application["signature"] ?? string.Empty)))
                    return Refuse("Der Folgeantrag ist nicht mit dem bisherigen Zertifikat des Absenders signiert.");
            }

            var generator = new X509V3CertificateGenerator();
            generator.SetSerialNumber(BigInteger.ValueOf(DateTime.UtcNow.Ticks));
            generator.SetIssuerDN(_caCertificate.SubjectDN);
            generator.SetSubjectDN(subject);
            generator.SetNotBefore(DateTime.UtcNow.AddMinutes(-5));
            generator.SetNotAfter(DateTime.UtcNow.AddYears(3));
            generator.SetPublicKey(request.GetPublicKey());
            generator.AddExtension(X509Extensions.KeyUsage, true, new KeyUsage(KeyUsage.DigitalSignature | KeyUsage.KeyEncipherment | KeyUsage.DataEncipherment));
            var certificate = generator.Generate(new Asn1SignatureFactory("SHA256WITHRSA", _caKey));

            var p7c = new CmsSignedDataGenerator();
            p7c.AddCertificates(X509StoreFactory.Create("Certificate/Collection", new X509CollectionStoreParameters(new[] { certificate, _caCertificate })));
            var orderId = $"OF{_orders.Count + 1:D7}";
            _orders[orderId] = new KeyValuePair<string, byte[]>(senderId, p7c.Generate(new CmsProcessableByteArray(new byte[0]), false).GetEncoded());
            Program.Log($"  trust centre: {(followUp ? "follow-up" : "first")} application {orderId} of {senderId}, certificate issued");
            return new { ReturnCode = followUp ? 11 : 10, OrderId = orderId, Message = "Antrag angenommen." };
        }

        private static object Refuse(string message)
        {
            return new { ReturnCode = 90, Message = "Antrag fehlerhaft oder defekt: " + message };
        }
    }
}
