// Stand-in for TaskDialogInterop: TaskDialogResult, which button closed the dialog.
namespace TaskDialogInterop
{
    public class TaskDialogResult
    {
        public TaskDialogResult(TaskDialogSimpleResult result)
        {
            Result = result;
        }

        public TaskDialogSimpleResult Result { get; }
    }
}
