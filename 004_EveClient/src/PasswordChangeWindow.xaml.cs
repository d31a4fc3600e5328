/*
 * Dialog that asks for the old password, a new password and its repetition, and closes with
 * DialogResult true only when the old entry matches the stored certificate store password and both
 * new entries are equal. The string properties convert between the plain text in the password
 * boxes and the form produced by Eve.Crypt.Rijndael: getters run Encrypt, setters run Decrypt. The
 * SecureString properties hand out the box contents directly, without that conversion. A caller
 * builds the window with an info text and the store entry, shows it, and reads the new password
 * after a true result.
 */
using System.Windows;

using Quanedex.Entities;
using Eve.Crypt;

using System.Security;

namespace QUANEDEX.Olump
{
    /// <summary>
    /// Interaktionslogik für PasswordChangeWindow.xaml
    /// </summary>
    public partial class PasswordChangeWindow : Window
    {
        /// <summary>
        /// Store entry whose CertStorePwd is the value the typed old password must match.
        /// </summary>
        EveCertStore _certEntry;

        public PasswordChangeWindow(string infoText, EveCertStore certEntry)
        {
            InitializeComponent();
            this.txtInfo.Text = infoText;
            this._certEntry = certEntry;
        }

        private void btnOk_Click(object sender, RoutedEventArgs e)
        {
            // OldPassword returns the Encrypt output of the typed text, so CertStorePwd is
            // compared in that form; an empty box stays empty and is compared as is.
            if (OldPassword != _certEntry.CertStorePwd)
                {
                MessageBox.Show(this, "Das eingegebene Passwort ist falsch.", Properties.Resources.AppTitle, MessageBoxButton.OK, MessageBoxImage.Stop);
                return;
            }

            // Compares the plain box texts, so two empty new-password boxes pass this check.
            if (this.txtNewPassword.Password != this.txtRepeatedPassword.Password)
            {
                MessageBox.Show(this, "Das neu eingegebene Passwort ist nicht identisch mit dem wiederholten Passwort.", Properties.Resources.AppTitle, MessageBoxButton.OK, MessageBoxImage.Stop);
                return;
            }

            this.DialogResult = true;
            this.Close();
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            // Closes without setting DialogResult, so a caller using ShowDialog gets false.
            this.Close();
        }

        /// <summary>
        /// Getter leaves null or empty text unchanged and otherwise returns the encrypted form; the
        /// setter expects an encrypted value and decrypts it before filling the box.
        /// </summary>
        public string OldPassword
        {
            get
            {
                string result = this.txtOldPassword.Password;
                if (!string.IsNullOrEmpty(result))
                {
                    result = new Eve.Crypt.Rijndael().Encrypt(result);
                }

                return result;
            }

            set
            {
                string pwd = value;
                if (!string.IsNullOrEmpty(pwd))
                {
                    pwd = new Eve.Crypt.Rijndael().Decrypt(pwd);
                }

                this.txtOldPassword.Password = pwd;
            }
        }

        public string NewPassword
        {
            get
            {
                string result = this.txtNewPassword.Password;
                if (!string.IsNullOrEmpty(result))
                {
                    result = new Eve.Crypt.Rijndael().Encrypt(result);
                }

                return result;
            }

            set
            {
                string pwd = value;
                if (!string.IsNullOrEmpty(pwd))
                {
                    pwd = new Eve.Crypt.Rijndael().Decrypt(pwd);
                }

                this.txtNewPassword.Password = pwd;
            }
        }

        /// <summary>
        /// Plain box contents as SecureString, with no Rijndael step, unlike NewPassword and
        /// OldPassword.
        /// </summary>
        public SecureString DecryptedNewPassword { get { return txtNewPassword.SecurePassword; } }
        public SecureString DecryptedOldPassword { get { return txtOldPassword.SecurePassword; } }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            this.txtOldPassword.Focus();
        }
    }
}
