using System.Collections.Generic;
using System.Security.Cryptography;

namespace Settings.KeyFileHandling
{
	/// <summary>
	/// Ein Kennwort, mit dem sich eine Schlüsseldatei entschlüsseln ließ, und was sie enthält.
	/// </summary>
	public class KeyFileDecryptorResult
	{
		public KeyFileDecryptorResult(string password, byte[] keyFileData, IEnumerable<RSAParameters> rsaParameters)
		{
			Password = password;
			KeyFileData = keyFileData;
			RSAParameters = rsaParameters;
		}

		public string Password { get; }

		/// <summary>
		/// Der Inhalt der Schlüsseldatei (der verschlüsselte private Schlüssel, PEM).
		/// </summary>
		public byte[] KeyFileData { get; }

		public IEnumerable<RSAParameters> RSAParameters { get; }
	}
}
