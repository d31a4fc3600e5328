using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace Eve.Crypt
{
    /// <summary>
    /// Ver- und Entschlüsselung von Kennwörtern (z. B. der Zertifikatskennwörter im Zertifikatsspeicher)
    /// mit AES (Rijndael) und einem festen, aus der Anwendung abgeleiteten Schlüssel.
    /// </summary>
    public class Rijndael
    {
        private const string Passphrase = "Eve.Crypt.CertStore.Kennwort";
        private static readonly byte[] _salt = Encoding.ASCII.GetBytes("Quanedex-Eve-Salz");

        private readonly byte[] _key;
        private readonly byte[] _iv;

        public Rijndael()
        {
            using (var derive = new Rfc2898DeriveBytes(Passphrase, _salt, 1000))
            {
                _key = derive.GetBytes(32);
                _iv = derive.GetBytes(16);
            }
        }

        /// <summary>
        /// Verschlüsselt den Text und liefert das Ergebnis als Base64-Zeichenkette.
        /// </summary>
        public string Encrypt(string plainText)
        {
            if (plainText == null)
                return null;

            using (var aes = CreateAlgorithm())
            using (var encryptor = aes.CreateEncryptor())
            {
                var data = Encoding.UTF8.GetBytes(plainText);
                return Convert.ToBase64String(encryptor.TransformFinalBlock(data, 0, data.Length));
            }
        }

        /// <summary>
        /// Entschlüsselt eine mit <see cref="Encrypt"/> erstellte Base64-Zeichenkette.
        /// </summary>
        public string Decrypt(string cipherText)
        {
            if (cipherText == null)
                return null;

            using (var aes = CreateAlgorithm())
            using (var decryptor = aes.CreateDecryptor())
            {
                var data = Convert.FromBase64String(cipherText);
                return Encoding.UTF8.GetString(decryptor.TransformFinalBlock(data, 0, data.Length));
            }
        }

        private SymmetricAlgorithm CreateAlgorithm()
        {
            return new RijndaelManaged
            {
                KeySize = 256,
                BlockSize = 128,
                Mode = CipherMode.CBC,
                Padding = PaddingMode.PKCS7,
                Key = _key,
                IV = _iv,
            };
        }
    }
}
