using System;
using System.Net;
using System.Linq;
using Quanedex.Common;
using Quanedex.Oluemp.Dialogs;

namespace QUANEDEX.Olump
{
	public class SmartCardCredentialsDispatcher : ICredentials
	{
		private ICredentials _oldCredentials;
		private MainWindow _mainWindow;

		public SmartCardCredentialsDispatcher(ICredentials oldCredentials, MainWindow mainWindow)
		{
			_oldCredentials = oldCredentials;
			_mainWindow = mainWindow;
		}

		public NetworkCredential GetCredential(Uri uri, string authType)
		{
			if (authType != "SmartCard")
			{
				return null;
			}

			if (_mainWindow.UseElsterFromOluemp)
			{
				return _mainWindow.Dispatcher.Invoke(() =>
					{
						// Für den Passwordialog soll das ConfigWindow als Owner dienen
						var owner = _mainWindow.OwnedWindows.Cast<System.Windows.Window>().FirstOrDefault(x => x is ConfigWindow) ?? _mainWindow;
						var dialog = new PasswordWindow("Bitte geben Sie die PIN Ihrer SmartCard ein.", new Uri(uri, "#" + authType).ToString()) { Owner = owner,};

						if (DOffice.CertPasswordRequested && Convert.ToBoolean(dialog.DoSavePassword))
						{
							return new NetworkCredential(null, dialog.DecryptedPassword);
						}

						// DialogResult kann null oder false sein, wenn der Dialog mittels XButton geschlossen wird. In diesem Fall kann das Passwort nicht ermittelt werden. Gebe "null" zurück!
						if (dialog.ShowDialog() != true)
						{
							return null;
						}

						DOffice.CertPasswordRequested = true;
						return new NetworkCredential(null, dialog.DecryptedPassword);
					}
				);
			}

			return _oldCredentials.GetCredential(uri, authType);
		}
	}
}
