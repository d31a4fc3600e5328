using System.IO;
using System.Linq;
using System.Security.Cryptography;
using Settings.CryptoBackup;

namespace Quanedex.Tools.DbBackup.BackupSteps
{
	/// <summary>
	/// Ver- und Entschlüsselung einer Sicherung (.tar.bze) im Format, das die Einstellungskonsole (<c>--decrypt-db</c>) liest:
	/// ein zufälliger Datenschlüssel, im Kopf (<see cref="EncryptionInfo"/>) mit dem Passwort verschlüsselt, verschlüsselt die Daten.
	/// </summary>
	internal static class BackupEncryption
	{
		private const string KeyName = "Datenbankpasswort";

		public static Stream Encrypt(Stream output, string password)
		{
			var dataKey = new byte[32];
			using (var random = RandomNumberGenerator.Create())
			{
				random.GetBytes(dataKey);
			}

			var info = new EncryptionInfo();
			using (var algorithm = CryptoFactory.CreateCryptoAlgorithm(password))
			using (var encryptor = algorithm.CreateEncryptor())
			{
				info.Keys[KeyName] = encryptor.TransformFinalBlock(dataKey, 0, dataKey.Length);
			}

			info.Save(output);
			return new CryptoStream(output, CryptoFactory.CreateCryptoAlgorithm(dataKey).CreateEncryptor(), CryptoStreamMode.Write);
		}

		/// <summary>
		/// Entschlüsselt mit dem Passwort; eine Sicherung ohne Kopf ist als Ganzes mit dem Passwort verschlüsselt.
		/// </summary>
		public static Stream Decrypt(Stream input, string password)
		{
			var algorithm = CryptoFactory.CreateCryptoAlgorithm(password);
			var info = EncryptionInfo.Load(input);
			if (info != null)
			{
				algorithm = info.Keys.Values.Select(x => DecryptKey(algorithm, x)).FirstOrDefault(x => x != null)
					?? throw new CryptographicException("Die Datensicherung lässt sich mit dem Datenbankpasswort nicht entschlüsseln.");
			}

			return new CryptoStream(input, algorithm.CreateDecryptor(), CryptoStreamMode.Read);
		}

		private static SymmetricAlgorithm DecryptKey(SymmetricAlgorithm passwordAlgorithm, byte[] key)
		{
			try
			{
				using (var decryptor = passwordAlgorithm.CreateDecryptor())
				{
					return CryptoFactory.CreateCryptoAlgorithm(decryptor.TransformFinalBlock(key, 0, key.Length));
				}
			}
			catch (CryptographicException)
			{
				return null; // ein Schlüssel für ein anderes Passwort
			}
		}
	}
}
