// Stand-in for the Infragistics WPF controls (compile-time only here): XamTabControl, a tab control; the content after its
// tab headers (PostTabItemContent) is kept but not shown.
using System.Windows.Controls;

namespace Infragistics.Windows.Controls
{
    public class XamTabControl : TabControl
    {
        public object PostTabItemContent { get; set; }
    }
}
