// Stand-in for Ookii.Dialogs.Wpf (compile-time only here): TaskDialogButton, one standard or custom button of a TaskDialog
// (with the note shown below its text as a command link).
using System;

namespace Ookii.Dialogs.Wpf
{
    public class TaskDialogButton
    {
        private readonly string _text;

        public TaskDialogButton(ButtonType type)
        {
            ButtonType = type;
        }

        public TaskDialogButton(string text)
        {
            ButtonType = ButtonType.Custom;
            _text = text;
        }

        public ButtonType ButtonType { get; }

        public string CommandLinkNote { get; set; }

        public bool ElevationRequired { get; set; }

        public bool Default { get; set; }

        public string Text
        {
            get
            {
                switch (ButtonType)
                {
                    case ButtonType.Custom: return _text;
                    case ButtonType.Ok: return "OK";
                    case ButtonType.Yes: return "Ja";
                    case ButtonType.No: return "Nein";
                    case ButtonType.Cancel: return "Abbrechen";
                    default: throw new ArgumentOutOfRangeException(nameof(ButtonType));
                }
            }
        }

        internal TaskDialog Owner { get; set; }

        /// <summary>
        /// Clicks the button as the user would: the dialog raises <see cref="TaskDialog.ButtonClicked"/> and closes unless a
        /// handler cancels.
        /// </summary>
        public void Click()
        {
            Owner?.OnButtonClicked(this);
        }
    }

    public class TaskDialogItemClickedEventArgs : System.ComponentModel.CancelEventArgs
    {
        public TaskDialogItemClickedEventArgs(TaskDialogButton item)
        {
            Item = item;
        }

        public TaskDialogButton Item { get; }
    }
}
