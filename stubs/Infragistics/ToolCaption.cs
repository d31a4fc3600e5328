// Stand-in for the Infragistics WPF controls (compile-time only here): the Caption of the ribbon tools, shown as their
// content.
using System;
using System.Windows;
using System.Windows.Controls;

namespace Infragistics.Windows.Ribbon
{
    internal static class ToolCaption
    {
        public static DependencyProperty Register(Type owner)
        {
            return DependencyProperty.Register("Caption", typeof(string), owner, new PropertyMetadata((d, e) => ((ContentControl)d).Content = e.NewValue));
        }
    }
}
