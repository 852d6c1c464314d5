/*
 * Plugs the AccuWeather tile into the sidebar host: it builds the sidebar and flyout views once,
 * hands out a new configuration window on request, and resolves weather icon files by condition
 * code. It remembers the location and unit settings seen last, so closing the configuration window
 * reloads the forecast only when one of them changed.
 */
using System;
using Applications.Sidebar;
using System.Windows;
using AccuWeatherTile.Controls;
using System.Windows.Media.Imaging;

namespace AccuWeatherTile
{
    public class Tile : BaseTile
    {       
        /// <summary>
        /// Fixed key under which every setting of this tile is stored and read, here and in the
        /// configuration window.
        /// </summary>
        internal static Guid Guid = new Guid("{4FFF4939-2BE8-42d4-8ED3-B7AB2E871326}");
        internal static bool localize = false;
        private SidebarContent _sidebarContent;
	    private FlyoutContent _flyoutContent;
        private string cityCache;
        private bool? metricCache = null;

        //Constructor
        public Tile():base()
        {
            _sidebarContent = new SidebarContent();
            _flyoutContent = new FlyoutContent();
            
            //Sidebar.Tile has to be told that we have a Configuration window and flyout
            //so that it known to fire the "IsChanged" events when the user hovers over our tile            
            hasConfigWindow = true;
            hasFlyout = true;      
      
            //Subscribe to re-initialize the tile when the configuration window closes
            base.ConfigurationWindowClosing += new Applications.Sidebar.Tile.ConfigurationWindowDelegate(OnConfigurationWindowClosing);
            // Starting values for the change check in OnConfigurationWindowClosing.
            cityCache = Settings.GetSetting(Tile.Guid, "Location") as string;
            metricCache = Settings.GetSetting(Tile.Guid, "IsMetric") as bool?;
        }

        void  OnConfigurationWindowClosing(ConfigWindowEventArgs e)
        {
            // The layout is reapplied on every close. The forecast is refreshed only if the stored
            // location or unit choice differs from the cached one, and a null unit setting counts
            // as different from false.
            _sidebarContent.SetLayout();
            if (cityCache != Settings.GetSetting(Tile.Guid, "Location") as string || metricCache != Settings.GetSetting(Tile.Guid, "IsMetric") as bool?)
            {
              cityCache = Settings.GetSetting(Tile.Guid, "Location") as string;
              metricCache = Settings.GetSetting(Tile.Guid, "IsMetric") as bool?;
              _sidebarContent.Refresh();                      
            }
        }

        public override FrameworkElement FlyoutContent
        {
            get { return _flyoutContent; }
        }

        public override FrameworkElement SidebarContent
        {
            get { return _sidebarContent; }
        }

        public override Window ConfigurationWindow
        {
            // Each read creates a fresh window instance.
            get { return new ConfigWindow(); }
        }

        #region Content, since no generic images could be found
        internal static BitmapImage GetBigImage(int code)
        {
            string CodeStr = code.ToString();
            // Codes below 10 get a leading zero, so code 7 loads HH_WEATHER_07.png and code 23
            // loads HH_WEATHER_23.png.
            if (code < 10) { CodeStr = "0" + code; }            
            return new BitmapImage(new Uri(UsefulMethods.getTileDllPath() + @"\Images\" + "HH_WEATHER_" + CodeStr + ".png"));
        }

        internal static BitmapImage GetSmallImage(int code)
        {
            string CodeStr = code.ToString();
            // Same naming with a "small" suffix: code 7 loads HH_WEATHER_07small.png.
            if (code < 10) { CodeStr = "0" + code; }
            return new BitmapImage(new Uri(UsefulMethods.getTileDllPath() + @"\Images\" + "HH_WEATHER_" + CodeStr + "small.png"));
        }

        internal static string OnlineTranslate(string sentence)
        {
            return null;
        }
        #endregion        
    }
}
