/*
 * Plugs the reader into the sidebar host. One tile and one flyout are built once and handed out on
 * every request, and the flags tell the host that both a flyout and a configuration window exist.
 */
using Applications.Sidebar;
using System.Windows;

namespace Rss_Tile
{
    public class TileBase : BaseTile
    {
        private ReaderTile tile;
        private ReaderFlyout flyout;
        public TileBase()
        {
            tile = new ReaderTile();
            flyout = new ReaderFlyout();
            hasFlyout = true;
            hasConfigWindow = true;
        }
        public override FrameworkElement SidebarContent
        {
            get { return tile; }
        }
        public override FrameworkElement FlyoutContent
        {
            get { return flyout; }
        }
        public override Window ConfigurationWindow
        {
            // A new dialog is made per request, bound to the same tile so OK can reload it.
            get { return new Config(tile); }
        }
    }
}
