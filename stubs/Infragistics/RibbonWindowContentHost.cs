// Stand-in for the Infragistics WPF controls (compile-time only here): RibbonWindowContentHost, the content of a ribbon
// window: the ribbon on top, the status bar at the bottom, the content in between.
using System.Windows;
using System.Windows.Controls;

namespace Infragistics.Windows.Ribbon
{
    public class RibbonWindowContentHost : ContentControl
    {
        public static readonly DependencyProperty RibbonProperty = DependencyProperty.Register(
            nameof(Ribbon), typeof(XamRibbon), typeof(RibbonWindowContentHost));

        public static readonly DependencyProperty StatusBarProperty = DependencyProperty.Register(
            nameof(StatusBar), typeof(object), typeof(RibbonWindowContentHost));

        public RibbonWindowContentHost()
        {
            var dock = new FrameworkElementFactory(typeof(DockPanel));
            dock.AppendChild(Presenter(RibbonProperty, Dock.Top));
            dock.AppendChild(Presenter(StatusBarProperty, Dock.Bottom));
            dock.AppendChild(Presenter(ContentProperty, null));
            Template = new ControlTemplate(typeof(RibbonWindowContentHost)) { VisualTree = dock };
        }

        public XamRibbon Ribbon
        {
            get => (XamRibbon)GetValue(RibbonProperty);
            set => SetValue(RibbonProperty, value);
        }

        public object StatusBar
        {
            get => GetValue(StatusBarProperty);
            set => SetValue(StatusBarProperty, value);
        }

        private static FrameworkElementFactory Presenter(DependencyProperty property, Dock? dock)
        {
            var presenter = new FrameworkElementFactory(typeof(ContentPresenter));
            presenter.SetValue(ContentPresenter.ContentProperty, new TemplateBindingExtension(property));
            if (dock != null)
            {
                presenter.SetValue(DockPanel.DockProperty, dock.Value);
            }

            return presenter;
        }
    }
}
