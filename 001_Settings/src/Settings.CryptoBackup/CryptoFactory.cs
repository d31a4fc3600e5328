using System.Security.Cryptography;
using System.Text;

namespace Settings.CryptoBackup
{
	/// <summary>
	/// Erzeugt die symmetrischen Algorithmen einer verschlüsselten Datensicherung (<c>.tar.bze</c>):
	/// AES-256 (CBC, PKCS7), Schlüssel und IV per PBKDF2 aus einem Kennwort oder aus einem Datenschlüssel abgeleitet.
	/// </summary>
	public static class CryptoFactory
	{
		private static readonly byte[] Salt = Encoding.ASCII.GetBytes("Quanedex.Datensicherung");

		private const int Iterations = 10000;

		/// <summary>
		/// Algorithmus für ein Kennwort (entschlüsselt die Datenschlüssel im Kopf oder, ohne Kopf, die Daten selbst).
		/// </summary>
		public static SymmetricAlgorithm CreateCryptoAlgorithm(string password)
		{
			return CreateCryptoAlgorithm(Encoding.UTF8.GetBytes(password));
		}

		/// <summary>
		/// Algorithmus für einen Datenschlüssel (ein Eintrag aus <see cref="EncryptionInfo.Keys"/>, entschlüsselt).
		/// </summary>
		public static SymmetricAlgorithm CreateCryptoAlgorithm(byte[] key)
		{
			using (var derive = new Rfc2898DeriveBytes(key, Salt, Iterations))
			{
				var algorithm = Aes.Create();
				algorithm.Mode = CipherMode.CBC;
				algorithm.Padding = PaddingMode.PKCS7;
				algorithm.Key = derive.GetBytes(32);
				algorithm.IV = derive.GetBytes(16);
				return algorithm;
			}
		}
	}
}
