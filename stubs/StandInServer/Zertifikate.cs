// Stand-in key material: key pairs and self-signed certificates that the stand-in server makes for itself at start-up
// (the receiving offices' keys and the certificate of its TLS side), as the real parties get theirs from the ITSG trust centre.
using System;
using System.Security.Cryptography.X509Certificates;
using Org.BouncyCastle.Asn1.Pkcs;
using Org.BouncyCastle.Asn1.X509;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Generators;
using Org.BouncyCastle.Crypto.Operators;
using Org.BouncyCastle.Crypto.Prng;
using Org.BouncyCastle.Math;
using Org.BouncyCastle.Pkcs;
using Org.BouncyCastle.Security;
using Org.BouncyCastle.X509;

namespace StandInServer
{
    public static class Zertifikate
    {
        private static readonly SecureRandom Random = new SecureRandom(new CryptoApiRandomGenerator());

        /// <summary>A new RSA key pair with a self-signed certificate for the subject, valid for a year, private key included.</summary>
        public static X509Certificate2 Erzeugen(string subject)
        {
            var generator = new RsaKeyPairGenerator();
            generator.Init(new KeyGenerationParameters(Random, 2048));
            var keys = generator.GenerateKeyPair();

            var name = new X509Name(subject);
            var certificateGenerator = new X509V3CertificateGenerator();
            certificateGenerator.SetSerialNumber(BigInteger.ProbablePrime(64, Random));
            certificateGenerator.SetIssuerDN(name);
            certificateGenerator.SetSubjectDN(name);
            certificateGenerator.SetNotBefore(DateTime.UtcNow.AddDays(-1));
            certificateGenerator.SetNotAfter(DateTime.UtcNow.AddYears(1));
            certificateGenerator.SetPublicKey(keys.Public);
            var certificate = certificateGenerator.Generate(new Asn1SignatureFactory("SHA256WITHRSA", keys.Private, Random));

            var store = new Pkcs12StoreBuilder()
                .SetKeyAlgorithm(PkcsObjectIdentifiers.PbeWithShaAnd3KeyTripleDesCbc)
                .SetCertAlgorithm(PkcsObjectIdentifiers.PbeWithShaAnd3KeyTripleDesCbc)
                .Build();
            store.SetKeyEntry("key", new AsymmetricKeyEntry(keys.Private), new[] { new X509CertificateEntry(certificate) });
            using (var pfx = new System.IO.MemoryStream())
            {
                store.Save(pfx, "standin".ToCharArray(), Random);
                return new X509Certificate2(pfx.ToArray(), "standin", X509KeyStorageFlags.Exportable);
            }
        }
    }
}
