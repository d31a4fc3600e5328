// Stand-in for Quanedex.Elster.Eric: the encryption of data for a recipient certificate (ELSTER server answers for the
// public key of the transfer header): an AES key encrypted with the certificate's RSA key, then the AES-encrypted data.
using System;
using System.IO;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;

namespace Quanedex.Elster.Eric
{
    /// <summary>
    /// Ver- und Entschlüsselung von Daten für ein Zertifikat.
    /// </summary>
    internal static class Transportverschluesselung
    {
        /// <summary>
        /// Verschlüsselt den Text für das Zertifikat.
        /// </summary>
        /// <param name="zertifikat">DER-kodiertes Zertifikat des Empfängers.</param>
        /// <param name="text">Zu verschlüsselnder Text.</param>
        /// <returns>Base64-kodierte, verschlüsselte Daten.</returns>
        public static string Verschluessele(byte[] zertifikat, string text)
        {
            var rsa = (RSA)new X509Certificate2(zertifikat).PublicKey.Key;
            using (var aes = Aes.Create())
            using (var ms = new MemoryStream())
            {
                var schluessel = rsa.Encrypt(aes.Key, RSAEncryptionPadding.OaepSHA1);
                var writer = new BinaryWriter(ms);
                writer.Write(schluessel.Length);
                writer.Write(schluessel);
                writer.Write(aes.IV);
                using (var encryptor = aes.CreateEncryptor())
                {
                    var daten = Encoding.UTF8.GetBytes(text);
                    writer.Write(encryptor.TransformFinalBlock(daten, 0, daten.Length));
                }
                writer.Flush();
                return Convert.ToBase64String(ms.ToArray());
            }
        }

        /// <summary>
        /// Entschlüsselt Daten mit dem privaten Schlüssel des Zertifikats.
        /// </summary>
        /// <param name="zertifikat">Zertifikat mit privatem Schlüssel.</param>
        /// <param name="daten">Base64-kodierte, verschlüsselte Daten.</param>
        /// <returns>Der entschlüsselte Text.</returns>
        public static string Entschluessele(X509Certificate2 zertifikat, string daten)
        {
            try
            {
                var rsa = (RSA)zertifikat.PrivateKey;
                using (var reader = new BinaryReader(new MemoryStream(Convert.FromBase64String(daten))))
                using (var aes = Aes.Create())
                {
                    aes.Key = rsa.Decrypt(reader.ReadBytes(reader.ReadInt32()), RSAEncryptionPadding.OaepSHA1);
                    aes.IV = reader.ReadBytes(aes.BlockSize / 8);
                    var verschluesselt = reader.ReadBytes((int)(reader.BaseStream.Length - reader.BaseStream.Position));
                    using (var decryptor = aes.CreateDecryptor())
                        return Encoding.UTF8.GetString(decryptor.TransformFinalBlock(verschluesselt, 0, verschluesselt.Length));
                }
            }
            catch (Exception ex) when (ex is CryptographicException || ex is FormatException || ex is EndOfStreamException)
            {
                throw new EricException(EricException.FehlerEntschluesselung, "Die Daten konnten nicht entschlüsselt werden.", ex);
            }
        }
    }
}
