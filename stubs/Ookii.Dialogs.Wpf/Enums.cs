// Stand-in for Ookii.Dialogs.Wpf (compile-time only here): the enums of TaskDialog and TaskDialogButton that the backup tool and the Eve client use.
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
        Standard,
        CommandLinks
    }

    public enum ButtonType
    {
        Ok,
        Yes,
        No,
        Cancel,
        Custom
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
