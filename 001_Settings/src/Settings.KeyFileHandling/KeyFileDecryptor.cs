using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Eve.Crypt;

namespace Settings.KeyFileHandling
{
	/// <summary>
	/// Sucht das Kennwort einer Schlüsseldatei (privater Schlüssel eines ITSG-Antrags, PEM, mit Kennwort verschlüsselt):
	/// probiert die Kennwörter nacheinander und meldet jeden Schritt.
	/// </summary>
	public class KeyFileDecryptor
	{
		private readonly string _fileName;
		private readonly IEnumerable<string> _passwords;

		public KeyFileDecryptor(string fileName, IEnumerable<string> passwords)
		{
			_fileName = fileName;
			_passwords = passwords;
		}

		public event EventHandler<KeyFileDecryptorEventArgs> Start;

		public event EventHandler<KeyFileDecryptorEventArgs> TryDecryption;

		public event EventHandler<KeyFileDecryptorEventArgs> KeyFound;

		public event EventHandler<KeyFileDecryptorEventArgs> DecryptionFailed;

		/// <summary>
		/// Probiert die Kennwörter und liefert die, mit denen sich die Datei entschlüsseln ließ.
		/// </summary>
		/// <param name="stopOnFirstKey">Nach dem ersten passenden Kennwort aufhören.</param>
		public IEnumerable<KeyFileDecryptorResult> Execute(bool stopOnFirstKey)
		{
			var results = new List<KeyFileDecryptorResult>();
			Start?.Invoke(this, new KeyFileDecryptorEventArgs(null, null, null));
			var keyFileData = File.ReadAllBytes(_fileName);
			foreach (var password in _passwords)
			{
				TryDecryption?.Invoke(this, new KeyFileDecryptorEventArgs(password, null, null));
				try
				{
					var rsaParameters = PfxData.CreateRsaParams(keyFileData, CertStoreDatabase.FromString(password)).ToList();
					var result = new KeyFileDecryptorResult(password, keyFileData, rsaParameters);
					results.Add(result);
					KeyFound?.Invoke(this, new KeyFileDecryptorEventArgs(password, result, null));
					if (stopOnFirstKey)
						break;
				}
				catch (Exception ex)
				{
					DecryptionFailed?.Invoke(this, new KeyFileDecryptorEventArgs(password, null, ex));
				}
			}
			return results;
		}
	}
}
