// Stand-in for the Infragistics WPF controls (compile-time only here): XamRibbonWindow, the window that hosts a ribbon,
// is a plain WPF window; its RibbonWindowContentHost lays out ribbon, content and status bar.
using System.Windows;

namespace Infragistics.Windows.Ribbon
{
    public class XamRibbonWindow : Window
    {
    }
}
