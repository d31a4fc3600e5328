// Stand-in for MahApps.Metro (WPF, compile-time only here): MetroAnimatedTabControl, a tab control that animates the
// change of tabs, is a plain WPF tab control.
using System.Windows.Controls;

namespace MahApps.Metro.Controls
{
    public class MetroAnimatedTabControl : TabControl
    {
    }
}
