// Stand-in for the Infragistics WPF controls (compile-time only here): the arguments of XamDataGrid.SelectedItemsChanged.
using System;

namespace Infragistics.Windows.DataPresenter.Events
{
    public class SelectedItemsChangedEventArgs : EventArgs
    {
    }
}
