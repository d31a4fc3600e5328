// Stand-in for the Infragistics WPF controls (compile-time only here): Utilities, the search of the visual tree.
using System;
using System.Windows;
using System.Windows.Media;

namespace Infragistics.Windows
{
    public static class Utilities
    {
        /// <summary>The first element below <paramref name="parent"/> in the visual tree that is of
        /// <paramref name="type"/> (or of a type derived from it, if <paramref name="allowSubclass"/>).</summary>
        public static DependencyObject GetDescendantFromType(DependencyObject parent, Type type, bool allowSubclass)
        {
            for (var i = 0; i < VisualTreeHelper.GetChildrenCount(parent); i++)
            {
                var child = VisualTreeHelper.GetChild(parent, i);
                if (child.GetType() == type || allowSubclass && type.IsInstanceOfType(child))
                {
                    return child;
                }

                var found = GetDescendantFromType(child, type, allowSubclass);
                if (found != null)
                {
                    return found;
                }
            }

            return null;
        }
    }
}
