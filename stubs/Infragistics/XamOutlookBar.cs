// Stand-in for the Infragistics WPF controls (compile-time only here): XamOutlookBar, the navigation bar of groups; here a
// tab control with the group headers at the bottom.
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;

namespace Infragistics.Windows.OutlookBar
{
    [ContentProperty(nameof(Groups))]
    public class XamOutlookBar : TabControl
    {
        public XamOutlookBar()
        {
            TabStripPlacement = Dock.Bottom;
            Groups.CollectionChanged += (s, e) =>
            {
                if (e.Action == NotifyCollectionChangedAction.Add)
                {
                    Items.Insert(e.NewStartingIndex, e.NewItems[0]);
                }
                else
                {
                    Items.Clear();
                    foreach (var group in Groups)
                    {
                        Items.Add(group);
                    }
                }
            };
            SelectionChanged += (s, e) =>
            {
                if (e.OriginalSource == this)
                {
                    SelectedGroupChanged?.Invoke(this, new RoutedEventArgs());
                }
            };
        }

        public event RoutedEventHandler SelectedGroupChanged;

        public ObservableCollection<OutlookBarGroup> Groups { get; } = new ObservableCollection<OutlookBarGroup>();

        public OutlookBarGroup SelectedGroup
        {
            get => (OutlookBarGroup)SelectedItem;
            set => SelectedItem = value;
        }
    }
}
