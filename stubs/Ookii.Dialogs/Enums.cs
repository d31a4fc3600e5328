// Stand-in for Ookii.Dialogs (WinForms): the enums used by TaskDialog, TaskDialogButton and ProgressDialog.
namespace Ookii.Dialogs
{
    public enum TaskDialogIcon
    {
        Custom,
        Warning,
        Error,
        Information,
        Shield
    }

    public enum TaskDialogButtonStyle
    {
        Standard,
        CommandLinks,
        CommandLinksNoIcon
    }

    public enum ButtonType
    {
        Custom,
        Ok,
        Yes,
        No,
        Cancel,
        Retry,
        Close
    }

    public enum ProgressBarStyle
    {
        ProgressBar,
        MarqueeProgressBar,
        None
    }
}
