// Stand-in for the Infragistics WPF controls (compile-time only here): FieldLayout, the columns of a XamDataGrid for the
// records of one type (Key); here the grid makes its columns from the properties of the records.
namespace Infragistics.Windows.DataPresenter
{
    public class FieldLayout
    {
        public object Key { get; set; }
    }
}
