using System.Security.Cryptography;
using Org.BouncyCastle.Crypto.Parameters;
using Org.BouncyCastle.Math;
using Org.BouncyCastle.X509;

namespace Quanedex.Common.OSTC.V1
{
    public static class OSTCUtils
    {
        /// <summary>
        /// Der Hashwert (SHA-256) des öffentlichen Schlüssels (DER-codierte SubjectPublicKeyInfo), mit dem Antrag und
        /// Request einander zugeordnet werden.
        /// </summary>
        public static byte[] CalculatePublicKeyHash(RSAParameters key)
        {
            var publicKey = new RsaKeyParameters(false, new BigInteger(1, key.Modulus), new BigInteger(1, key.Exponent));
            using (var sha = SHA256.Create())
            {
                return sha.ComputeHash(SubjectPublicKeyInfoFactory.CreateSubjectPublicKeyInfo(publicKey).GetDerEncoded());
            }
        }
    }
}
