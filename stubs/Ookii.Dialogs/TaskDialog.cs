// Stand-in for Ookii.Dialogs (WinForms): TaskDialog, shown as a modal WinForms form that returns the clicked button.
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Ookii.Dialogs
{
    public class TaskDialog : Component
    {
        private const int TextWidth = 420;

        public string WindowTitle { get; set; }

        public string MainInstruction { get; set; }

        public string Content { get; set; }

        public string ExpandedInformation { get; set; }

        public TaskDialogIcon MainIcon { get; set; }

        public TaskDialogButtonStyle ButtonStyle { get; set; }

        public Collection<TaskDialogButton> Buttons { get; } = new Collection<TaskDialogButton>();

        public TaskDialogButton ShowDialog()
        {
            return ShowDialog(null);
        }

        public TaskDialogButton ShowDialog(IWin32Window owner)
        {
            if (Buttons.Count == 0)
            {
                throw new InvalidOperationException("A task dialog needs at least one button.");
            }

            TaskDialogButton clicked = null;
            using (var form = new Form())
            {
                form.Text = WindowTitle ?? string.Empty;
                form.FormBorderStyle = FormBorderStyle.FixedDialog;
                form.MaximizeBox = false;
                form.MinimizeBox = false;
                form.ShowInTaskbar = owner == null;
                form.StartPosition = owner == null ? FormStartPosition.CenterScreen : FormStartPosition.CenterParent;

                var left = 12;
                var icon = GetIcon(MainIcon);
                if (icon != null)
                {
                    form.Controls.Add(new PictureBox { Image = icon.ToBitmap(), Location = new Point(12, 12), Size = new Size(32, 32) });
                    left = 56;
                }

                var y = AddLabel(form, MainInstruction, new Font(form.Font.FontFamily, form.Font.Size * 1.25f, FontStyle.Bold), left, 12);
                y = AddLabel(form, Content, form.Font, left, y);
                y = Math.Max(y, left + 4); // below the icon, if any

                var useLinks = ButtonStyle != TaskDialogButtonStyle.Standard;
                var rowButtons = new Collection<Button>();
                foreach (var item in Buttons)
                {
                    var button = new Button { Tag = item };
                    button.Click += (s, e) =>
                    {
                        clicked = (TaskDialogButton)((Button)s).Tag;
                        form.DialogResult = DialogResult.OK;
                    };
                    if (item.ButtonType == ButtonType.Cancel)
                    {
                        form.CancelButton = button;
                    }

                    if (useLinks && item.ButtonType == ButtonType.Custom)
                    {
                        // Command link: a wide, left-aligned button with the note below the text.
                        button.Text = "\u2192 " + item.Text
                            + (string.IsNullOrEmpty(item.CommandLinkNote) ? string.Empty : Environment.NewLine + item.CommandLinkNote);
                        button.TextAlign = ContentAlignment.MiddleLeft;
                        var size = TextRenderer.MeasureText(button.Text, form.Font, new Size(TextWidth - 20, 0), TextFormatFlags.WordBreak);
                        button.SetBounds(left, y, TextWidth, size.Height + 16);
                        form.Controls.Add(button);
                        y += button.Height + 6;
                    }
                    else
                    {
                        button.Text = item.Text;
                        button.Size = new Size(Math.Max(80, TextRenderer.MeasureText(item.Text, form.Font).Width + 20), 26);
                        rowButtons.Add(button);
                    }
                }

                TextBox details = null;
                Button toggle = null;
                if (!string.IsNullOrEmpty(ExpandedInformation))
                {
                    details = new TextBox
                    {
                        Text = ExpandedInformation.Replace("\r\n", "\n").Replace("\n", Environment.NewLine),
                        Multiline = true,
                        ReadOnly = true,
                        ScrollBars = ScrollBars.Vertical,
                        Visible = false
                    };
                    details.SetBounds(left, y, TextWidth, 140);
                    toggle = new Button { Text = "Details einblenden", AutoSize = true };
                    form.Controls.Add(details);
                    form.Controls.Add(toggle);
                }

                var detailsTop = y;
                Action layout = () =>
                {
                    var rowTop = details != null && details.Visible ? detailsTop + details.Height + 12 : detailsTop + 6;
                    var x = left + TextWidth;
                    for (var i = rowButtons.Count - 1; i >= 0; i--)
                    {
                        x -= rowButtons[i].Width;
                        rowButtons[i].Location = new Point(x, rowTop);
                        x -= 8;
                    }

                    if (toggle != null)
                    {
                        toggle.Location = new Point(12, rowTop);
                    }

                    form.ClientSize = new Size(left + TextWidth + 12, rowTop + 26 + 12);
                };
                if (toggle != null)
                {
                    toggle.Click += (s, e) =>
                    {
                        details.Visible = !details.Visible;
                        toggle.Text = details.Visible ? "Details ausblenden" : "Details einblenden";
                        layout();
                    };
                }

                foreach (var button in rowButtons)
                {
                    form.Controls.Add(button);
                }

                layout();
                form.ShowDialog(owner);
            }

            return clicked;
        }

        private static int AddLabel(Form form, string text, Font font, int left, int top)
        {
            if (string.IsNullOrEmpty(text))
            {
                return top;
            }

            var size = TextRenderer.MeasureText(text, font, new Size(TextWidth, 0), TextFormatFlags.WordBreak);
            var label = new Label { Text = text, Font = font, AutoSize = false };
            label.SetBounds(left, top, TextWidth, size.Height + 4);
            form.Controls.Add(label);
            return label.Bottom + 10;
        }

        private static Icon GetIcon(TaskDialogIcon icon)
        {
            switch (icon)
            {
                case TaskDialogIcon.Error: return SystemIcons.Error;
                case TaskDialogIcon.Information: return SystemIcons.Information;
                default: return null; // Custom: the stand-in has no custom icon to show.
            }
        }
    }
}
