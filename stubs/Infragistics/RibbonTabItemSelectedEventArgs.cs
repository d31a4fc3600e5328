// Stand-in for the Infragistics WPF controls (compile-time only here): the arguments of XamRibbon.RibbonTabItemSelected.
using System;

namespace Infragistics.Windows.Ribbon.Events
{
    public class RibbonTabItemSelectedEventArgs : EventArgs
    {
        public RibbonTabItemSelectedEventArgs(RibbonTabItem newSelectedRibbonTabItem)
        {
            NewSelectedRibbonTabItem = newSelectedRibbonTabItem;
        }

        public RibbonTabItem NewSelectedRibbonTabItem { get; }
    }
}
