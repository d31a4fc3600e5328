// Stand-in for Ookii.Dialogs.Wpf (compile-time only here): VistaFolderBrowserDialog, here the WinForms folder browser.
using System.Windows;
using System.Windows.Forms;

namespace Ookii.Dialogs.Wpf
{
    public class VistaFolderBrowserDialog
    {
        public string Description { get; set; }

        public bool ShowNewFolderButton { get; set; }

        public bool UseDescriptionForTitle { get; set; }

        public string SelectedPath { get; set; }

        public bool? ShowDialog(Window owner)
        {
            using (var dialog = new FolderBrowserDialog { Description = Description, ShowNewFolderButton = ShowNewFolderButton, SelectedPath = SelectedPath ?? string.Empty })
            {
                if (dialog.ShowDialog() != DialogResult.OK)
                {
                    return false;
                }

                SelectedPath = dialog.SelectedPath;
                return true;
            }
        }
    }
}
