/*
 * Shows the feed in the sidebar tile through the Feed XmlDataProvider resource and owns
 * refreshing. The constructor seeds a default URL when none is saved, points the provider at
 * FeedURL and starts a 15-minute background timer. refreshFeed re-fetches asynchronously and spins
 * the refresh image. It runs from the timer, from a click on that image, and from UpdateFeed,
 * which Config calls after saving a new URL.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using Applications.Sidebar;
using System.Windows.Threading;
using System.Windows.Media.Animation;

namespace Rss_Tile
{
    /// <summary>
    /// Interaction logic for ReaderTile.xaml
    /// </summary>
    public partial class ReaderTile : UserControl
    {
        private Guid key;
        public ReaderTile()
        {
            InitializeComponent();
            key = new Guid("A7C99E3C-0B0E-4a49-B698-153A020301CF");
            InitializeComponent();
            // TileBase builds this tile before ReaderFlyout, so on first run the flyout and Config
            // already find this default stored.
            if (Settings.GetSetting(key, "StoreURL") == null)
                Settings.StoreSetting(key, "StoreURL", @"http://newsrss.bbc.co.uk/rss/newsonline_uk_edition/front_page/rss.xml");
            ((XmlDataProvider)this.FindResource("Feed")).Source = FeedURL;
            createTimer();
        }
        private void createTimer()
        {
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

        private void ListBox_MouseUp(object sender, MouseButtonEventArgs e)
        {
            // Marking the left-button release handled stops it from bubbling further up the
            // element tree.
            if (e.ChangedButton == MouseButton.Left)
                e.Handled = true;
        }

        private void Image_MouseUp(object sender, MouseButtonEventArgs e)
        {
            refreshFeed();
            e.Handled = true;
        }
        private void refreshFeed()
        {
            XmlDataProvider _feed = (XmlDataProvider)this.FindResource("Feed");
            _feed.IsAsynchronous = true;
            _feed.Refresh();
            // A fresh transform each time restarts the spin from 0 degrees.
            RotateTransform rt = new RotateTransform(0.0);
            // The rotation pivots at (8,8) in the image's own coordinates.
            rt.CenterX = 8.0;
            rt.CenterY = 8.0;
            // -1080 degrees over 2.5 seconds is three full counter-clockwise turns, ending where
            // it began.
            DoubleAnimation da = new DoubleAnimation(0.0, -1080.0, new Duration(TimeSpan.FromSeconds(2.5)));
            refreshImg.RenderTransform = rt;
            rt.BeginAnimation(RotateTransform.AngleProperty, da);
        }

        public void UpdateFeed()
        {
            ((XmlDataProvider)this.FindResource("Feed")).Source = FeedURL;
            refreshFeed();
        }
        public Uri FeedURL
        {
            get
            {
                //No feed for a stored text that is not a URL.
                Uri feedUrl;
                // If the stored text is not an absolute URI, such as "news", feedUrl stays null
                // and the provider gets a null source.
                Uri.TryCreate(Settings.GetSetting(key, "StoreURL").ToString(), UriKind.Absolute, out feedUrl);
                return feedUrl;
            }
            set
            {
                value.ToString();
            }
        }
    }
}
