/*
 * A sidebar tile that supplies a compact SideBarTile as its sidebar content and a Flyout as its
 * flyout content, handing the flyout a contact manager; the configuration window is the base
 * class's.
 */
using System.Windows.Controls;
using Applications.Sidebar;
using Semantics.Tiles.PeopleNearMeTile.Properties;

namespace Semantics.Tiles.PeopleNearMeTile
{
    public class PeopleNearMeTile : Applications.Sidebar.BaseTile
    {
        private SideBarTile _tile;
        private Flyout _flyout;
        private Microsoft.Communications.Contacts.ContactManager _cntMngr;


        public PeopleNearMeTile()
        {
            _cntMngr = new Microsoft.Communications.Contacts.ContactManager();
            // Tells the host that this tile offers flyout content.
            hasFlyout = true;
            
            _tile = new SideBarTile();
            
            // The flyout receives the manager created at the start of the constructor.
            _flyout = new Flyout(_cntMngr);
            
            _cntMngr = new Microsoft.Communications.Contacts.ContactManager();
            
        }

        override public System.Windows.FrameworkElement FlyoutContent { get { return _flyout; } }
        override public System.Windows.FrameworkElement SidebarContent { get { return _tile; } }
        override public System.Windows.Window ConfigurationWindow { get { return base.ConfigurationWindow; } }
       

    }
}
