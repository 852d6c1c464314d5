using System;
using System.Windows;

namespace Applications.Sidebar
{
    /// <summary>
    /// The base of every tile. The host shows SidebarContent on the panel, FlyoutContent in the
    /// flyout when hasFlyout is set, and ConfigurationWindow from the tile's menu when
    /// hasConfigWindow is set; it reports the window and flyout opening and closing through the
    /// On... methods, the window's through the events below.
    /// </summary>
    public class Tile
    {
        public delegate void ConfigurationWindowDelegate(ConfigWindowEventArgs e);

        public event ConfigurationWindowDelegate ConfigurationWindowOpened;
        public event ConfigurationWindowDelegate ConfigurationWindowClosing;

        public bool hasFlyout;
        public bool hasConfigWindow;

        public virtual FrameworkElement SidebarContent
        {
            get { return null; }
        }

        public virtual FrameworkElement FlyoutContent
        {
            get { return null; }
        }

        public virtual Window ConfigurationWindow
        {
            get { return null; }
        }

        public virtual void OnConfigurationWindowOpened(Window window)
        {
            if (ConfigurationWindowOpened != null)
                ConfigurationWindowOpened(new ConfigWindowEventArgs { ConfigurationWindow = window });
        }

        public virtual void OnConfigurationWindowClosing(Window window)
        {
            if (ConfigurationWindowClosing != null)
                ConfigurationWindowClosing(new ConfigWindowEventArgs { ConfigurationWindow = window });
        }

        public virtual void OnFlyoutOpened()
        {
        }

        public virtual void OnFlyoutClosing()
        {
        }
    }

    /// <summary>
    /// The class a tile's main type derives from directly; the host loads such types only.
    /// </summary>
    public class BaseTile : Tile
    {
    }

    public class ConfigWindowEventArgs : EventArgs
    {
        public Window ConfigurationWindow { get; set; }
    }
}
