// Stand-in for the Infragistics WPF controls (compile-time only here): XamRibbon, a menu with the application menu above
// a tab control (XamTabControl) of the ribbon tabs.
using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Windows.Controls;
using Infragistics.Windows.Controls;
using Infragistics.Windows.Ribbon.Events;

namespace Infragistics.Windows.Ribbon
{
    public class XamRibbon : DockPanel
    {
        private readonly Menu _menu = new Menu();
        private readonly XamTabControl _tabControl = new XamTabControl();
        private ApplicationMenu _applicationMenu;

        public XamRibbon()
        {
            SetDock(_menu, Dock.Top);
            Children.Add(_menu);
            Children.Add(_tabControl);
            Tabs.CollectionChanged += Tabs_CollectionChanged;
            _tabControl.SelectionChanged += (s, e) =>
            {
                if (e.OriginalSource == _tabControl)
                {
                    RibbonTabItemSelected?.Invoke(this, new RibbonTabItemSelectedEventArgs(SelectedTab));
                }
            };
        }

        public event EventHandler<RibbonTabItemSelectedEventArgs> RibbonTabItemSelected;

        public ObservableCollection<RibbonTabItem> Tabs { get; } = new ObservableCollection<RibbonTabItem>();

        public ApplicationMenu ApplicationMenu
        {
            get => _applicationMenu;
            set
            {
                _menu.Items.Remove(_applicationMenu);
                _applicationMenu = value;
                if (value != null)
                {
                    _menu.Items.Add(value);
                }
            }
        }

        public RibbonTabItem SelectedTab
        {
            get => (RibbonTabItem)_tabControl.SelectedItem;
            set => _tabControl.SelectedItem = value;
        }

        public bool IsMinimized { get; set; }

        private void Tabs_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    _tabControl.Items.Insert(e.NewStartingIndex, e.NewItems[0]);
                    break;
                case NotifyCollectionChangedAction.Remove:
                    _tabControl.Items.RemoveAt(e.OldStartingIndex);
                    break;
                default:
                    _tabControl.Items.Clear();
                    foreach (var tab in Tabs)
                    {
                        _tabControl.Items.Add(tab);
                    }

                    break;
            }
        }
    }
}
