// Stand-in for Ookii.Dialogs.Wpf (compile-time only here): CredentialDialog, a modal WPF window asking for user name and
// password (nothing is stored).
using System.ComponentModel;
using System.Net;
using System.Windows;
using System.Windows.Controls;

namespace Ookii.Dialogs.Wpf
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

        public bool ShowDialog(Window owner)
        {
            var user = new TextBox { Text = Credentials.UserName, Margin = new Thickness(0, 4, 0, 8) };
            var password = new PasswordBox { Margin = new Thickness(0, 4, 0, 8) };
            var save = new CheckBox { Content = "Anmeldedaten speichern", IsChecked = IsSaveChecked, Visibility = ShowSaveCheckBox ? Visibility.Visible : Visibility.Collapsed };
            var ok = new Button { Content = "OK", IsDefault = true, MinWidth = 80 };
            var cancel = new Button { Content = "Abbrechen", IsCancel = true, MinWidth = 80, Margin = new Thickness(8, 0, 0, 0) };
            var buttons = new StackPanel { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Right, Margin = new Thickness(0, 12, 0, 0), Children = { ok, cancel } };
            var window = new Window
            {
                Title = WindowTitle ?? string.Empty,
                SizeToContent = SizeToContent.WidthAndHeight,
                ResizeMode = ResizeMode.NoResize,
                Owner = owner,
                WindowStartupLocation = owner != null ? WindowStartupLocation.CenterOwner : WindowStartupLocation.CenterScreen,
                Content = new StackPanel
                {
                    Margin = new Thickness(12),
                    Width = 360,
                    Children =
                    {
                        new TextBlock { Text = string.IsNullOrEmpty(MainInstruction) ? "Anmeldedaten für " + Target : MainInstruction, FontSize = 16, TextWrapping = TextWrapping.Wrap },
                        new Label { Content = "Benutzername:" },
                        user,
                        new Label { Content = "Kennwort:" },
                        password,
                        save,
                        buttons,
                    },
                },
            };
            ok.Click += (s, e) => window.DialogResult = true;
            if (window.ShowDialog() != true)
            {
                return false;
            }

            Credentials = new NetworkCredential(user.Text, password.Password);
            IsSaveChecked = ShowSaveCheckBox ? save.IsChecked == true : IsSaveChecked;
            return true;
        }

        public void ConfirmCredentials(bool confirm)
        {
            // The stand-in keeps no credential store; an unconfirmed login is simply not to be saved.
            IsSaveChecked = IsSaveChecked && confirm;
        }
    }
}
