// Stand-in for the Infragistics WPF controls (compile-time only here): the selected records and cells of a XamDataGrid.
using System.Collections.Generic;

namespace Infragistics.Windows.DataPresenter
{
    public class SelectedItemCollection
    {
        public IList<DataRecord> Records { get; internal set; } = new List<DataRecord>();

        public IList<Cell> Cells { get; internal set; } = new List<Cell>();
    }
}
