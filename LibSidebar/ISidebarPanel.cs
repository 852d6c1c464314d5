/*
 * Contract for a sidebar panel that hosts tiles, raises a callback when its contents change, and
 * exposes its tiles and child elements.
 */
using System.Windows.Controls;

namespace Applications.Sidebar
{
    public interface ISidebarPanel
    {
        void addTileToSidebar(Tile t, TileInfo info);
        void removeTileFromSidebar(TileInfo info);
        void removeTileFromSidebar(SidebarTile tile);
      bool ShowFlyoutOnAltTab { get; set; }
        
        void ArrangeSidebarTiles();

        event SidebarPanelCallback callback;
        void OnCallback(SidebarPanelCallbackArgs e);

        SidebarTile[] getSidebarTiles();
        UIElementCollection Children { get; }
    }

    /// <summary>
    /// Handler signature for callback; the args carry a TileCrashed or ChildrenChanged reason.
    /// </summary>
    public delegate void SidebarPanelCallback(SidebarPanelCallbackArgs e);
}
