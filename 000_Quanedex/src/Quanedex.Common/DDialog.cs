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

        /// <summary>
        /// Fragt einen Text von höchstens <paramref name="maxLength"/> Zeichen ab; Abbrechen ergibt null.
        /// </summary>
        public static string InputBox(string text, int maxLength)
        {
            using (var form = new Form { Text = DOffice.Product, ClientSize = new Size(400, 120) })
            {
                SetLayout(form, true, false);
                var input = new TextBox { MaxLength = maxLength, Bounds = new Rectangle(12, 50, 376, 22) };
                var ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Bounds = new Rectangle(212, 84, 85, 26) };
                var cancel = new Button { Text = "Abbrechen", DialogResult = DialogResult.Cancel, Bounds = new Rectangle(303, 84, 85, 26) };
                form.Controls.AddRange(new Control[] { new Label { Text = text, Bounds = new Rectangle(12, 8, 376, 38) }, input, ok, cancel });
                form.AcceptButton = ok;
                form.CancelButton = cancel;
                return form.ShowDialog() == DialogResult.OK ? input.Text : null;
            }
        }

        private static DialogResult Show(string text, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            return MessageBox.Show(text, DOffice.Product, buttons, icon, MessageBoxDefaultButton.Button1, DefaultMessageBoxOptions);
        }
    }
}
