/*
 * Code-behind for a WPF window that only loads its XAML-defined content.
 */
using System.Windows;

namespace QUANEDEX.Olump
{
    public partial class AppWindow : Window
    {
        public AppWindow()
        {
            InitializeComponent();
        }
    }
}
