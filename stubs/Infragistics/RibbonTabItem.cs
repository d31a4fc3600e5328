// Stand-in for the Infragistics WPF controls (compile-time only here): RibbonTabItem, a tab whose content is its ribbon
// groups side by side.
using System.Collections.ObjectModel;
using System.Windows.Controls;
using System.Windows.Markup;

namespace Infragistics.Windows.Ribbon
{
    [ContentProperty(nameof(RibbonGroups))]
    public class RibbonTabItem : TabItem
    {
        private readonly StackPanel _groups = new StackPanel { Orientation = Orientation.Horizontal };

        public RibbonTabItem()
        {
            Content = _groups;
            RibbonGroups.CollectionChanged += (s, e) =>
            {
                _groups.Children.Clear();
                foreach (var group in RibbonGroups)
                {
                    _groups.Children.Add(group);
                }
            };
        }

        public ObservableCollection<RibbonGroup> RibbonGroups { get; } = new ObservableCollection<RibbonGroup>();
    }
}
