using System.Drawing;
using System.Windows.Forms;

namespace Quanedex.Common
{
    /// <summary>
    /// Ein Fortschrittsbalken (0 bis 100), der auf ein Steuerelement gesetzt wird und aus jedem Thread gesetzt werden kann.
    /// </summary>
    public class DProgressbar
    {
        private readonly ProgressBar _bar;

        public DProgressbar(Control parent, int left, int top, int width)
        {
            _bar = new ProgressBar { Location = new Point(left, top), Width = width, Height = 16, Minimum = 0, Maximum = 100 };
            parent.Controls.Add(_bar);
        }

        public int Value
        {
            get => _bar.Value;
            set
            {
                if (_bar.InvokeRequired)
                {
                    _bar.BeginInvoke(new MethodInvoker(() => _bar.Value = value));
                }
                else
                {
                    _bar.Value = value;
                }
            }
        }
    }
}
