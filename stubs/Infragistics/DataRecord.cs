// Stand-in for the Infragistics WPF controls (compile-time only here): DataRecord, one row of a XamDataGrid.
namespace Infragistics.Windows.DataPresenter
{
    public class DataRecord
    {
        public DataRecord(object dataItem)
        {
            DataItem = dataItem;
        }

        public object DataItem { get; }

        public override bool Equals(object obj) => obj is DataRecord other && Equals(other.DataItem, DataItem);

        public override int GetHashCode() => DataItem?.GetHashCode() ?? 0;
    }
}
