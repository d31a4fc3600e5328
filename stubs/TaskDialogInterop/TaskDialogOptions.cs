// Stand-in for TaskDialogInterop: TaskDialogOptions, the settings of a task dialog.
namespace TaskDialogInterop
{
    public class TaskDialogOptions
    {
        public string Title { get; set; }

        public string MainInstruction { get; set; }

        public string Content { get; set; }

        public string ExpandedInfo { get; set; }

        public VistaTaskDialogIcon MainIcon { get; set; }

        public TaskDialogCommonButtons CommonButtons { get; set; }

        public bool AllowDialogCancellation { get; set; }
    }
}
