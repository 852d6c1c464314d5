/*
 * Exposes a weather feed, held as a static XmlDocument, through static getters for city, state,
 * temperatures, descriptions, icon codes, dates, sunrise, sunset and detail links. Day 0 means the
 * currentconditions element. Days 1 to 5 select a forecast day element by its number attribute,
 * using the "aw" prefix registered in accuns, and the night flag picks the nighttime child instead
 * of daytime. The caller must set feed and accuns together before these getters can return data.
 * While feed is null they return null, -999, -1 or DateTime.MinValue rather than reading the
 * document. LastCheck and the local city name are kept in the sidebar settings store under
 * Tile.Guid, not in the feed.
 */
using System;
using System.Xml;
using System.Windows;
using System.Windows.Controls;
using System.Globalization;

namespace AccuWeatherTile
{
	public class AccuWeather
	{
    /// <summary>
    /// A null value means there is no data, and each feed-reading getter checks for that first.
    /// </summary>
    public static XmlDocument feed;
    /// <summary>
    /// Must map the "aw" prefix used by every XPath query below; SidebarContent.CheckWeather
    /// rebuilds it whenever it installs a new feed.
    /// </summary>
    public static XmlNamespaceManager accuns;

    private static XmlNode GetDay(int number, bool night)
    {
      if ( feed == null )
        return null;

      if ( number == 0 )
        return feed.DocumentElement["currentconditions"];
      else if ( number > 0 && number <= 5 )
      {
        XmlNode weatherData = feed.DocumentElement;
        XmlNode localForecast = weatherData["forecast"].SelectSingleNode( "aw:day[@number='" + number + "']", accuns );

        if ( !night )
          return localForecast["daytime"];
        else
          return localForecast["nighttime"];
      }

      return null;
    }

    public static string City
    {
      get
      {
        if ( feed == null )
          return null;

        return feed.DocumentElement["local"]["city"].InnerText;
      }
    }

    /// <summary>
    /// Prefers the name stored under LocalName by UpdateLocalCity, and falls back to the feed's
    /// City when that setting reads as null.
    /// </summary>
    public static string LocalCityName
    {
      get
      {
        object localName = Applications.Sidebar.Settings.GetSetting( Tile.Guid, "LocalName" );
        if ( localName != null )
          return localName as string;
        else
          return City;
      }
    }

    public static void UpdateLocalCity()
    {
      // Translates the feed's current City once and stores the result, so the stored name stays as
      // it is until this is called again, even if the feed later reports another city.
      Applications.Sidebar.Settings.StoreSetting( Tile.Guid, "LocalName", International.GoogleTranslate( City ) );
    }

    public static void ResetLocalCityName()
    {
      // Clearing the setting is what lets LocalCityName fall back to City.
      Applications.Sidebar.Settings.StoreSetting( Tile.Guid, "LocalName", null );
    }

    public static string State
    {
      get
      {
        if ( feed == null )
          return null;

        return feed.DocumentElement["local"]["state"].InnerText;
      }
    }

    /// <summary>
    /// Time the feed was last installed into this class; it is read by the 15-minute freshness
    /// checks in the sidebar and flyout.
    /// </summary>
    public static DateTime LastCheck
    {
      get
      {
        object lastCheck = Applications.Sidebar.Settings.GetSetting(Tile.Guid, "LastCheck");
        // The stored value is cast directly to DateTime, so the setting must hold a boxed
        // DateTime. When nothing is stored, the result is DateTime.MinValue, which any age check
        // treats as stale.
        return (lastCheck != null) ? (DateTime)lastCheck : DateTime.MinValue;
      }
      set
      {
        Applications.Sidebar.Settings.StoreSetting(Tile.Guid, "LastCheck", value);
      }
    }

    /// <summary>
    /// Returns -999 as a no-data marker when there is no feed or GetDay finds no element.
    /// Int32.Parse throws FormatException for text that is not a whole number, such as 21.5.
    /// </summary>
    public static int GetLowTemperature(int day, bool night)
    {
      if ( feed == null )
        return -999;

      XmlNode dayNode = GetDay( day, night );
      if ( dayNode == null )
        return -999;

      // Current conditions carry a single temperature, so for day 0 this method and
      // GetHighTemperature return the same value. For example, a current 21 gives low 21 and high
      // 21.
      if ( day == 0 )
        return Int32.Parse( dayNode["temperature"].InnerText );
      else
        return Int32.Parse( dayNode["lowtemperature"].InnerText );
    }

    /// <summary>
    /// Mirrors GetLowTemperature, except that forecast periods read hightemperature instead of
    /// lowtemperature.
    /// </summary>
    public static int GetHighTemperature(int day, bool night)
    {
      if ( feed == null )
        return -999;

      XmlNode dayNode = GetDay( day, night );
      if ( dayNode == null )
        return -999;

      if ( day == 0 )
        return Int32.Parse( dayNode["temperature"].InnerText );
      else
        return Int32.Parse( dayNode["hightemperature"].InnerText );
    }

    public static string GetLongDescription(int day, bool night)
    {
      if ( feed == null )
        return null;

      XmlNode dayNode = GetDay( day, night );
      if ( dayNode == null )
        return null;

      // Current conditions store their text in weathertext, while forecast periods use txtlong.
      if ( day == 0 )
        return dayNode["weathertext"].InnerText;
      else
        return dayNode["txtlong"].InnerText;
    }

    public static string GetShortDescription( int day, bool night )
    {
      if ( feed == null )
        return null;

      XmlNode dayNode = GetDay( day, night );
      if ( dayNode == null )
        return null;

      // For day 0 the text comes from the Descriptions translation table, keyed by "d" plus the
      // current icon code, so icon 7 gives key "d7", and the night flag is ignored. Forecast
      // periods use the feed's txtshort as it is.
      if ( day == 0 )
        return International.Translate( "Descriptions", "d" + GetIconCode( 0, false ) );
      else
        return dayNode["txtshort"].InnerText;
    }

    /// <summary>
    /// Uses -1 as its no-data marker, unlike the -999 used for temperatures.
    /// </summary>
    public static int GetIconCode(int day, bool night)
    {
      if ( feed == null )
        return -1;

      XmlNode dayNode = GetDay( day, night );
      if ( dayNode == null )
        return -1;

      return Int32.Parse( dayNode["weathericon"].InnerText );
    }

    public static DateTime GetDate(int day)
    {
      if ( feed == null )
        return DateTime.MinValue;

      // Day 0 takes the date part of LastCheck rather than anything in the feed.
      if ( day == 0 )
        return LastCheck.Date;

      IFormatProvider culture = new CultureInfo( "en-US", true );

      // Forecast days parse obsdate with en-US rules, so a slash-separated date is read month
      // first. A day with no matching element gives DateTime.MinValue instead of null.
      XmlNode localForecast = feed.DocumentElement["forecast"].SelectSingleNode( "aw:day[@number=" + day + "]", accuns );
      if (localForecast != null)
      {
        DateTime date = DateTime.Parse(localForecast["obsdate"].InnerText, culture);
        return date;
      }
      else
        return DateTime.MinValue;
    }

    /// <summary>
    /// Day 0 uses the currentconditions url. Other days search forecast/day by number from the root
    /// element and return null when nothing matches.
    /// </summary>
    public static Uri GetDetailedInfoLink( int day )
    {
        if ( feed == null )
            return null;

        if (day == 0)
        {
            // Current conditions
            return GetWebLink( feed.DocumentElement["currentconditions"]["url"].InnerText );
        }
        else
        {
            // Forecast
            XmlNode localForecast = feed.DocumentElement.SelectSingleNode( "aw:forecast/aw:day[@number=\"" + day + "\"]", accuns );
            if (localForecast != null)
                return GetWebLink( localForecast["url"].InnerText );
            else
                return null;
        }
    }

    private static Uri GetWebLink( string text )
    {
        // Throws UriFormatException when the text is not an absolute URI.
        Uri uri = new Uri( text );
        // Any scheme other than http or https gives null, so callers only receive web links to
        // open.
        if ( uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps )
            return uri;
        return null;
    }

    /// <summary>
    /// Day 0 returns midnight of LastCheck's date, not a sunrise time.
    /// </summary>
    public static DateTime GetSunrise(int day)
    {
        if ( feed == null )
            return DateTime.MinValue;

        if (day == 0)
            return LastCheck.Date;

        XmlNode localForecast = feed.DocumentElement["forecast"].SelectSingleNode( "aw:day[@number=" + day + "]", accuns );
        if (localForecast != null)
        {
            // Only the hour, minute and second of the parsed sunrise text are kept, and they are
            // joined to the date from GetDate. For example, a sunrise of 6:42 AM becomes 06:42:00
            // on that forecast day.
            DateTime time = DateTime.Parse( localForecast["sunrise"].InnerText, new CultureInfo( "en-US", true ) );
            DateTime date = GetDate( day );

            return new DateTime( date.Year, date.Month, date.Day, time.Hour, time.Minute, time.Second );
        }
        else
          return DateTime.MinValue;
    }

    /// <summary>
    /// Same combination as GetSunrise but using sunset. Both controls compare the current time with
    /// GetSunset(1) to choose between daytime and nighttime data.
    /// </summary>
    public static DateTime GetSunset(int day)
    {
        if ( feed == null )
            return DateTime.MinValue;

        if (day == 0)
            return LastCheck.Date;

        XmlNode localForecast = feed.DocumentElement["forecast"].SelectSingleNode( "aw:day[@number=" + day + "]", accuns );
        if (localForecast != null)
        {
            DateTime time = DateTime.Parse( localForecast["sunset"].InnerText, new CultureInfo( "en-US", true ) );
            DateTime date = GetDate( day );

            return new DateTime( date.Year, date.Month, date.Day, time.Hour, time.Minute, time.Second );
        }
        else
            return DateTime.MinValue;
    }
	}
}
