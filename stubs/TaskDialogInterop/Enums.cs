// Stand-in for TaskDialogInterop: the enums of TaskDialogOptions, TaskDialogResult and the callback.
namespace TaskDialogInterop
{
    public enum VistaTaskDialogIcon
    {
        None,
        Warning,
        Error,
        Information,
        Shield
    }

    public enum TaskDialogCommonButtons
    {
        None,
        Close,
        YesNo,
        YesNoCancel,
        OKCancel,
        RetryCancel
    }

    public enum TaskDialogSimpleResult
    {
        None,
        Ok,
        Yes,
        No,
        Cancel,
        Retry,
        Close
    }

    public enum VistaTaskDialogNotification
    {
        DialogConstructed,
        ButtonClicked,
        HyperlinkClicked,
        Timer,
        Destroyed
    }
}
