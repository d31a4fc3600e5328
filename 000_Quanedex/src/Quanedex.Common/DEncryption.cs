using System;
using System.Security.Cryptography;
using System.Text;

namespace Quanedex.Common
{
    /// <summary>
    /// Die Verschlüsselung, mit der das Hauptprogramm (Lohnabzug) Kennwörter in seinen Einstellungen ablegt:
    /// AES-256 mit einem aus dem Produktnamen abgeleiteten Schlüssel, das Ergebnis als Base64-Text.
    /// </summary>
    public static class DEncryption
    {
        private static readonly byte[] Salt = Encoding.ASCII.GetBytes("Quanedex.Lohnabzug");

        public static string Encrypt(string text)
        {
            using (var derive = new Rfc2898DeriveBytes(DOffice.Product, Salt, 1000))
            using (var aes = Aes.Create())
            using (var encryptor = aes.CreateEncryptor(derive.GetBytes(32), derive.GetBytes(16)))
            {
                var data = Encoding.UTF8.GetBytes(text);
                return Convert.ToBase64String(encryptor.TransformFinalBlock(data, 0, data.Length));
            }
        }
    }
}
