// Stand-in for TaskDialogInterop: TaskDialog.Show, shown as a modal WinForms form (works under Mono); custom buttons, a
// progress bar and the callback (constructed, button clicked, timer, destroyed) as the Eve client uses them.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace TaskDialogInterop
{
    public static class TaskDialog
    {
        public static TaskDialogResult Show(TaskDialogOptions options)
        {
            if (options == null)
            {
                throw new ArgumentNullException(nameof(options));
            }

            var buttons = options.CustomButtons?.Length > 0
                ? new List<KeyValuePair<string, TaskDialogSimpleResult>>(Array.ConvertAll(options.CustomButtons, x => new KeyValuePair<string, TaskDialogSimpleResult>(x, TaskDialogSimpleResult.None)))
                : ButtonsFor(options.CommonButtons);
            var result = TaskDialogSimpleResult.None;
            using (var form = new Form())
            {
                form.Text = options.Title ?? string.Empty;
                form.FormBorderStyle = FormBorderStyle.FixedDialog;
                form.MaximizeBox = false;
                form.MinimizeBox = false;
                form.StartPosition = FormStartPosition.CenterScreen;

                const int width = 420;
                var left = 12;
                var icon = IconFor(options.MainIcon);
                if (icon != null)
                {
                    form.Controls.Add(new PictureBox { Image = icon.ToBitmap(), Bounds = new Rectangle(12, 12, 32, 32) });
                    left = 56;
                }

                var bold = new Font(form.Font.FontFamily, form.Font.Size * 1.25f, FontStyle.Bold);
                var y = AddLabel(form, options.MainInstruction, bold, left, 12, width);
                y = Math.Max(AddLabel(form, options.Content, form.Font, left, y, width), left + 4); // below the icon, if any

                var details = new TextBox
                {
                    Text = (options.ExpandedInfo ?? string.Empty).Replace("\r\n", "\n").Replace("\n", Environment.NewLine),
                    Multiline = true,
                    ReadOnly = true,
                    ScrollBars = ScrollBars.Vertical,
                    Visible = options.ExpandedByDefault,
                    Bounds = new Rectangle(left, y, width, 140)
                };
                var active = new ActiveDialog(options);
                if (options.ShowProgressBar)
                {
                    active.ProgressBar = new ProgressBar { Bounds = new Rectangle(left, y, width, 18) };
                    form.Controls.Add(active.ProgressBar);
                    details.Top = y += 28;
                }

                var toggle = new Button { Text = details.Visible ? "Details ausblenden" : "Details einblenden", AutoSize = true, Visible = !string.IsNullOrEmpty(options.ExpandedInfo) };
                form.Controls.Add(details);
                form.Controls.Add(toggle);

                var row = new List<Button>();
                foreach (var pair in buttons)
                {
                    var value = pair.Value;
                    var index = row.Count;
                    var button = new Button { Text = pair.Key, Size = new Size(90, 26) };
                    button.Click += (s, e) =>
                    {
                        if (!active.Notify(VistaTaskDialogNotification.ButtonClicked, index))
                        {
                            result = value;
                            active.Closing = true;
                            form.Close();
                        }
                    };
                    row.Add(button);
                    form.Controls.Add(button);
                }

                var top = y;
                Action layout = () =>
                {
                    var rowTop = details.Visible ? top + details.Height + 12 : top + 6;
                    var x = left + width;
                    for (var i = row.Count - 1; i >= 0; i--)
                    {
                        x -= row[i].Width;
                        row[i].Location = new Point(x, rowTop);
                        x -= 8;
                    }

                    toggle.Location = new Point(12, rowTop);
                    form.ClientSize = new Size(left + width + 12, rowTop + 38);
                };
                toggle.Click += (s, e) =>
                {
                    details.Visible = !details.Visible;
                    toggle.Text = details.Visible ? "Details ausblenden" : "Details einblenden";
                    layout();
                };
                layout();

                // Closing by the window's X or Escape without a button counts as Cancel, allowed only if cancellation is.
                var canCancel = options.AllowDialogCancellation;
                form.KeyPreview = true;
                form.KeyDown += (s, e) =>
                {
                    if (e.KeyCode == Keys.Escape)
                    {
                        form.Close();
                    }
                };
                form.FormClosing += (s, e) =>
                {
                    if (!active.Closing && e.CloseReason == CloseReason.UserClosing)
                    {
                        if (canCancel)
                        {
                            result = TaskDialogSimpleResult.Cancel;
                        }
                        else
                        {
                            e.Cancel = true;
                        }
                    }
                };
                active.Buttons = row;
                form.Shown += (s, e) => active.Notify(VistaTaskDialogNotification.DialogConstructed, -1);
                form.FormClosed += (s, e) => active.Notify(VistaTaskDialogNotification.Destroyed, -1);
                using (var timer = new Timer { Interval = 200, Enabled = options.EnableCallbackTimer && options.Callback != null })
                {
                    timer.Tick += (s, e) => active.Notify(VistaTaskDialogNotification.Timer, -1);
                    form.ShowDialog();
                }
            }

            return new TaskDialogResult(result);
        }

        private class ActiveDialog : IActiveTaskDialog
        {
            private readonly TaskDialogOptions _options;

            public ActiveDialog(TaskDialogOptions options)
            {
                _options = options;
            }

            public List<Button> Buttons { get; set; }

            public ProgressBar ProgressBar { get; set; }

            public bool Closing { get; set; }

            public void ClickCustomButton(int index)
            {
                Buttons[index].PerformClick();
            }

            public void SetProgressBarMarquee(bool startMarquee, int speed)
            {
                if (ProgressBar != null)
                {
                    ProgressBar.Style = startMarquee ? ProgressBarStyle.Marquee : ProgressBarStyle.Blocks;
                    ProgressBar.MarqueeAnimationSpeed = speed;
                }
            }

            /// <summary>Tells the callback; true when it keeps the dialog open.</summary>
            public bool Notify(VistaTaskDialogNotification notification, int buttonIndex)
            {
                var args = new VistaTaskDialogNotificationArgs { Notification = notification, ButtonIndex = buttonIndex };
                return _options.Callback != null && _options.Callback(this, args, _options.CallbackData);
            }
        }

        private static List<KeyValuePair<string, TaskDialogSimpleResult>> ButtonsFor(TaskDialogCommonButtons buttons)
        {
            var result = new List<KeyValuePair<string, TaskDialogSimpleResult>>();
            switch (buttons)
            {
                case TaskDialogCommonButtons.Close:
                    result.Add(new KeyValuePair<string, TaskDialogSimpleResult>("Schließen", TaskDialogSimpleResult.Close));
                    break;
                case TaskDialogCommonButtons.YesNo:
                    result.Add(new KeyValuePair<string, TaskDialogSimpleResult>("Ja", TaskDialogSimpleResult.Yes));
                    result.Add(new KeyValuePair<string, TaskDialogSimpleResult>("Nein", TaskDialogSimpleResult.No));
                    break;
                default:
                    result.Add(new KeyValuePair<string, TaskDialogSimpleResult>("OK", TaskDialogSimpleResult.Ok)); // like the Windows task dialog: no buttons given means OK
                    break;
            }

            return result;
        }

        private static int AddLabel(Form form, string text, Font font, int left, int top, int width)
        {
            if (string.IsNullOrEmpty(text))
            {
                return top;
            }

            var height = TextRenderer.MeasureText(text, font, new Size(width, 0), TextFormatFlags.WordBreak).Height + 4;
            form.Controls.Add(new Label { Text = text, Font = font, Bounds = new Rectangle(left, top, width, height) });
            return top + height + 10;
        }

        private static Icon IconFor(VistaTaskDialogIcon icon)
        {
            switch (icon)
            {
                case VistaTaskDialogIcon.Error: return SystemIcons.Error;
                case VistaTaskDialogIcon.Information: return SystemIcons.Information;
                default: return null;
            }
        }
    }
}
