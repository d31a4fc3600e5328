using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using Eve.Exception;
using Org.BouncyCastle.Asn1.Pkcs;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Parameters;
using Org.BouncyCastle.OpenSsl;
using Org.BouncyCastle.Pkcs;
using Org.BouncyCastle.Security;

namespace Eve.Crypt
{
    /// <summary>
    /// Erstellt und prüft PKCS#12-Daten (Zertifikat mit privatem Schlüssel) und liest PKCS#7-Zertifikatslisten.
    /// </summary>
    public class PfxData
    {
        /// <summary>
        /// Liest die Zertifikate aus einer P7C-Datei (PKCS#7, DER oder Base64/PEM).
        /// </summary>
        public X509Certificate2[] GetCertsFromP7C(byte[] data)
        {
            if (data == null)
                throw new ArgumentNullException(nameof(data));

            // Mono liest kein PKCS#7 ein, daher über BouncyCastle; einen serialisierten Zertifikatsspeicher (wie ihn der
            // Client aus den abgeholten Zertifikaten erstellt) liest nur .NET selbst.
            X509Certificate2[] result;
            try
            {
                result = new Org.BouncyCastle.X509.X509CertificateParser().ReadCertificates(data)
                    .Cast<Org.BouncyCastle.X509.X509Certificate>()
                    .Select(x => new X509Certificate2(x.GetEncoded()))
                    .ToArray();
            }
            catch (System.Exception)
            {
                result = new X509Certificate2[0];
            }

            if (result.Length != 0)
                return result;

            var certificates = new X509Certificate2Collection();
            certificates.Import(data);
            return certificates.Cast<X509Certificate2>().ToArray();
        }

        /// <summary>
        /// Liest die privaten RSA-Schlüssel aus dem PEM-codierten, mit dem Kennwort verschlüsselten Schlüssel.
        /// </summary>
        public static RSAParameters[] CreateRsaParams(byte[] key, SecureString pwd)
        {
            if (key == null)
                throw new ArgumentNullException(nameof(key));

            var result = new List<RSAParameters>();
            using (var reader = new StringReader(Encoding.ASCII.GetString(key)))
            {
                var pemReader = new PemReader(reader, new PasswordFinder(pwd));
                object item;
                while ((item = pemReader.ReadObject()) != null)
                {
                    var privateKey = (item as AsymmetricCipherKeyPair)?.Private ?? item as AsymmetricKeyParameter;
                    if (privateKey is RsaPrivateCrtKeyParameters rsaKey)
                        result.Add(DotNetUtilities.ToRSAParameters(rsaKey));
                }
            }

            if (result.Count == 0)
                throw new CertStoreException("Der private Schlüssel konnte nicht gelesen werden.");
            return result.ToArray();
        }

        /// <summary>
        /// Verbindet das Zertifikat (DER) mit dem privaten Schlüssel (PEM, mit <paramref name="pwd"/> verschlüsselt)
        /// zu einem Zertifikat mit privatem Schlüssel.
        /// </summary>
        /// <param name="rawCertData">Das Zertifikat (Antwort des Trustcenters).</param>
        /// <param name="key">Der verschlüsselte private Schlüssel.</param>
        /// <param name="pwd">Das Kennwort des Schlüssels, zugleich das Kennwort des erstellten PKCS#12.</param>
        /// <param name="persistKeySet">Den privaten Schlüssel dauerhaft im Schlüsselspeicher ablegen.</param>
        public static X509Certificate2 CreatePFX(byte[] rawCertData, byte[] key, SecureString pwd, bool persistKeySet)
        {
            if (rawCertData == null)
                throw new ArgumentNullException(nameof(rawCertData));

            var bcCert = new Org.BouncyCastle.X509.X509CertificateParser().ReadCertificate(rawCertData);
            var rsaParams = CreateRsaParams(key, pwd).ToList();
            var certModulus = ((RsaKeyParameters)bcCert.GetPublicKey()).Modulus;
            var matching = rsaParams
                .Select(x => DotNetUtilities.GetRsaKeyPair(x))
                .FirstOrDefault(x => ((RsaKeyParameters)x.Public).Modulus.Equals(certModulus))
                ?? DotNetUtilities.GetRsaKeyPair(rsaParams[0]);

            var pfx = CreatePkcs12(bcCert, matching.Private, CertStoreDatabase.ToString(pwd));
            var flags = X509KeyStorageFlags.Exportable;
            if (persistKeySet)
                flags |= X509KeyStorageFlags.PersistKeySet;
            return new X509Certificate2(pfx, CertStoreDatabase.ToString(pwd), flags);
        }

        /// <summary>
        /// Prüft, ob mit dem Zertifikat ver- und mit seinem privaten Schlüssel wieder entschlüsselt werden kann,
        /// d. h. ob Zertifikat und privater Schlüssel zusammenpassen.
        /// </summary>
        public static bool IsCertCryptWorking(X509Certificate2 cert)
        {
            if (cert == null || !cert.HasPrivateKey)
                return false;

            try
            {
                var probe = Guid.NewGuid().ToByteArray();
                using (var publicKey = cert.GetRSAPublicKey())
                using (var privateKey = cert.GetRSAPrivateKey())
                {
                    if (publicKey == null || privateKey == null)
                        return false;

                    var encrypted = publicKey.Encrypt(probe, RSAEncryptionPadding.Pkcs1);
                    return privateKey.Decrypt(encrypted, RSAEncryptionPadding.Pkcs1).SequenceEqual(probe);
                }
            }
            catch (CryptographicException)
            {
                return false;
            }
        }

        internal static byte[] CreatePkcs12(Org.BouncyCastle.X509.X509Certificate bcCert, AsymmetricKeyParameter privateKey, string password)
        {
            // Mono liest PKCS#12 nur mit 3DES-verschlüsselten Zertifikaten und Schlüsseln.
            var store = new Pkcs12StoreBuilder()
                .SetKeyAlgorithm(PkcsObjectIdentifiers.PbeWithShaAnd3KeyTripleDesCbc)
                .SetCertAlgorithm(PkcsObjectIdentifiers.PbeWithShaAnd3KeyTripleDesCbc)
                .Build();
            var alias = bcCert.SubjectDN.ToString();
            store.SetKeyEntry(alias, new AsymmetricKeyEntry(privateKey), new[] { new X509CertificateEntry(bcCert) });

            using (var output = new MemoryStream())
            {
                store.Save(output, (password ?? string.Empty).ToCharArray(), new SecureRandom());
                return output.ToArray();
            }
        }

        private sealed class PasswordFinder : IPasswordFinder
        {
            private readonly SecureString _password;

            public PasswordFinder(SecureString password)
            {
                _password = password;
            }

            public char[] GetPassword()
            {
                return CertStoreDatabase.ToString(_password).ToCharArray();
            }
        }
    }
}
