using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Security.Cryptography.Pkcs;
using System.Security.Cryptography.X509Certificates;
using Eve.Exception;
using Org.BouncyCastle.Cms;
using Org.BouncyCastle.Security;

namespace Eve.Crypt
{
    /// <summary>
    /// Verschlüsselung der SV-Meldungen nach den Security-Schnittstellen der ITSG (PKCS#7):
    /// mit dem Zertifikat des Absenders signieren, für das Zertifikat der Annahmestelle verschlüsseln
    /// und umgekehrt entschlüsseln und die Signatur prüfen.
    /// </summary>
    public static class CryptSv
    {
        private const string Sha256Oid = "2.16.840.1.101.3.4.2.1";

        /// <summary>
        /// Signiert die Daten mit dem Zertifikat des Absenders und verschlüsselt sie für den Empfänger.
        /// </summary>
        /// <param name="data">Die Nutzdaten.</param>
        /// <param name="receiverCertificate">Das Zertifikat der Annahmestelle.</param>
        /// <param name="senderCertificate">Das Zertifikat des Absenders mit privatem Schlüssel.</param>
        /// <returns>Die verschlüsselten Daten (PKCS#7 EnvelopedData, DER).</returns>
        public static byte[] EncryptMessage(byte[] data, X509Certificate2 receiverCertificate, X509Certificate2 senderCertificate)
        {
            if (data == null)
                throw new ArgumentNullException(nameof(data));
            if (receiverCertificate == null)
                throw new CertException("Kein Zertifikat des Empfängers für die Verschlüsselung vorhanden.");
            if (senderCertificate == null || !senderCertificate.HasPrivateKey)
                throw new CertException("Kein Zertifikat des Absenders mit privatem Schlüssel für die Signatur vorhanden.");

            try
            {
                var signedCms = new SignedCms(new ContentInfo(data), false);
                var signer = new CmsSigner(SubjectIdentifierType.IssuerAndSerialNumber, senderCertificate)
                {
                    DigestAlgorithm = new Oid(Sha256Oid),
                    IncludeOption = X509IncludeOption.EndCertOnly,
                };
                signedCms.ComputeSignature(signer, true);
                var signed = signedCms.Encode();

                // EnvelopedCms packt unter Mono die Daten vom Typ data in einen OCTET STRING und kürzt andere Typen
                // um ihren Kopf; die Annahmestellen erwarten die signierten Daten unverändert als Inhalt vom Typ data.
                var generator = new CmsEnvelopedDataGenerator();
                generator.AddKeyTransRecipient(DotNetUtilities.FromX509Certificate(receiverCertificate));
                return generator.Generate(new CmsProcessableByteArray(signed), CmsEnvelopedGenerator.Aes256Cbc).GetEncoded();
            }
            catch (CryptographicException ex)
            {
                throw new CertException("Fehler beim Verschlüsseln: " + ex.Message, ex, 0);
            }
            catch (CmsException ex)
            {
                throw new CertException("Fehler beim Verschlüsseln: " + ex.Message, ex, 0);
            }
        }

        /// <summary>
        /// Entschlüsselt die Daten mit einem der Zertifikate und prüft die Signatur.
        /// </summary>
        /// <param name="data">Die verschlüsselten Daten (PKCS#7 EnvelopedData, DER).</param>
        /// <param name="decryptionCertificates">Die Zertifikate des Empfängers mit privatem Schlüssel.</param>
        /// <returns>Die Nutzdaten.</returns>
        public static byte[] DecryptMessage(byte[] data, IEnumerable<X509Certificate2> decryptionCertificates)
        {
            if (data == null)
                throw new ArgumentNullException(nameof(data));

            var certificates = (decryptionCertificates ?? Enumerable.Empty<X509Certificate2>())
                .Where(x => x != null && x.HasPrivateKey)
                .ToArray();
            if (certificates.Length == 0)
                throw new CertException("Kein Zertifikat für die Entschlüsselung gefunden.");

            try
            {
                var envelopedCms = new EnvelopedCms();
                envelopedCms.Decode(data);
                envelopedCms.Decrypt(new X509Certificate2Collection(certificates));

                var signedCms = new SignedCms();
                signedCms.Decode(UnwrapOctetString(envelopedCms.ContentInfo.Content));
                // Nur die Signatur prüfen; die Kette des ITSG-Trustcenters ist nicht zwingend installiert.
                signedCms.CheckSignature(true);
                return signedCms.ContentInfo.Content;
            }
            catch (CryptographicException ex)
            {
                throw new CertException("Fehler beim Entschlüsseln: " + ex.Message, ex, 0);
            }
        }

        private static byte[] UnwrapOctetString(byte[] content)
        {
            // Inhaltstyp data: manche Absender (z. B. .NET) packen die signierten Daten in einen OCTET STRING.
            if (content.Length == 0 || content[0] != 0x04)
                return content;

            return Org.BouncyCastle.Asn1.Asn1OctetString.GetInstance(Org.BouncyCastle.Asn1.Asn1Object.FromByteArray(content)).GetOctets();
        }
    }
}
