/*
 * Shows transfer progress on a WPF ProgressBar and disables the owning window while a transfer
 * runs. Init sets the maximum, resets the bar, shows it and disables the window; Dispose restores
 * the bar's original visibility and re-enables the window. The SetProgress overloads push a value
 * only when the whole-number percentage changes, which limits UI updates. Updates run through
 * Dispatcher.Invoke at Background priority.
 */
using Quanedex.Common;
using System;
using System.Windows;
using System.Windows.Threading;
using System.Windows.Controls;

namespace QUANEDEX.Olump
{
    class WpfTransferProgress : ITransferProgress
    {
        public ProgressBar ProgressBar { get; private set; }
        public Dispatcher Dispatcher { get { return ProgressBar.Dispatcher; } }
        /// <summary>
        /// The bar's visibility at construction, which Dispose restores.
        /// </summary>
        private Visibility ProgressBarStartVisiblity;
        private bool _initialized = false;
        /// <summary>
        /// The last value pushed by SetProgress, used as the base for the percentage comparison.
        /// </summary>
        private double Value;
        private double MaxValue = 100;

        public WpfTransferProgress(ProgressBar pbar)
        {
            ProgressBar = pbar;
            ProgressBarStartVisiblity = ProgressBar.Visibility;
        }

        public void Init(long maxsize)
        {
            // Invoke blocks the calling thread until the UI thread has run this at Background
            // priority.
            Dispatcher.Invoke(new Action(() =>
            {
                ProgressBar.Maximum = MaxValue = maxsize;
                ProgressBar.Value = Value = 0;
                ProgressBar.Visibility = Visibility.Visible;
                _initialized = true;
                Window.GetWindow(ProgressBar).IsEnabled = false;
            }), DispatcherPriority.Background);
        }

        /// <summary>
        /// Runs without the dispatcher, so it must be called on the UI thread. It does nothing
        /// unless Init has run.
        /// </summary>
        public void Dispose()
        {
            if (_initialized)
            {
                ProgressBar.Visibility = ProgressBarStartVisiblity;
                Window.GetWindow(ProgressBar).IsEnabled = true;
                _initialized = false;
            }
        }

        public bool Initialized
        {
            get { return _initialized; }
        }

        public void ReconnectMsg()
        {
        }

        private bool ValueChanged(double newValue)
        {
            // For example, with MaxValue 200, going from 3 (1%) to 4 (2%) triggers an update,
            // while 4 to 5 (both 2%) does not.
            int oldPercent = (int)Math.Floor(100 * Value / MaxValue);
            int newPercent = (int)Math.Floor(100 * newValue / MaxValue);
            return newPercent != oldPercent;
        }

        public void SetProgress(long size, int rate)
        {
            if (ValueChanged(size))
            {
                Value = size;
                Dispatcher.Invoke(new Action(() =>
                {
                    ProgressBar.Value = size;
                }), DispatcherPriority.Background);
            }
        }

        public void SetProgress(long value)
        {
            if (ValueChanged(value))
            {
                Value = value;
                Dispatcher.Invoke(new Action(() =>
                {
                    ProgressBar.Value = value;
                }), DispatcherPriority.Background);
            }
        }

        public void SetProgress()
        {
            AddProgress(1);
        }

        /// <summary>
        /// Skips the percentage check and leaves Value unchanged, so later SetProgress calls
        /// compare against the last value they set themselves.
        /// </summary>
        public void AddProgress(long value)
        {
            Dispatcher.Invoke(new Action(() =>
            {
                ProgressBar.Value += value;
            }), DispatcherPriority.Background);
        }
    }
}
