/*
 * Connects the clock host to the sidebar tile framework: the host is the sidebar content and a
 * FlyoutClass is the flyout. A ConfigWindow list chooses the style; it is preselected when the
 * window opens, then applied and saved when it closes.
 */
namespace Applications.Sidebar {
    using System;
    using System.Windows;
    using System.Windows.Controls;

    public class ClockTile : BaseTile {
        private ClockControlHost _clockTile;
        private FlyoutClass _flyout;

        public ClockTile() {
            _clockTile = new ClockControlHost();
            _flyout = new FlyoutClass();
            
            hasFlyout = true;
            hasConfigWindow = true;

            this.ConfigurationWindowClosing += new Tile.ConfigurationWindowDelegate(ClockTile_ConfigurationWindowClosed);
            this.ConfigurationWindowOpened += new Tile.ConfigurationWindowDelegate(ClockTile_ConfigurationWindowOpened);
        }

        void ClockTile_ConfigurationWindowOpened(ConfigWindowEventArgs e) {
            ((ConfigWindow)e.ConfigurationWindow).listBox1.SelectedIndex = ((ClockControl)this._clockTile.Children[0]).UIStyle;
        }

        void ClockTile_ConfigurationWindowClosed(ConfigWindowEventArgs e) {
            ConfigWindow cw = (ConfigWindow)e.ConfigurationWindow;
            ((ClockControl)this._clockTile.Children[0]).UIStyle = cw.listBox1.SelectedIndex;
            Settings.StoreSetting(new Guid("{B8E95850-A295-4c93-9D3D-80CEBB5336AD}"), "UIStyle", cw.listBox1.SelectedIndex);
        }

        public override FrameworkElement SidebarContent {
            get { return _clockTile; }
        }

        public override FrameworkElement FlyoutContent {
            get { return _flyout; }
        }

        public override Window ConfigurationWindow {
            // Every read of this property returns a new ConfigWindow.
            get { return new ConfigWindow(); }
        }
    }
}
