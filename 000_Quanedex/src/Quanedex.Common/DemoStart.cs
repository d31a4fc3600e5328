using System;
using System.Windows.Forms;

namespace Quanedex.Common
{
    /// <summary>
    /// Der Hinweis beim Start der Demoversion.
    /// </summary>
    public class DemoStart : Form
    {
        private readonly IntPtr _owner;

        public DemoStart(IntPtr owner)
        {
            _owner = owner;
            Text = DOffice.Product + " - Demoversion";
            Width = 420;
            Height = 180;
            StartPosition = FormStartPosition.CenterScreen;
            Controls.Add(new Label
            {
                Dock = DockStyle.Fill,
                Padding = new Padding(12),
                Text = "Sie arbeiten mit der Demoversion. Wenn Sie den vollen Funktionsumfang nutzen wollen, bestellen Sie die " +
                       "entsprechenden Module und aktivieren im Konfigurator die freigeschaltete Lizenz.",
            });
        }

        public new DialogResult ShowDialog()
        {
            return ShowDialog(Control.FromHandle(_owner));
        }
    }
}
