using System;

namespace Settings.KeyFileHandling
{
	/// <summary>
	/// Ein Schritt des <see cref="KeyFileDecryptor"/>: das geprüfte Kennwort und sein Ergebnis oder Fehler.
	/// </summary>
	public class KeyFileDecryptorEventArgs : EventArgs
	{
		public KeyFileDecryptorEventArgs(string password, KeyFileDecryptorResult decryptorResult, Exception exception)
		{
			Password = password;
			DecryptorResult = decryptorResult;
			Exception = exception;
		}

		public string Password { get; }

		public KeyFileDecryptorResult DecryptorResult { get; }

		public Exception Exception { get; }
	}
}
