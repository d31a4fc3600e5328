// Stand-in for TaskDialogInterop: the enums of TaskDialogOptions, TaskDialogResult and the callback.
namespace TaskDialogInterop
{
    public enum VistaTaskDialogIcon
    {
        None,
        Error,
        Information
    }

    public enum TaskDialogCommonButtons
    {
        None,
        Close,
        YesNo
    }

    public enum TaskDialogSimpleResult
    {
        None,
        Ok,
        Yes,
        No,
        Cancel,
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
