// Stand-in for the Infragistics WPF controls (compile-time only here): RibbonGroup, a captioned group of tools.
using System.Windows.Controls;
using System.Windows.Markup;

namespace Infragistics.Windows.Ribbon
{
    [ContentProperty(nameof(Items))]
    public class RibbonGroup : GroupBox
    {
        private readonly ItemsControl _items = new ItemsControl();

        public RibbonGroup()
        {
            _items.ItemsPanel = new ItemsPanelTemplate(new System.Windows.FrameworkElementFactory(typeof(WrapPanel)));
            Content = _items;
        }

        public string Caption
        {
            get => Header as string;
            set => Header = value;
        }

        public ItemCollection Items => _items.Items;
    }
}
