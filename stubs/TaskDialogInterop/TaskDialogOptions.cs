// Stand-in for TaskDialogInterop: TaskDialogOptions, the settings of a task dialog. The owner (a WPF window in the Eve
// client) is kept as an object: the dialog here is a WinForms form centred on the screen.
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

        public object Owner { get; set; }

        /// <summary>Buttons with these texts replace the common buttons; the callback gets their index.</summary>
        public string[] CustomButtons { get; set; }

        public bool ShowProgressBar { get; set; }

        public bool ExpandedByDefault { get; set; }

        public bool ExpandToFooter { get; set; }

        /// <summary>Calls the callback with <see cref="VistaTaskDialogNotification.Timer"/> about every 200 ms.</summary>
        public bool EnableCallbackTimer { get; set; }

        public object CallbackData { get; set; }

        public TaskDialogCallback Callback { get; set; }
    }
}
