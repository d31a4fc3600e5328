using System.Drawing;
using System.Windows.Forms;

namespace Quanedex.Common
{
    /// <summary>
    /// Meldungen und Fenster-Layout des Programms.
    /// </summary>
    public static class DDialog
    {
        public static MessageBoxOptions DefaultMessageBoxOptions { get; set; }

        /// <summary>
        /// Setzt Schrift und Position eines Fensters; <paramref name="fixedSize"/> verhindert das Ändern der Größe,
        /// <paramref name="topMost"/> hält es im Vordergrund.
        /// </summary>
        public static void SetLayout(Form form, bool fixedSize, bool topMost)
        {
            form.Font = SystemFonts.MessageBoxFont;
            form.StartPosition = FormStartPosition.CenterScreen;
            form.TopMost = topMost;
            if (fixedSize)
            {
                form.FormBorderStyle = FormBorderStyle.FixedDialog;
                form.MaximizeBox = false;
            }
        }

        public static void MsgInfo(string text) => Show(text, MessageBoxButtons.OK, MessageBoxIcon.Information);

        public static void MsgWarning(string text) => Show(text, MessageBoxButtons.OK, MessageBoxIcon.Warning);

        public static void MsgError(string text) => Show(text, MessageBoxButtons.OK, MessageBoxIcon.Error);

        public static bool MsgYesNo(string text) => Show(text, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes;

        private static DialogResult Show(string text, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            return MessageBox.Show(text, DOffice.Product, buttons, icon, MessageBoxDefaultButton.Button1, DefaultMessageBoxOptions);
        }
    }
}
