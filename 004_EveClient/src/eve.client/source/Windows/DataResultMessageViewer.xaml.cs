/*
 * Shows a caller-supplied FlowDocument in txtInfo and closes with DialogResult true when OK is
 * clicked.
 */
using System.Windows;
using System.Windows.Documents;

namespace QUANEDEX.Olump
{
    /// <summary>
    /// Interaktionslogik für "DataResultMessageViewer.xaml"
    /// </summary>
    public partial class DataResultMessageViewer : Window
    {
        public DataResultMessageViewer(FlowDocument info)
        {
            InitializeComponent();
            txtInfo.Document = info;
        }

        private void btnOk_Click(object sender, RoutedEventArgs e)
        {
            // The true DialogResult is returned to a ShowDialog caller.
            DialogResult = true;
            Close();
        }

    }
}
