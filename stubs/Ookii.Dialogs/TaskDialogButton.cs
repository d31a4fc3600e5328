// Stand-in for Ookii.Dialogs (WinForms): TaskDialogButton, one button of a TaskDialog (standard type or custom text).
using System;

namespace Ookii.Dialogs
{
    public class TaskDialogButton
    {
        public TaskDialogButton(ButtonType type)
        {
            ButtonType = type;
            Text = DefaultText(type);
        }

        public TaskDialogButton(string text)
        {
            ButtonType = ButtonType.Custom;
            Text = text;
        }

        public ButtonType ButtonType { get; set; }

        public string Text { get; set; }

        public string CommandLinkNote { get; set; }

        private static string DefaultText(ButtonType type)
        {
            switch (type)
            {
                case ButtonType.Custom: return string.Empty;
                case ButtonType.Ok: return "OK";
                case ButtonType.Yes: return "Ja";
                case ButtonType.No: return "Nein";
                case ButtonType.Cancel: return "Abbrechen";
                default: throw new ArgumentOutOfRangeException(nameof(type));
            }
        }
    }
}
