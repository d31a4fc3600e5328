using System.IO;
using System.Linq;
using Org.BouncyCastle.Asn1.X509;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Generators;
using Org.BouncyCastle.Crypto.Parameters;
using Org.BouncyCastle.OpenSsl;
using Org.BouncyCastle.Pkcs;
using Org.BouncyCastle.Security;

namespace Quanedex.Common.OSTC.V1
{
    /// <summary>
    /// Erzeugt zum Zertifizierungsantrag ein Schlüsselpaar (RSA, 2048 Bit) und den Zertifikatsrequest (PKCS#10) mit dem
    /// Antragsteller als Inhaber (C=DE, OU=Firma, OU=Betriebsnummer, CN=Ansprechpartner).
    /// </summary>
    public class Pkcs10Creator
    {
        private readonly OSTCAntrag _application;
        private readonly string _password;

        /// <param name="application">Der Antrag.</param>
        /// <param name="password">Das Kennwort, mit dem der private Schlüssel verschlüsselt wird.</param>
        public Pkcs10Creator(OSTCAntrag application, string password)
        {
            _application = application;
            _password = password;
        }

        public Pkcs10Data CreateRequest()
        {
            var random = new SecureRandom();
            var generator = new RsaKeyPairGenerator();
            generator.Init(new KeyGenerationParameters(random, 2048));
            var keys = generator.GenerateKeyPair();

            var applicant = _application.Antragsteller;
            var subject = new X509Name(
                new[] { X509Name.C, X509Name.OU, X509Name.OU, X509Name.CN },
                new[] { "DE", applicant.Firma, applicant.IK_BN, applicant.Nachname });
            var request = new Pkcs10CertificationRequest("SHA256WITHRSA", subject, keys.Public, null, keys.Private);

            return new Pkcs10Data
            {
                CertRequestDer = request.GetEncoded(),
                CertRequestPem = ToPem(x => x.WriteObject(request)),
                PrivateKeyPem = ToPem(x => x.WriteObject(keys.Private, "DES-EDE3-CBC", _password.ToCharArray(), random)),
                PublicKeyHash = string.Concat(OSTCUtils.CalculatePublicKeyHash(DotNetUtilities.ToRSAParameters((RsaKeyParameters)keys.Public)).Select(x => x.ToString("x2"))),
            };
        }

        private static string ToPem(System.Action<PemWriter> write)
        {
            using (var writer = new StringWriter())
            {
                write(new PemWriter(writer));
                return writer.ToString();
            }
        }
    }
}
