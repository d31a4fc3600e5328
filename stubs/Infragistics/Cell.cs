// Stand-in for the Infragistics WPF controls (compile-time only here): Cell, one cell of a XamDataGrid and its record.
namespace Infragistics.Windows.DataPresenter
{
    public class Cell
    {
        public Cell(DataRecord record)
        {
            Record = record;
        }

        public DataRecord Record { get; }
    }
}
