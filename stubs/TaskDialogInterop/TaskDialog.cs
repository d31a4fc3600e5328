// Stand-in for TaskDialogInterop: TaskDialog.Show, shown as a modal WinForms form (works under Mono).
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

            var buttons = ButtonsFor(options.CommonButtons);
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
                    Visible = false,
                    Bounds = new Rectangle(left, y, width, 140)
                };
                var toggle = new Button { Text = "Details einblenden", AutoSize = true, Visible = !string.IsNullOrEmpty(options.ExpandedInfo) };
                form.Controls.Add(details);
                form.Controls.Add(toggle);

                var row = new List<Button>();
                foreach (var pair in buttons)
                {
                    var value = pair.Value;
                    var button = new Button { Text = pair.Key, Size = new Size(90, 26) };
                    button.Click += (s, e) =>
                    {
                        result = value;
                        form.Close();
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
                var canCancel = options.AllowDialogCancellation || buttons.Exists(b => b.Value == TaskDialogSimpleResult.Cancel);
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
                    if (result == TaskDialogSimpleResult.None && e.CloseReason == CloseReason.UserClosing)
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
                form.ShowDialog();
            }

            return new TaskDialogResult(result);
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
                case TaskDialogCommonButtons.YesNoCancel:
                    result.Add(new KeyValuePair<string, TaskDialogSimpleResult>("Ja", TaskDialogSimpleResult.Yes));
                    result.Add(new KeyValuePair<string, TaskDialogSimpleResult>("Nein", TaskDialogSimpleResult.No));
                    break;
                case TaskDialogCommonButtons.OKCancel:
                    result.Add(new KeyValuePair<string, TaskDialogSimpleResult>("OK", TaskDialogSimpleResult.Ok));
                    break;
                case TaskDialogCommonButtons.RetryCancel:
                    result.Add(new KeyValuePair<string, TaskDialogSimpleResult>("Wiederholen", TaskDialogSimpleResult.Retry));
                    break;
                default:
                    result.Add(new KeyValuePair<string, TaskDialogSimpleResult>("OK", TaskDialogSimpleResult.Ok)); // like the Windows task dialog: no buttons given means OK
                    break;
            }

            if (buttons == TaskDialogCommonButtons.YesNoCancel || buttons == TaskDialogCommonButtons.OKCancel || buttons == TaskDialogCommonButtons.RetryCancel)
            {
                result.Add(new KeyValuePair<string, TaskDialogSimpleResult>("Abbrechen", TaskDialogSimpleResult.Cancel));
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
                case VistaTaskDialogIcon.Warning: return SystemIcons.Warning;
                case VistaTaskDialogIcon.Information: return SystemIcons.Information;
                case VistaTaskDialogIcon.Shield: return SystemIcons.Shield;
                default: return null;
            }
        }
    }
}
