// Stand-in for Ookii.Dialogs.Wpf (compile-time only here): TaskDialog, shown as a modal WPF window with the texts, an
// optional progress bar and the buttons; returns the clicked button.
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace Ookii.Dialogs.Wpf
{
    public class TaskDialog : Component
    {
        private Window _window;
        private TextBlock _content;
        private ProgressBar _progressBar;
        private TaskDialogButton _result;
        private string _contentText;
        private int _progressBarValue;
        private ProgressBarStyle _progressBarStyle = ProgressBarStyle.None;

        public string WindowTitle { get; set; }

        public string MainInstruction { get; set; }

        public string Content
        {
            get => _contentText;
            set
            {
                _contentText = value;
                if (_content != null)
                {
                    _content.Text = value;
                }
            }
        }

        public string ExpandedInformation { get; set; }

        public TaskDialogIcon MainIcon { get; set; }

        public TaskDialogButtonStyle ButtonStyle { get; set; }

        public bool AllowDialogCancellation { get; set; }

        public bool CenterParent { get; set; }

        public int ProgressBarMinimum { get; set; }

        public int ProgressBarMaximum { get; set; } = 100;

        public ProgressBarState ProgressBarState { get; set; }

        public ProgressBarStyle ProgressBarStyle
        {
            get => _progressBarStyle;
            set
            {
                _progressBarStyle = value;
                if (_progressBar != null)
                {
                    _progressBar.IsIndeterminate = value == ProgressBarStyle.MarqueeProgressBar;
                }
            }
        }

        public int ProgressBarValue
        {
            get => _progressBarValue;
            set
            {
                _progressBarValue = value;
                if (_progressBar != null)
                {
                    _progressBar.Value = value;
                }
            }
        }

        public Collection<TaskDialogButton> Buttons { get; } = new Collection<TaskDialogButton>();

        /// <summary>Raised once the dialog is shown.</summary>
        public event EventHandler Created;

        public event EventHandler<TaskDialogItemClickedEventArgs> ButtonClicked;

        public TaskDialogButton ShowDialog(Window owner)
        {
            var panel = new StackPanel { Margin = new Thickness(12), Width = 420 };
            var icon = MainIcon == TaskDialogIcon.Custom ? string.Empty : MainIcon == TaskDialogIcon.Error ? "\u26D4 " : "\u2139 ";
            panel.Children.Add(new TextBlock { Text = icon + MainInstruction, FontSize = 16, TextWrapping = TextWrapping.Wrap });
            _content = new TextBlock { Text = Content, TextWrapping = TextWrapping.Wrap, Margin = new Thickness(0, 8, 0, 0) };
            panel.Children.Add(_content);
            if (ProgressBarStyle != ProgressBarStyle.None)
            {
                _progressBar = new ProgressBar { Minimum = ProgressBarMinimum, Maximum = ProgressBarMaximum, Value = ProgressBarValue, Height = 18, Margin = new Thickness(0, 8, 0, 0) };
                ProgressBarStyle = ProgressBarStyle;
                panel.Children.Add(_progressBar);
            }

            if (!string.IsNullOrEmpty(ExpandedInformation))
            {
                panel.Children.Add(new Expander { Header = "Details", Content = new TextBox { Text = ExpandedInformation, IsReadOnly = true, MaxHeight = 160 } });
            }

            var commandLinks = ButtonStyle == TaskDialogButtonStyle.CommandLinks;
            var row = new StackPanel { Orientation = commandLinks ? Orientation.Vertical : Orientation.Horizontal, HorizontalAlignment = commandLinks ? HorizontalAlignment.Stretch : HorizontalAlignment.Right, Margin = new Thickness(0, 12, 0, 0) };
            foreach (var item in Buttons)
            {
                item.Owner = this;
                var text = ButtonStyle == TaskDialogButtonStyle.CommandLinks && item.CommandLinkNote != null ? item.Text + "\n" + item.CommandLinkNote : item.Text;
                var button = new Button { Content = new TextBlock { Text = text, TextWrapping = TextWrapping.Wrap }, MinWidth = 80, Margin = new Thickness(8, 0, 0, 0), IsCancel = item.ButtonType == ButtonType.Cancel, IsDefault = item.Default };
                button.Click += (s, e) => item.Click();
                row.Children.Add(button);
            }

            panel.Children.Add(row);
            _window = new Window
            {
                Title = WindowTitle ?? string.Empty,
                Content = panel,
                SizeToContent = SizeToContent.WidthAndHeight,
                ResizeMode = ResizeMode.NoResize,
                Owner = owner,
                WindowStartupLocation = CenterParent && owner != null ? WindowStartupLocation.CenterOwner : WindowStartupLocation.CenterScreen,
            };
            _window.ContentRendered += (s, e) => Created?.Invoke(this, EventArgs.Empty);
            _window.Closing += (s, e) =>
            {
                // Closing the window counts as the cancel button, and only where the dialog allows cancelling.
                var cancel = Buttons.FirstOrDefault(x => x.ButtonType == ButtonType.Cancel);
                if (_result == null && (!AllowDialogCancellation || cancel != null && !Raise(cancel)))
                {
                    e.Cancel = true;
                }
            };
            _result = null;
            _window.ShowDialog();
            _window = null;
            _content = null;
            _progressBar = null;
            return _result;
        }

        internal void OnButtonClicked(TaskDialogButton button)
        {
            if (_window != null && Raise(button))
            {
                _result = button;
                _window.Close();
            }
        }

        private bool Raise(TaskDialogButton button)
        {
            var args = new TaskDialogItemClickedEventArgs(button);
            ButtonClicked?.Invoke(this, args);
            return !args.Cancel;
        }
    }
}
