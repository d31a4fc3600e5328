// Stand-in for TaskDialogInterop: the enums of TaskDialogOptions and TaskDialogResult.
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
}
