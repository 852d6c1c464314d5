/*
 * Drives the small sidebar weather view. Refresh spins the refresh icon, restarts the 15-minute
 * timer, disables the button and runs CheckWeather on a thread-pool thread. CheckWeather downloads
 * the feed for the stored Location and unit. When no location is set or the download or parsing
 * fails, it falls back to the XML cached under ForecastCache; each fresh download is written back
 * to that cache. A usable document is installed into AccuWeather on the UI thread, and UpdateInfo
 * is then queued there to stop the spin, re-enable the button and show current data, day-1
 * forecast data or an error state, depending on the age of LastCheck.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Xml;
using System.Net;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using System.Net.NetworkInformation;

namespace AccuWeatherTile.Controls
{
  /// <summary>
  /// Interaction logic for SidebarContent.xaml
  /// </summary>
  public partial class SidebarContent : UserControl
  {
    public SidebarContent()
    {
      InitializeComponent();

      updateTimer.Interval = TimeSpan.FromMinutes( 15 );
      updateTimer.Tick += OnUpdateTimerTick;
      updateTimer.Start();
    }

    #region Vars
    /// <summary>
    /// A DispatcherTimer ticks on the dispatcher of the thread that creates it, so
    /// OnUpdateTimerTick runs on the UI thread.
    /// </summary>
    private DispatcherTimer updateTimer = new DispatcherTimer();
    private string localName;
    private Storyboard refreshStoryboard;
    #endregion

    #region Delegates
    private delegate void UpdateInfoDelegate();
    /// <summary>
    /// Used with BeginInvoke in Refresh to run CheckWeather off the UI thread.
    /// </summary>
    private delegate void CheckWeatherDelegate();
    #endregion

    private void OnUpdateTimerTick(object sender, EventArgs e)
    {
      Refresh();
    }

    /// <summary>
    /// Runs on a worker thread, so it reaches UI and AccuWeather state only through Dispatcher
    /// calls.
    /// </summary>
    private void CheckWeather()
    {
      string location = Applications.Sidebar.Settings.GetSetting( Tile.Guid, "Location" ) as string;
      int unit = 0;
      // The unit is 1 only when IsMetric holds a boxed true; a missing or non-bool setting gives
      // 0.
      if ( Applications.Sidebar.Settings.GetSetting( Tile.Guid, "IsMetric" ) as bool? == true )
      {
        unit = 1;
      }

      XmlDocument doc;

      if ( location != null )
      {
        try
        {

          doc = new XmlDocument();
          XmlReaderSettings readerSettings = new XmlReaderSettings();
          // Ignore lets a feed that carries a DOCTYPE load without error, and its DTD is not
          // processed.
          readerSettings.DtdProcessing = DtdProcessing.Ignore;
          using ( XmlReader reader = XmlReader.Create( String.Format(
            "http://evnovan.accu-weather.com/widget/evnovan/weather-data.asp?location={0}&metric={1}", location, unit ), readerSettings ) )
          {
            doc.Load( reader );
          }
        }
        catch (WebException)
        {
          doc = null;
        }
        catch (XmlException)
        {
          doc = null;
        }
      }
      else
        doc = null;

      if ( doc == null )
      {
        if ( Applications.Sidebar.Settings.GetSetting( Tile.Guid, "ForecastCache" ) != null )
        {
          doc = new XmlDocument();
          // With a null resolver, LoadXml does not fetch external references named in the cached
          // text.
          doc.XmlResolver = null;
          doc.LoadXml( Applications.Sidebar.Settings.GetSetting( Tile.Guid, "ForecastCache" ) as string );
        }
      }
      else
      {
        // Save cache
        Applications.Sidebar.Settings.StoreSetting( Tile.Guid, "ForecastCache", doc.InnerXml );
      }

      if ( doc != null )
      {
        // The flyout reads the feed on the UI thread, so the feed is swapped there as a whole.
        Dispatcher.Invoke( new Action( delegate
        {
          AccuWeather.feed = doc;
          AccuWeather.accuns = new XmlNamespaceManager( doc.NameTable );
          // Registers the aw prefix that every XPath query in AccuWeather depends on.
          AccuWeather.accuns.AddNamespace( "aw", "http://www.accuweather.com" );

          // Stamped whether doc came from the network or from ForecastCache.
          AccuWeather.LastCheck = DateTime.Now;
        } ) );
      }

      // Queued even when no document was found, so in every case that reaches this line the spin
      // stops, the button is re-enabled and UpdateInfo can show the error state.
      Dispatcher.BeginInvoke( System.Windows.Threading.DispatcherPriority.Normal, new UpdateInfoDelegate( UpdateInfo ) );
    }

    /// <summary>
    /// Picks one of three displays by data age. Less than 15 minutes since LastCheck shows current
    /// conditions. Older data checked earlier today shows forecast day 1 with the offline marker.
    /// Anything else, including no feed, clears the labels and shows the error box. For example, a
    /// LastCheck at 09:00 viewed at 09:20 on the same day takes the middle branch.
    /// </summary>
    private void UpdateInfo()
    {
      ( RefreshButton.RenderTransform as RotateTransform ).BeginAnimation( RotateTransform.AngleProperty, null );
      RefreshButtonBody.IsEnabled = true;

      if ( AccuWeather.feed != null )
      {
        if ( ( DateTime.Now - AccuWeather.LastCheck ) < TimeSpan.FromMinutes( 15 ) )
        {
          WeatherImage.Source = Tile.GetSmallImage(AccuWeather.GetIconCode(0, false));
          TemperatureLbl.Content = AccuWeather.GetLowTemperature(0, false) + "°";
          // Passes night as true, which GetShortDescription ignores for day 0.
          WeatherImage.ToolTip = DescriptionLabel.Text = AccuWeather.GetShortDescription(0, true);

          CityNameLabel.Content = AccuWeather.City;
          ErrorBox.Visibility = Visibility.Hidden;
          OfflineImage.Visibility = Visibility.Hidden;
        }
        else
        {
          if (DateTime.Today <= AccuWeather.LastCheck.Date)
          {
            int i = 1;

            // The daytime half is shown before day 1's sunset and the nighttime half after it.
            // When day 1 is missing, GetSunset returns DateTime.MinValue, so this comparison is
            // false and the night branch runs.
            if (DateTime.Now < AccuWeather.GetSunset(i))
            {
              WeatherImage.Source = Tile.GetSmallImage(AccuWeather.GetIconCode(i, false));
              // Shows a range in the form low...high°, for example 12...19°.
              TemperatureLbl.Content = AccuWeather.GetLowTemperature(i, false) + "..." + AccuWeather.GetHighTemperature(i, false) + "°";
              WeatherImage.ToolTip = DescriptionLabel.Text = AccuWeather.GetShortDescription(i, false);
            }
            else
            {
              WeatherImage.Source = Tile.GetSmallImage(AccuWeather.GetIconCode(i, true));
              TemperatureLbl.Content = AccuWeather.GetLowTemperature(i, true) + "..." + AccuWeather.GetHighTemperature(i, true) + "°";
              WeatherImage.ToolTip = DescriptionLabel.Text = AccuWeather.GetShortDescription(i, true);
            }

            // Uses the stored local name, whereas the fresh-data branch shows the feed's City.
            CityNameLabel.Content = AccuWeather.LocalCityName;
            ErrorBox.Visibility = Visibility.Hidden;
            OfflineImage.Visibility = Visibility.Visible;
          }
          else
          {
            WeatherImage.Source = null;
            WeatherImage.ToolTip = CityNameLabel.Content = TemperatureLbl.Content = DescriptionLabel.Text = null;
            ErrorBox.Visibility = Visibility.Visible;
            OfflineImage.Visibility = Visibility.Visible;
          }
        }
      }
      else
      {
        WeatherImage.Source = null;
        WeatherImage.ToolTip = CityNameLabel.Content = TemperatureLbl.Content = DescriptionLabel.Text = null;
        ErrorBox.Visibility = Visibility.Visible;
        OfflineImage.Visibility = Visibility.Visible;
      }
    }

    /// <summary>
    /// Called from the timer, the button and Loaded. The button stays disabled until UpdateInfo
    /// runs, so it cannot start a second refresh while one is in progress.
    /// </summary>
    public void Refresh()
    {
      // Spins from 0 to -360 degrees once a second until UpdateInfo clears the animation by
      // passing null.
      DoubleAnimation spin = new DoubleAnimation( 0, -360, new Duration( TimeSpan.FromSeconds( 1 ) ) );
      spin.RepeatBehavior = RepeatBehavior.Forever;
      ( RefreshButton.RenderTransform as RotateTransform ).BeginAnimation( RotateTransform.AngleProperty, spin );

      // Restarting resets the interval, so a manual refresh pushes the next automatic one a full
      // 15 minutes away.
      updateTimer.Stop();
      updateTimer.Start();

      RefreshButtonBody.IsEnabled = false;

      CheckWeatherDelegate del = new CheckWeatherDelegate(CheckWeather);
      // Returns at once; CheckWeather runs on a thread-pool thread, and nothing waits for it.
      del.BeginInvoke( null, null );
    }

    private void RefreshButtonBody_Click(object sender, RoutedEventArgs e)
    {
      Refresh();
    }

    /// <summary>
    /// Sets the layout and translated texts, then triggers the first refresh so that data appears
    /// without waiting for the timer.
    /// </summary>
    private void UserControl_Loaded(object sender, RoutedEventArgs e)
    {
      SetLayout();

      ErrorBox.Text = International.Translate( "Sidebar", "NAHint" );
      OfflineImage.ToolTip = International.Translate( "Sidebar", "OfflineToolTip" );

      refreshStoryboard = FindResource( "OnRefresh" ) as Storyboard;

      RefreshButton.ToolTip = International.Translate( "Sidebar", "RefreshButtonToolTip" );

      RefreshButtonBody_Click( this, new RoutedEventArgs() );
    }

    /// <summary>
    /// Sizes the controls from the IsLarge setting. The large sizes are the small ones scaled by
    /// 18/13, for example 16 × 18/13 ≈ 22.15 and 50 × 18/13 ≈ 69.23. The description label is
    /// hidden in large mode.
    /// </summary>
    public void SetLayout()
    {
      if ( Applications.Sidebar.Settings.GetSetting( Tile.Guid, "IsLarge" ) as bool? == true )
      {
        RefreshButton.Width = RefreshButton.Height = 22.153846153846153;
        RefreshButtonBody.Margin = new Thickness( 0, 4, 5, 0 );
        WeatherImage.Width = 69.23076923076923;
        WeatherImage.Height = 44.30769230769231;
        DescriptionLabel.Visibility = Visibility.Collapsed;
        TemperatureLbl.FontSize = 24;
        CityNameLabel.FontSize = 18;
      }
      else
      {
        RefreshButton.Width = RefreshButton.Height = 16;
        RefreshButtonBody.Margin = new Thickness( 0, 4, 8, 0 );
        WeatherImage.Width = 50;
        WeatherImage.Height = 32;
        DescriptionLabel.Visibility = Visibility.Visible;
        TemperatureLbl.FontSize = 14;
        CityNameLabel.FontSize = 14;
      }
    }
  }
}
