/*
 * Progress window that a worker drives. Start or Start(maxCount) sets the bar mode and the status,
 * AddStep moves the bar, and Finish raises Finished and closes the window with DialogResult set to
 * !IsAborted. SetStatus and Timer_Tick share StatusMessage and StatusMessageDots under lock(this),
 * and the timer appends a growing row of dots to the message. Most bar and label updates go
 * through Dispatcher.Invoke so that they run on the window's thread. While IsRunning is true,
 * closing the window is turned into Abort, so only Finish ends it.
 */
using System;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Threading;

namespace QUANEDEX.Olump
{
    /// <summary>
    /// Interaktionslogik für Progress.xaml
    /// </summary>
    public partial class Progress : Window
    {
        public bool IsAborted { get; private set; }
        public bool IsRunning { get; private set; }

        /// <summary>
        /// Dot count after which the animation starts over, set to 10 in the constructor.
        /// </summary>
        int MaxStatusMessageDots { get; set; }
        int StatusMessageDots { get; set; }
        private string StatusMessage { get; set; }

        // One-second timer that animates the status message
        DispatcherTimer Timer { get; set; }


        public Progress()
        {
            InitializeComponent();

            this.MaxStatusMessageDots = 10;

            this.Timer = new DispatcherTimer();
            this.Timer.Interval = new TimeSpan(0, 0, 1);
            this.Timer.Tick += new EventHandler(Timer_Tick);
        }

        private void Timer_Tick(object sender, EventArgs e)
        {
            lock (this)
            {
                if (string.IsNullOrEmpty(this.StatusMessage)) return;

                // Adds one dot per tick: for message "X" the ticks show "X.", "X..", and so on up
                // to ten dots, then the count resets and the next tick shows "X." again.
                this.lblStatus.Content = string.Format("{0}{1}", this.StatusMessage, new string('.', ++StatusMessageDots));

                if (this.StatusMessageDots >= this.MaxStatusMessageDots)
                    this.StatusMessageDots = 0;
            }
        }

        public event EventHandler Starting;
        public event EventHandler Finished;
        public event EventHandler Aborted;

        public void SetStatus(string message)
        {
            lock (this)
            {
                this.StatusMessage = message;
                // Resetting the dots makes a new message start its animation from one dot.
                this.StatusMessageDots = 0;
            }
            this.Dispatcher.Invoke(new Action(() =>
            {
                this.lblStatus.Content = StatusMessage;
            }));

            this.Timer.Start();
        }

        public void SetInfo(FlowDocument info)
        {
            this.txtInfo.Document = info;
        }


        public void Start()
        {
            this.IsRunning = true;
            // Clears any earlier abort, so DialogResult reflects only this run.
            this.IsAborted = false;

            this.Dispatcher.Invoke(new Action(() =>
            {
                this.pbarProgress.IsIndeterminate = true;
            }));

            this.SetStatus("Daten werden abgearbeitet");

            if (Starting != null)
                Starting(this, new EventArgs());
        }

        public void Start(double maxCount)
        {
            this.IsRunning = true;
            this.IsAborted = false;

            this.Dispatcher.Invoke(new Action(() =>
            {
                this.pbarProgress.Value = 0;
                // Determinate mode: with maxCount 200, fifty AddStep(1) calls fill a quarter of
                // the bar.
                this.pbarProgress.Maximum = maxCount;
                this.pbarProgress.IsIndeterminate = false;
            }));

            this.SetStatus("Daten werden abgearbeitet");

            if (Starting != null)
                Starting(this, new EventArgs());
        }

        public void Finish()
        {
            // Cleared before the close below, otherwise Window_Closing would cancel the close and
            // call Abort.
            this.IsRunning = false;

            if (Finished != null)
                Finished(this, new EventArgs());

            this.Dispatcher.Invoke(new Action(() =>
            {
                // Keeps a DialogResult that is already set, otherwise true unless aborted.
                if (!this.DialogResult.HasValue)
                {
                    this.DialogResult = !this.IsAborted;
                }
                this.Close();
            }));
        }

        public void Abort()
        {
            // Status text changes only on the first abort, but Aborted is raised on every call.
            if (!this.IsAborted)
                this.SetStatus("Vorgang wird abgebrochen");

            this.IsAborted = true;

            if (Aborted != null)
                Aborted(this, new EventArgs());
        }

        public void AddStep(double count)
        {
            this.Dispatcher.Invoke(new Action(() =>
            {
                this.pbarProgress.Value += count;
            }));
        }

        private void btnAbort_Click(object sender, RoutedEventArgs e)
        {
            this.Abort();
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (this.IsRunning)
            {
                // The window stays open; the worker must react to Aborted and call Finish to close
                // it.
                e.Cancel = true;
                Abort();
            }
        }
    }
}
