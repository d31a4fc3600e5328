// Stand-in for the Infragistics WPF controls (compile-time only here): ApplicationMenu, the ribbon's file menu: its tools,
// then, below a separator, the recent items.
using System.Collections.ObjectModel;
using System.Windows.Controls;

namespace Infragistics.Windows.Ribbon
{
    public class ApplicationMenu : MenuItem
    {
        private readonly Separator _separator = new Separator();

        public ApplicationMenu()
        {
            Header = "Datei";
            RecentItems.CollectionChanged += (s, e) =>
            {
                while (Items.Contains(_separator))
                {
                    Items.RemoveAt(Items.Count - 1);
                }

                if (RecentItems.Count != 0)
                {
                    Items.Add(_separator);
                    foreach (var item in RecentItems)
                    {
                        Items.Add(item);
                    }
                }
            };
        }

        public ObservableCollection<object> RecentItems { get; } = new ObservableCollection<object>();
    }
}
