// Stand-in for the Infragistics WPF controls (compile-time only here): OutlookBarGroup, one group of the navigation bar.
using System.Windows.Controls;

namespace Infragistics.Windows.OutlookBar
{
    public class OutlookBarGroup : TabItem
    {
    }
}
