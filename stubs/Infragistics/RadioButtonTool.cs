// Stand-in for the Infragistics WPF controls (compile-time only here): RadioButtonTool, a ribbon radio button showing its caption.
using System.Windows;
using System.Windows.Controls;

namespace Infragistics.Windows.Ribbon
{
    public class RadioButtonTool : RadioButton
    {
        public static readonly DependencyProperty CaptionProperty = ToolCaption.Register(typeof(RadioButtonTool));

        public string Caption
        {
            get => (string)GetValue(CaptionProperty);
            set => SetValue(CaptionProperty, value);
        }
    }
}
