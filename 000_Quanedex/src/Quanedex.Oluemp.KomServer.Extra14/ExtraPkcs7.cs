using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Security.Cryptography.Pkcs;
using System.Security.Cryptography.X509Certificates;

namespace Quanedex.Oluemp.KomServer.Extra14
{
    /// <summary>
    /// PKCS#7-Verschlüsselung der eXTra-Nutzdaten: erst mit dem Absenderzertifikat signiert, dann für den Empfänger verschlüsselt.
    /// </summary>
    internal static class ExtraPkcs7
    {
        /// <summary>
        /// Signiert <paramref name="data"/> mit <paramref name="senderCertificate"/> und verschlüsselt das Ergebnis für
        /// <paramref name="receiverCertificate"/>.
        /// </summary>
        public static byte[] Encrypt(byte[] data, X509Certificate2 receiverCertificate, X509Certificate2 senderCertificate)
        {
            var signed = new SignedCms(new ContentInfo(data));
            signed.ComputeSignature(new CmsSigner(SubjectIdentifierType.IssuerAndSerialNumber, senderCertificate));

            var enveloped = new EnvelopedCms(new ContentInfo(signed.Encode()));
            enveloped.Encrypt(new CmsRecipient(SubjectIdentifierType.IssuerAndSerialNumber, receiverCertificate));
            return enveloped.Encode();
        }

        /// <summary>
        /// Entschlüsselt <paramref name="data"/> mit dem ersten passenden der <paramref name="certificates"/> und prüft die Signatur.
        /// </summary>
        /// <exception cref="CryptographicException">Kein Zertifikat passt oder die Signatur ist ungültig.</exception>
        public static byte[] Decrypt(byte[] data, IEnumerable<X509Certificate2> certificates)
        {
            Exception lastError = null;
            foreach (var certificate in certificates)
            {
                try
                {
                    var enveloped = new EnvelopedCms();
                    enveloped.Decode(data);
                    enveloped.Decrypt(new X509Certificate2Collection(certificate));

                    var signed = new SignedCms();
                    signed.Decode(enveloped.ContentInfo.Content);
                    signed.CheckSignature(true);
                    return signed.ContentInfo.Content;
                }
                catch (CryptographicException ex)
                {
                    lastError = ex;
                }
            }

            throw new CryptographicException(lastError?.Message ?? "Kein Zertifikat für die Entschlüsselung gefunden.", lastError);
        }
    }
}
