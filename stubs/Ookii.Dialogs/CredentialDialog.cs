// Stand-in for Ookii.Dialogs (WinForms): CredentialDialog, a modal WinForms form asking for user name and password (nothing is stored).
using System.ComponentModel;
using System.Drawing;
using System.Net;
using System.Windows.Forms;

namespace Ookii.Dialogs
{
    public class CredentialDialog : Component
    {
        public string Target { get; set; }

        public bool ShowUIForSavedCredentials { get; set; }

        public bool ShowSaveCheckBox { get; set; }

        public bool IsSaveChecked { get; set; }

        public string MainInstruction { get; set; }

        public string WindowTitle { get; set; }

        public NetworkCredential Credentials { get; private set; } = new NetworkCredential();

        public DialogResult ShowDialog(IWin32Window owner)
        {
            using (var form = new Form())
            {
                form.Text = WindowTitle ?? string.Empty;
                form.FormBorderStyle = FormBorderStyle.FixedDialog;
                form.MaximizeBox = false;
                form.MinimizeBox = false;
                form.ShowInTaskbar = owner == null;
                form.StartPosition = owner == null ? FormStartPosition.CenterScreen : FormStartPosition.CenterParent;
                form.ClientSize = new Size(380, 190);

                var instruction = new Label
                {
                    Text = string.IsNullOrEmpty(MainInstruction) ? "Anmeldedaten für " + Target : MainInstruction,
                    Font = new Font(form.Font.FontFamily, form.Font.Size * 1.25f, FontStyle.Bold),
                    Bounds = new Rectangle(12, 12, 356, 24)
                };
                var userLabel = new Label { Text = "Benutzername:", Bounds = new Rectangle(12, 50, 110, 20) };
                var user = new TextBox { Text = Credentials.UserName, Bounds = new Rectangle(125, 48, 243, 22) };
                var passwordLabel = new Label { Text = "Kennwort:", Bounds = new Rectangle(12, 82, 110, 20) };
                var password = new TextBox { PasswordChar = '*', Bounds = new Rectangle(125, 80, 243, 22) };
                var save = new CheckBox
                {
                    Text = "Anmeldedaten speichern",
                    Checked = IsSaveChecked,
                    Visible = ShowSaveCheckBox,
                    Bounds = new Rectangle(125, 112, 243, 22)
                };
                var ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Bounds = new Rectangle(188, 152, 85, 26) };
                var cancel = new Button { Text = "Abbrechen", DialogResult = DialogResult.Cancel, Bounds = new Rectangle(283, 152, 85, 26) };
                form.Controls.AddRange(new Control[] { instruction, userLabel, user, passwordLabel, password, save, ok, cancel });
                form.AcceptButton = ok;
                form.CancelButton = cancel;

                var result = form.ShowDialog(owner);
                if (result == DialogResult.OK)
                {
                    Credentials = new NetworkCredential(user.Text, password.Text);
                    if (ShowSaveCheckBox)
                    {
                        IsSaveChecked = save.Checked;
                    }
                }

                return result;
            }
        }

        public void ConfirmCredentials(bool confirm)
        {
            // The stand-in keeps no credential store; an unconfirmed login is simply not to be saved.
            IsSaveChecked = IsSaveChecked && confirm;
        }
    }
}
