// Stand-in for Ookii.Dialogs.Wpf (compile-time only here): the enums of TaskDialog and TaskDialogButton that the backup tool uses.
namespace Ookii.Dialogs.Wpf
{
    public enum TaskDialogIcon
    {
        Custom,
        Error,
        Information
    }

    public enum TaskDialogButtonStyle
    {
        Standard
    }

    public enum ButtonType
    {
        Ok,
        Yes,
        No,
        Cancel
    }

    public enum ProgressBarStyle
    {
        None,
        ProgressBar,
        MarqueeProgressBar
    }

    public enum ProgressBarState
    {
        Normal
    }
}
