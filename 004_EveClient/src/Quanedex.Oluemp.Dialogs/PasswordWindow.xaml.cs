using System.Collections.Generic;
using System.Security;
using System.Windows;

namespace Quanedex.Oluemp.Dialogs
{
    /// <summary>
    /// Fragt ein Passwort (oder eine PIN) ab; auf Wunsch merkt sich das Programm es unter seinem Schlüssel bis zum
    /// Programmende und bietet es beim nächsten Mal wieder an.
    /// </summary>
    public partial class PasswordWindow : Window
    {
        private static readonly Dictionary<string, SecureString> _savedPasswords = new Dictionary<string, SecureString>();

        private readonly string _key;

        /// <param name="message">Der Hinweis über dem Eingabefeld.</param>
        /// <param name="key">Unter diesem Schlüssel wird das Passwort gemerkt.</param>
        public PasswordWindow(string message, string key)
        {
            InitializeComponent();
            txtInfo.Text = message;
            _key = key;
            lock (_savedPasswords)
            {
                if (_savedPasswords.TryGetValue(key, out var saved))
                {
                    DecryptedPassword = saved;
                    chkSavePassword.IsChecked = true;
                }
            }
        }

        /// <summary>
        /// Das eingegebene oder, solange nichts eingegeben ist, das gemerkte Passwort.
        /// </summary>
        public SecureString DecryptedPassword { get; private set; }

        /// <summary>
        /// Ob das Passwort gemerkt werden soll (beim Öffnen: ob eines gemerkt ist).
        /// </summary>
        public bool DoSavePassword => chkSavePassword.IsChecked == true;

        private void btnOk_Click(object sender, RoutedEventArgs e)
        {
            if (txtPassword.SecurePassword.Length != 0 || DecryptedPassword == null)
            {
                DecryptedPassword = txtPassword.SecurePassword.Copy();
                DecryptedPassword.MakeReadOnly();
            }

            lock (_savedPasswords)
            {
                if (DoSavePassword)
                {
                    _savedPasswords[_key] = DecryptedPassword;
                }
                else
                {
                    _savedPasswords.Remove(_key);
                }
            }

            DialogResult = true;
        }
    }
}
