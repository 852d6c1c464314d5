/*
 * Code-behind for a user control holding an empty grid; its XAML names the control mainWdw and
 * wires its Loaded event to this class.
 */
using System.Windows;
using System.Windows.Controls;

namespace Applications.Sidebar
{
    /// <summary>
    /// Interaction logic for UserControl2.xaml
    /// </summary>
    public partial class UserControl2 : System.Windows.Controls.UserControl
    {
        public UserControl2()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The XAML Loaded attribute binds to this name, so renaming it means editing the markup
        /// too; the body does nothing on load.
        /// </summary>
        private void mainWdw_Loaded(object sender, RoutedEventArgs e)
        {

        }
    }
}
