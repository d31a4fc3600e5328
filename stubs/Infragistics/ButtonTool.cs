// Stand-in for the Infragistics WPF controls (compile-time only here): ButtonTool, a ribbon button showing its caption.
using System.Windows;
using System.Windows.Controls;

namespace Infragistics.Windows.Ribbon
{
    public class ButtonTool : Button
    {
        public static readonly DependencyProperty CaptionProperty = ToolCaption.Register(typeof(ButtonTool));

        public string Caption
        {
            get => (string)GetValue(CaptionProperty);
            set => SetValue(CaptionProperty, value);
        }
    }
}
