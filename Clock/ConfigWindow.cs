/*
 * Code-behind for a window that stacks two named text blocks above a named list box, all built
 * from its XAML.
 */
using System.Windows;
using System.Windows.Controls;

namespace Applications.Sidebar
{
    /// <summary>
    /// Interaction logic for ConfigWindow.xaml
    /// </summary>
    public partial class ConfigWindow : System.Windows.Window
    {
        public ConfigWindow()
        {
            InitializeComponent();
        }
    }
}
