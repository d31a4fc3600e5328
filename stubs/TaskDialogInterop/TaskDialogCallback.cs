// Stand-in for TaskDialogInterop: the callback of a shown task dialog, its arguments and the dialog it may steer.
namespace TaskDialogInterop
{
    /// <summary>Returns true to keep the dialog open after a button click.</summary>
    public delegate bool TaskDialogCallback(IActiveTaskDialog dialog, VistaTaskDialogNotificationArgs args, object callbackData);

    public class VistaTaskDialogNotificationArgs
    {
        public VistaTaskDialogNotification Notification { get; internal set; }

        public int ButtonIndex { get; internal set; }

        public string Hyperlink { get; internal set; }
    }

    public interface IActiveTaskDialog
    {
        /// <summary>Clicks the custom button of this index as the user would.</summary>
        void ClickCustomButton(int index);

        /// <summary>Shows the progress bar as a running marquee (or stops it).</summary>
        void SetProgressBarMarquee(bool startMarquee, int speed);
    }
}
