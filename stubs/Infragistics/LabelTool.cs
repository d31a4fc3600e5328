// Stand-in for the Infragistics WPF controls (compile-time only here): LabelTool, a ribbon label showing its caption.
using System.Windows;
using System.Windows.Controls;

namespace Infragistics.Windows.Ribbon
{
    public class LabelTool : Label
    {
        public static readonly DependencyProperty CaptionProperty = ToolCaption.Register(typeof(LabelTool));

        public string Caption
        {
            get => (string)GetValue(CaptionProperty);
            set => SetValue(CaptionProperty, value);
        }
    }
}
