using System;
using System.Net;
using System.Windows;
using System.Windows.Threading;
using Quanedex.Oluemp.Dialogs;

namespace QUANEDEX.Olump
{
    /// <summary>
    /// Fragt die PIN der Signaturkarte (Anmeldeart "SmartCard") im Thread der Oberfläche ab, wenn die Eve-Bibliothek
    /// sie braucht; andere Anmeldearten beantwortet es nicht.
    /// </summary>
    public class SmartCardCredentials : ICredentials
    {
        private readonly Dispatcher _dispatcher;
        private readonly Action<Window> _initDialog;

        /// <param name="dispatcher">Der Thread der Oberfläche.</param>
        /// <param name="initDialog">Richtet den Dialog vor dem Anzeigen ein (z. B. sein Besitzerfenster).</param>
        public SmartCardCredentials(Dispatcher dispatcher, Action<Window> initDialog)
        {
            _dispatcher = dispatcher;
            _initDialog = initDialog;
        }

        public NetworkCredential GetCredential(Uri uri, string authType)
        {
            if (authType != "SmartCard")
            {
                return null;
            }

            return _dispatcher.Invoke(() =>
            {
                var dialog = new PasswordWindow("Bitte geben Sie die PIN Ihrer SmartCard ein.", new Uri(uri, "#" + authType).ToString());
                _initDialog(dialog);
                return dialog.ShowDialog() == true ? new NetworkCredential(null, dialog.DecryptedPassword) : null;
            });
        }
    }
}
