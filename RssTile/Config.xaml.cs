/*
 * Lets the user edit the stored feed URL in a dialog. The constructor fills the text box from the
 * shared setting, and OK writes back a changed, non-empty value and has the owning tile reload
 * before closing.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Applications.Sidebar;
using System.Windows.Controls.Primitives;

namespace Rss_Tile
{
    /// <summary>
    /// Interaction logic for Config.xaml
    /// </summary>
    public partial class Config : Window
    {
        private Guid key;
        private ReaderTile _tile;
        public Config(ReaderTile t)
        {
            InitializeComponent();
            _tile = t;
            // Same key as ReaderTile and ReaderFlyout, so all three share one StoreURL setting.
            key = new Guid("A7C99E3C-0B0E-4a49-B698-153A020301CF");
            urlTB.Text = Settings.GetSetting(key, "StoreURL").ToString();
        }

        private void buttonOK_Click(object sender, RoutedEventArgs e)
        {
            // If the text is unchanged or empty, nothing is stored or refreshed, but the dialog
            // still closes.
            if (urlTB.Text != Settings.GetSetting(key, "StoreURL").ToString() && urlTB.Text != string.Empty)
            {
                Settings.StoreSetting(key, "StoreURL", urlTB.Text);
                _tile.UpdateFeed();
            }
            Close();
        }
        public string t
        {
            get
            {
                return "hello";
            }
        }

    }
}
