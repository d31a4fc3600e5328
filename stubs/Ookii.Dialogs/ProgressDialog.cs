// Stand-in for Ookii.Dialogs (WinForms): ProgressDialog, a modal WinForms form that runs DoWork on a BackgroundWorker.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Ookii.Dialogs
{
    public class ProgressDialog : Component
    {
        private volatile bool _cancellationPending;

        public event DoWorkEventHandler DoWork;

        public event RunWorkerCompletedEventHandler RunWorkerCompleted;

        public string Text { get; set; }

        public string Description { get; set; }

        public string WindowTitle { get; set; }

        public string CancellationText { get; set; }

        public bool ShowCancelButton { get; set; } = true;

        public ProgressBarStyle ProgressBarStyle { get; set; } = ProgressBarStyle.ProgressBar;

        public bool CancellationPending => _cancellationPending;

        public void ShowDialog(IWin32Window owner)
        {
            _cancellationPending = false;
            RunWorkerCompletedEventArgs completed = null;
            using (var worker = new BackgroundWorker())
            using (var form = new Form())
            {
                form.Text = WindowTitle ?? string.Empty;
                form.FormBorderStyle = FormBorderStyle.FixedDialog;
                form.MaximizeBox = false;
                form.MinimizeBox = false;
                form.ShowInTaskbar = owner == null;
                form.StartPosition = owner == null ? FormStartPosition.CenterScreen : FormStartPosition.CenterParent;
                form.ClientSize = new Size(420, 140);

                var text = new Label
                {
                    Text = Text ?? string.Empty,
                    Font = new Font(form.Font.FontFamily, form.Font.Size * 1.25f, FontStyle.Bold),
                    Bounds = new Rectangle(12, 12, 396, 24)
                };
                var description = new Label { Text = Description ?? string.Empty, Bounds = new Rectangle(12, 40, 396, 36) };
                var bar = new System.Windows.Forms.ProgressBar
                {
                    Bounds = new Rectangle(12, 78, 396, 18),
                    Style = ProgressBarStyle == ProgressBarStyle.MarqueeProgressBar
                        ? System.Windows.Forms.ProgressBarStyle.Marquee
                        : System.Windows.Forms.ProgressBarStyle.Continuous
                };
                // Mono's classic theme draws a marquee bar by its Value, so a timer also cycles Value (a native marquee ignores it).
                var cycle = new Timer { Interval = 50, Enabled = ProgressBarStyle == ProgressBarStyle.MarqueeProgressBar };
                cycle.Tick += (s, e) => bar.Value = (bar.Value + 2) % (bar.Maximum + 1);
                form.Disposed += (s, e) => cycle.Dispose();
                var cancel = new Button { Text = "Abbrechen", Bounds = new Rectangle(323, 104, 85, 26), Visible = ShowCancelButton };
                form.Controls.AddRange(new Control[] { text, description, bar, cancel });

                Action requestCancel = () =>
                {
                    _cancellationPending = true;
                    cancel.Enabled = false;
                    if (!string.IsNullOrEmpty(CancellationText))
                    {
                        description.Text = CancellationText;
                    }
                };
                cancel.Click += (s, e) => requestCancel();

                // Closing the window while the work runs only asks for cancellation (if allowed); the form closes when DoWork ends.
                form.FormClosing += (s, e) =>
                {
                    if (completed == null)
                    {
                        e.Cancel = true;
                        if (ShowCancelButton)
                        {
                            requestCancel();
                        }
                    }
                };

                worker.DoWork += (s, e) => DoWork?.Invoke(this, e);
                worker.RunWorkerCompleted += (s, e) =>
                {
                    Action close = () =>
                    {
                        completed = e;
                        form.Close();
                    };
                    if (form.InvokeRequired)
                    {
                        form.BeginInvoke(close);
                    }
                    else
                    {
                        close();
                    }
                };
                form.Shown += (s, e) => worker.RunWorkerAsync();

                form.ShowDialog(owner);
            }

            // Raised after the modal form has closed, on the thread that called ShowDialog.
            RunWorkerCompleted?.Invoke(this, completed);
        }
    }
}
