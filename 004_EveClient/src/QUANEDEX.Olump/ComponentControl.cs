using System.Windows.Controls;
using System.Windows.Markup;

namespace QUANEDEX.Olump
{
    /// <summary>
    /// Ein Steuerelement, dessen XAML (x:Class) dieser Konstruktor lädt: die Listen- und Menüband-Steuerelemente der
    /// Datenansichten und die Seiten des Zertifizierungsantrags bestehen nur aus ihrem XAML.
    /// </summary>
    public class ComponentControl : UserControl
    {
        public ComponentControl()
        {
            (this as IComponentConnector)?.InitializeComponent();
        }
    }
}
