/*
 * Fills the flyout from the shared AccuWeather feed each time the control loads. The same age test
 * as the sidebar chooses the header. It shows current conditions when LastCheck is under 15
 * minutes old, and forecast day 1 with a Today or Tonight prefix when the data is older but from
 * today. Otherwise it shows an offline image and not-available text. When the header has data, six
 * forecast icons receive daytime and nighttime values and links for days 1 to 3, and the control
 * is 200 units tall. Without a feed, the forecast panel collapses and the height shrinks by the
 * panel's height. The hosting window is then sized 20 units taller than the control.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Diagnostics;
using System.Windows.Media.Imaging;
using System.Globalization;
using System.Xml;

namespace AccuWeatherTile.Controls
{
  /// <summary>
  /// Interaction logic for FlyoutContent.xaml
  /// </summary>
  public partial class FlyoutContent : UserControl
  {
    private XmlDocument doc = new XmlDocument();

    public FlyoutContent()
    {
      InitializeComponent();
    }

    /// <summary>
    /// Runs on the UI thread, where SidebarContent swaps the feed, so it reads one whole document.
    /// </summary>
    private void UserControl_Loaded(object sender, RoutedEventArgs e)
    {
      VisitAccuLabel.Content = International.Translate( "Flyout", "Banner" );

      bool success = false;
      if ( AccuWeather.feed != null )
      {
        // Used as the header tooltip and added as the last line of each forecast icon's long
        // description.
        string infoString = International.Translate( "Flyout", "MoreInfo" );

        if ( ( DateTime.Now - AccuWeather.LastCheck ) < TimeSpan.FromMinutes( 15 ) )
        {
          NowImage.Source = Tile.GetBigImage( AccuWeather.GetIconCode( 0, false ) );
          CityNameLabel.Content = AccuWeather.City;
          TemperatureLbl.Content = AccuWeather.GetLowTemperature( 0, false ) + "°";
          // Passes night as false, unlike the sidebar; for day 0 both give the same text.
          DescriptionLabel.Text = AccuWeather.GetShortDescription( 0, false );
          NowImage.ToolTip = infoString;

          success = true;
        }
        else
        {
          if ( DateTime.Today <= AccuWeather.LastCheck.Date )
          {
            // Chooses day 1's daytime or nighttime data by comparing now with day 1's sunset, as
            // the sidebar does.
            if ( DateTime.Now < AccuWeather.GetSunset( 1 ) )
            {
              NowImage.Source =
                Tile.GetBigImage( AccuWeather.GetIconCode( 1, false ) );
              TemperatureLbl.Content =
                AccuWeather.GetLowTemperature( 1, false ) + "..." + AccuWeather.GetHighTemperature( 1, false ) + "°";
              DescriptionLabel.Text = International.Translate( "Flyout", "Today" ) + " " +
                                      AccuWeather.GetShortDescription( 1, false );
            }
            else
            {
              NowImage.Source = Tile.GetBigImage( AccuWeather.GetIconCode( 1, true ) );
              TemperatureLbl.Content =
                AccuWeather.GetLowTemperature( 1, true ) + "..." + AccuWeather.GetHighTemperature( 1, true ) + "°";
              DescriptionLabel.Text = International.Translate( "Flyout", "Tonight" ) + " " +
                                      AccuWeather.GetShortDescription( 1, true );
            }

            CityNameLabel.Content = AccuWeather.City;
            NowImage.ToolTip = International.Translate( "Flyout", "OfflineToolTip" );

            success = true;
          }
          else
          {
            // Success stays false here, so the forecast icons other than DayIcon and NightIcon are
            // not refilled, and Height is left unchanged.
            CityNameLabel.Content = TemperatureLbl.Content = null;
            NowImage.Source = FindResource( "ImgOffline" ) as BitmapImage;
            DayIcon.Clear();
            NightIcon.Clear();

            DescriptionLabel.Text = International.Translate( "Flyout", "NotAvailable" );
            NowImage.ToolTip = International.Translate( "Flyout", "NAHint" );
          }
        }

        // Day number 1 is labeled Today and Tonight, day 2 is labeled as tomorrow, and day 3 by
        // its date. Each daytime and nighttime pair shares its day's detail link.
        if ( success )
        {
          DayIcon.IconNumber = AccuWeather.GetIconCode( 1, false );
          DayIcon.LowTemperature = AccuWeather.GetLowTemperature( 1, false );
          DayIcon.HighTemperature = AccuWeather.GetHighTemperature( 1, false );
          DayIcon.LongDescription = International.Translate( "Flyout", "Today" ) + "\n" +
                                    AccuWeather.GetLongDescription( 1, false ) + "\n" + infoString;
          DayIcon.Uri = AccuWeather.GetDetailedInfoLink( 1 );

          NightIcon.IconNumber = AccuWeather.GetIconCode( 1, true );
          NightIcon.LowTemperature = AccuWeather.GetLowTemperature( 1, true );
          NightIcon.HighTemperature = AccuWeather.GetHighTemperature( 1, true );
          NightIcon.LongDescription = International.Translate( "Flyout", "Tonight" ) + "\n" +
                                      AccuWeather.GetLongDescription( 1, true ) + "\n" + infoString;
          NightIcon.Uri = AccuWeather.GetDetailedInfoLink( 1 );

          Day1Icon.IconNumber = AccuWeather.GetIconCode( 2, false );
          Day1Icon.LowTemperature = AccuWeather.GetLowTemperature( 2, false );
          Day1Icon.HighTemperature = AccuWeather.GetHighTemperature( 2, false );
          Day1Icon.LongDescription = International.Translate( "Flyout", "TomorrowDay" ) + "\n" +
                                     AccuWeather.GetLongDescription( 2, false ) + "\n" + infoString;
          Day1Icon.Uri = AccuWeather.GetDetailedInfoLink( 2 );

          Night1Icon.IconNumber = AccuWeather.GetIconCode( 2, true );
          Night1Icon.LowTemperature = AccuWeather.GetLowTemperature( 2, true );
          Night1Icon.HighTemperature = AccuWeather.GetHighTemperature( 2, true );
          Night1Icon.LongDescription = International.Translate( "Flyout", "TomorrowNight" ) + "\n" +
                                       AccuWeather.GetLongDescription( 2, true ) + "\n" + infoString;
          Night1Icon.Uri = AccuWeather.GetDetailedInfoLink( 2 );

          Day2Icon.IconNumber = AccuWeather.GetIconCode( 3, false );
          Day2Icon.LowTemperature = AccuWeather.GetLowTemperature( 3, false );
          Day2Icon.HighTemperature = AccuWeather.GetHighTemperature( 3, false );
          // Labels day 3 with its weekday and short date; under en-US this gives the format "dddd,
          // M/d/yyyy".
          Day2Icon.LongDescription = AccuWeather.GetDate( 3 ).ToString( "dddd, " + DateTimeFormatInfo.CurrentInfo.ShortDatePattern ) + "\n" +
                                     AccuWeather.GetLongDescription( 3, false ) + "\n" + infoString;
          Day2Icon.Uri = AccuWeather.GetDetailedInfoLink( 3 );

          Night2Icon.IconNumber = AccuWeather.GetIconCode( 3, true );
          Night2Icon.LowTemperature = AccuWeather.GetLowTemperature( 3, true );
          Night2Icon.HighTemperature = AccuWeather.GetHighTemperature( 3, true );
          Night2Icon.LongDescription = AccuWeather.GetDate( 3 ).ToString( "dddd, " + DateTimeFormatInfo.CurrentInfo.ShortDatePattern ) + "\n" +
                                       AccuWeather.GetLongDescription( 3, true ) + "\n" + infoString;
          Night2Icon.Uri = AccuWeather.GetDetailedInfoLink( 3 );

          ForecastPanel.Visibility = Visibility.Visible;
          Height = 200;
        }
      }
      else
      {
        CityNameLabel.Content = TemperatureLbl.Content = null;
        NowImage.Source = FindResource( "ImgOffline" ) as BitmapImage;
        DayIcon.Clear();
        NightIcon.Clear();

        ForecastPanel.Visibility = Visibility.Collapsed;
        DescriptionLabel.Text = International.Translate( "Flyout", "NotAvailable" );
        NowImage.ToolTip = International.Translate( "Flyout", "NAHint" );

        // Subtracting the forecast panel's height leaves room for the header only.
        Height = 200 - ForecastPanel.Height;
      }

      // Keeps the window 20 units taller than the control, whichever branch set Height.
      Window.GetWindow( this ).Height = Height + 20;
    }

    private void OnShowNow(object sender, System.Windows.Input.MouseButtonEventArgs e)
    {
      // Opens the current-conditions page only when Day1Icon holds a positive icon number;
      // GetIconCode returns -1 when data is missing.
      if ( Day1Icon.IconNumber > 0 )
      {
        // Failures from building the URI or starting the browser are swallowed, so a click never
        // throws out of the handler.
        try
        {
          Uri link = AccuWeather.GetDetailedInfoLink( 0 );
          // GetDetailedInfoLink gives null for non-web schemes, and those links are not opened.
          if ( link != null )
            Process.Start( link.AbsoluteUri );
        }
        catch ( Exception )
        {
        }
      }
    }

    private void OnVisitAccuweather(object sender, System.Windows.Input.MouseButtonEventArgs e)
    {
      try
      {
        // Passes a bare host name to the shell to open; any failure is ignored.
        Process.Start( "www.accuweather.com" );
      }
      catch ( Exception )
      {
      }
    }
  }
}
