// Stand-in for Ookii.Dialogs (WinForms): the enums used by TaskDialog, TaskDialogButton and ProgressDialog.
namespace Ookii.Dialogs
{
    public enum TaskDialogIcon
    {
        Custom,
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
        Cancel
    }

    public enum ProgressBarStyle
    {
        ProgressBar,
        MarqueeProgressBar
    }
}
