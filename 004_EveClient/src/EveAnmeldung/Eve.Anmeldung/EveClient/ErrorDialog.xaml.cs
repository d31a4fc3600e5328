/*
 * Shows an exception in a window, its message in one text box and its full ToString text in
 * another, and closes with a true dialog result when OK is clicked.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace QUANEDEX.Olump
{
    public partial class ErrorDialog : Window
    {        
        #region Properties
        public Exception Exception { get; private set; } 
        #endregion

        #region ctor
        public ErrorDialog(Exception ex, string appTitle)
        {
            // Must run before Init, because it creates the txtInfo and txtDetails boxes that Init
            // writes into.
            InitializeComponent();

            Init(ex);

            Title = appTitle;
        }

        private void Init(Exception ex)
        {
            this.Exception = ex;

            // message
            this.txtInfo.AppendText(ex.Message);

            // exception details
            this.txtDetails.AppendText(ex.ToString());
        }
        #endregion

        // events
        private void btnOk_Click(object sender, RoutedEventArgs e)
        {
            // In WPF, setting DialogResult works only when the window was opened with ShowDialog,
            // which then returns true to the caller.
            this.DialogResult = true;
            Close();
        }
    }
}
