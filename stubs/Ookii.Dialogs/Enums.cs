// Stand-in for Ookii.Dialogs (WinForms): the enums used by TaskDialog, TaskDialogButton and ProgressDialog.
namespace Ookii.Dialogs
{
    public enum TaskDialogIcon
    {
        Custom,
        Warning,
        Error,
        Information
    }

    public enum TaskDialogButtonStyle
    {
        Standard,
        CommandLinks
    }

    public enum ButtonType
    {
        Custom,
        Ok,
        Yes,
        No,
        Cancel,
        Close
    }

    public enum ProgressBarStyle
    {
        ProgressBar,
        MarqueeProgressBar,
        None
    }
}
