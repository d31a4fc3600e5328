// Stand-in for the Infragistics WPF controls (compile-time only here): the arguments of XamDataGrid.RecordsDeleting.
using System.ComponentModel;

namespace Infragistics.Windows.DataPresenter.Events
{
    public class RecordsDeletingEventArgs : CancelEventArgs
    {
        public RecordsDeletingEventArgs(DataRecord[] records)
        {
            Records = records;
        }

        public DataRecord[] Records { get; }

        public bool DisplayPromptMessage { get; set; } = true;

        public bool Handled { get; set; }
    }
}
