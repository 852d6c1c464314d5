/*
 * Shows the feed in the flyout through the FFeed XmlDataProvider resource. The constructor points
 * the provider at the stored URL, then starts a background timer that re-fetches every 15 minutes.
 * A left click on an item's text opens its link. Only ReaderTile is told about URL changes from
 * Config, so this provider keeps the source it read at construction.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using Applications.Sidebar;
using System.Xml;
using System.Diagnostics;
using System.Windows.Threading;

namespace Rss_Tile
{
    /// <summary>
    /// Interaction logic for ReaderFlyout.xaml
    /// </summary>
    public partial class ReaderFlyout : UserControl
    {
        private Guid key;
        private XmlDataProvider _feed;

        public ReaderFlyout()
        {
            InitializeComponent();
            key = new Guid("A7C99E3C-0B0E-4a49-B698-153A020301CF");
            _feed = (XmlDataProvider)this.FindResource("FFeed");
            Object o = Settings.GetSetting(key, "StoreURL");
            Uri source;
            // The setting must be a string that parses as an absolute URI. Otherwise the
            // provider's source is left unchanged.
            if (o != null && o.GetType() == typeof(string) && Uri.TryCreate(o.ToString(), UriKind.Absolute, out source))
            {
                _feed.Source = source;
            }
            createTimer();
        }
        private void createTimer()
        {
            // Background priority lets ticks wait behind input and rendering work on the UI
            // thread.
            DispatcherTimer autoRefresh = new DispatcherTimer(DispatcherPriority.Background);
            autoRefresh.Interval = TimeSpan.FromMinutes(15.0);
            autoRefresh.IsEnabled = true;
            autoRefresh.Tick += new EventHandler(autoRefresh_Tick);
            autoRefresh.Start();
        }
        private void autoRefresh_Tick(object sender, EventArgs e)
        {
            refreshFeed();
        }
        private void refreshFeed()
        {
            // Asynchronous loading keeps the download from blocking the UI thread.
            _feed.IsAsynchronous = true;
            _feed.Refresh();
        }

        private void TextBlock_MouseUp(object sender, MouseButtonEventArgs e)
        {
            if (e.ChangedButton == MouseButton.Left)
            {
                // The TextBlock's Tag must hold an XmlElement or this cast throws. Its inner text
                // is taken as the link.
                XmlElement node = (XmlElement)((TextBlock)sender).Tag;
                string link = node.InnerText;
                Uri target;
                // Only absolute http or https URIs are launched. Text such as a relative path or a
                // mailto link is ignored.
                if (Uri.TryCreate(link, UriKind.Absolute, out target)
                    && (target.Scheme == Uri.UriSchemeHttp || target.Scheme == Uri.UriSchemeHttps))
                {
                    Process.Start(link);
                }
            }
        }

    }
}
