/*
 * Runs the docked sidebar window: it makes a vertical tile panel its content, applies saved
 * options on load, then loads the saved tiles and builds a context menu from them. While unlocked,
 * a mouse-move handler turns the left edge into a grip that hands resizing to the system.
 * MenuHelper rebuilds the menu when the panel's children change or configuration closes, and
 * SidebarTileMenuItem adds or removes single tiles. On closing, width, lock state and tiles are
 * saved and the application shuts down.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;

namespace Applications.Sidebar {
    /// <summary>
    /// Interaction logic for Window1.xaml
    /// </summary>
    public partial class Window1 : AppBar, ISidebar 
    {
        // =========================
        // Win32 stuff to allow dragging.
        private const uint SC_SIZE = 0xF000;
        private const uint WM_SYSCOMMAND = 0x0112;
        private const double GripWidth = 5;
        // =========================

        VerticalSidebarPanel _SidebarPanel;
        ModuleManager _ModManager;
        MenuHelper menuHelper;
        DropShadowWindow shadowWdw;
        private bool _isLocked;

        public Window1()
        {
            Loaded += new RoutedEventHandler(Window1_Loaded);
            Closing += new System.ComponentModel.CancelEventHandler(Window1_Closing);
            InitializeComponent();
            // The panel must exist before Content is set and before MenuHelper is created, because
            // both reach it through SidebarPanel and MenuHelper's constructor scans its children
            // at once.
            _SidebarPanel = new VerticalSidebarPanel();
            _SidebarPanel.callback += new SidebarPanelCallback(_SidebarPanel_callback);
            this.Content = this.SidebarPanel;
            this.ShowInTaskbar = false;
            _isLocked = false;
            this.menuHelper = new MenuHelper(this);
        }

        void Window1_Loaded(object sender, RoutedEventArgs e)
        {
            // Options go first so the saved user width is applied on this first run; tiles load
            // next and the menu is built last, so its check marks reflect the loaded tiles.
            this.readAndApplyConfig(true, true);
            this.Setup();
            this.ContextMenu = this.menuHelper.makeSidebarContextMenu();
        }

        private void Window1_MouseMove(object sender, MouseEventArgs e)
        {
            // X is measured from the window's left edge, so only points within 5 pixels of it act
            // as the resize grip; anywhere else the arrow cursor is restored.
            if (e.GetPosition(this).X <= GripWidth) // 5 pixel gripping point
            {
                this.Cursor = Cursors.SizeWE;
                if (e.LeftButton == MouseButtonState.Pressed)
                {
                    // SendMessage waits for the system's sizing loop to finish, so IsDragging
                    // stays raised during the resize and the reset below runs after it ends.
                    IsDragging = true;
                    // Left-click in the "gripping zone!"
                    InteropMethods.SendMessage(this.Handle, WM_SYSCOMMAND, SC_SIZE + 1, IntPtr.Zero);
                }
            }
            else
            {
                if (this.Cursor != Cursors.Arrow)
                    this.Cursor = Cursors.Arrow;
            }
            IsDragging = false;
        }

        void Window1_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // The whole option set is read and only width and the unlocked flag are overwritten,
            // so other settings survive; unlocked is stored as the inverse of IsLocked, matching
            // how readAndApplyConfig reads it back.
            GeneralOptions gOpt = SidebarOptions.readOptions();
            gOpt.width = this.Width;
            gOpt.unlocked = !this.IsLocked;
            SidebarOptions.saveOptions(gOpt);
            if (shadowWdw != null)
                shadowWdw.Close();
            this.saveTilePositionInfos();
            App.Current.Shutdown();
        }

        void _SidebarPanel_callback(SidebarPanelCallbackArgs e)
        {
            // Only a change in the panel's children matters: the menu is rebuilt so each tile's
            // check mark matches what is now on the panel.
            if (e.Reason == SidebarPanelCallbackReason.ChildrenChanged)
            {
                this.ContextMenu = this.menuHelper.makeSidebarContextMenu();
            }
        }

        public ModuleManager ModManager
        {
            get
            {
                return _ModManager;
            }
        }

        public ISidebarPanel SidebarPanel
        {
            get
            {
                return _SidebarPanel;
            }
        }

        public void SettingsChanged()
        {
            // Passing isFirstRun false reapplies preset widths, while a Manual width keeps whatever
            // width the window has now.
            this.readAndApplyConfig(true, false);
        }

        public bool IsLocked
        {
            get { return _isLocked; }
            set 
            {
                // Locking detaches the mouse-move handler, so the left-edge grip stops resizing;
                // unlocking attaches it again, once however often the sidebar is unlocked.
                _isLocked = value;
                RemoveHandler(Window.MouseMoveEvent, new MouseEventHandler(Window1_MouseMove));
                if (!_isLocked)
                    AddHandler(Window.MouseMoveEvent, new MouseEventHandler(Window1_MouseMove));
            }
        }

        private void Setup()
        {
            _ModManager = new ModuleManager(this.SidebarPanel);
            ModuleManager.loadTilesAndPopulate(TileInfoOps.TileInfoLocation.LoadTiles, this._SidebarPanel);
        }

        private void readAndApplyConfig(bool applywidth, bool isFirstRun)
        {
            GeneralOptions gOpt = SidebarOptions.readOptions();
            this.IsLocked = !gOpt.unlocked;
            this.DoesOverlapTaskbar = gOpt.overlapsTB;
            this.Side = gOpt.edge;
            this.Topmost = gOpt.topmost;
            
            this.SidebarPanel.ShowFlyoutOnAltTab = gOpt.flyoutsOnAltTab;

            // Presets set fixed widths: Large 180, Medium 150, Small 130. For Manual, the
            // saved width is applied only on the first run: a width of 220 saved at close comes
            // back at start, but a later settings change leaves the current width alone.
            if (applywidth)
            {
                switch (gOpt.sizeoptions)
                {
                    case SidebarSizeOptions.Large:
                        {
                            this.Width = (int)SidebarSize.Large;
                            break;
                        }

                    case SidebarSizeOptions.Medium:
                        {
                            this.Width = (int)SidebarSize.Medium;
                            break;
                        }

                    case SidebarSizeOptions.Small:
                        {
                            this.Width = (int)SidebarSize.Small;
                            break;
                        }

                    case SidebarSizeOptions.Manual:
                        {
                            if (isFirstRun)
                                this.Width = gOpt.width;
                            break;
                        }
                }
            }

            // A shadow is created when none exists or the previous one is no longer loaded; a
            // shadow closed when the option was switched off stays referenced, so switching it
            // back on goes through the IsLoaded branch and makes a new one.
            if (gOpt.dropshadow)
            {
                if (shadowWdw == null)
                {
                    this.ShowDropShadow();
                }
                else if (!shadowWdw.IsLoaded)
                {
                    this.ShowDropShadow();
                }
            }
            else
            {
                if (shadowWdw != null)
                {
                    shadowWdw.Close();
                }
            }
        }

        private void ShowDropShadow()
        {
            this.shadowWdw = new DropShadowWindow(this);
            shadowWdw.Show();
        }

        private void saveTilePositionInfos()
        {
            // Collects every tile the panel reports, in its order, and writes them under
            // LoadTiles, the location Setup loads from at the next start.
            List<TileInfo> currInfo = new List<TileInfo>();
            foreach (SidebarTile x in this.SidebarPanel.getSidebarTiles())
            {
                currInfo.Add(x.tileInformation);
            }
            TileInfoOps.saveTileInfoToReg(currInfo.ToArray(), TileInfoOps.TileInfoLocation.LoadTiles);
        }
    }


    /// <summary>
    /// Builds the sidebar's context menu and handles its lock, configuration and close commands,
    /// working only through the ISidebar it was given.
    /// </summary>
    internal class MenuHelper
    {
        TileInfo[] tilesOnSidebar;
        ISidebar _sidebar;

        public MenuHelper(ISidebar bar)
        {
            this._sidebar = bar;
            this.makeTileOnSidebarArray();
        }

        /// <summary>
        /// Iterates through the sidebars children and fills in the appropriate array.
        /// </summary>
        public void makeTileOnSidebarArray()
        {
            ISidebarPanel _SidebarPanel = this._sidebar.SidebarPanel;
            // The array is first sized for all children, filled only with children whose exact
            // type is SidebarTile, then shrunk: with 4 children of which 3 are tiles, it ends with
            // length 3.
            tilesOnSidebar = new TileInfo[_SidebarPanel.Children.Count];
            int index = 0;
            for (int x = 0; x < _SidebarPanel.Children.Count; x++)
            {
                if (_SidebarPanel.Children[x].GetType() == typeof(SidebarTile))
                {
                    tilesOnSidebar[index] = (_SidebarPanel.Children[x] as SidebarTile).tileInformation;
                    index++;
                }
            }
            // resize the array so it has the correct length.
            Array.Resize<TileInfo>(ref tilesOnSidebar, index);
        }

        /// <summary>
        /// Search the tiles array for the passed tileinfo.
        /// </summary>
        public bool isTileOnSidebar(TileInfo info)
        {
            // The panel's live tiles are read on every call rather than the cached array, so the
            // answer reflects additions and removals since the menu was last built.
            List<TileInfo> currInfo = new List<TileInfo>();
            foreach (SidebarTile x in this._sidebar.SidebarPanel.getSidebarTiles())
            {
                currInfo.Add(x.tileInformation);
            }
            return TileInfoOps.searchTileInfoArray(currInfo.ToArray(), info);
        }


        public ContextMenu makeSidebarContextMenu()
        {
            ContextMenu conMenu = new ContextMenu();
            MenuItem lockItem = new MenuItem();
            lockItem.Header = "Lock the Sidebar";
            lockItem.IsChecked = this._sidebar.IsLocked;
            lockItem.Click += new RoutedEventHandler(lockItem_Click);
            conMenu.Items.Add(lockItem);

            Separator sep1 = new Separator();
            conMenu.Items.Add(sep1);

            // get maybe loaded modules.
            TileInfo[] _modulesToView = TileInfoOps.getTileInfoFromReg(TileInfoOps.TileInfoLocation.AllTiles);

            // populate items
            foreach (TileInfo info in _modulesToView)
            {
                SidebarTileMenuItem _item = new SidebarTileMenuItem(this._sidebar);
                _item.tileInformation = info;
                _item.Header = info.Name;
                _item.IsChecked = this.isTileOnSidebar(info);
                conMenu.Items.Add(_item);
            }

            Separator sep = new Separator();
            conMenu.Items.Add(sep);

            MenuItem configItem = new MenuItem();
            configItem.Header = "Sidebar Configuration";
            configItem.Click += new RoutedEventHandler(config_Click);
            conMenu.Items.Add(configItem);

            MenuItem closeItem = new MenuItem();
            closeItem.Header = "Close Sidebar";
            closeItem.Click += new RoutedEventHandler(close_Click);
            conMenu.Items.Add(closeItem);

            return conMenu;
        }

        private void lockItem_Click(object sender, RoutedEventArgs e)
        {
            // IsCheckable is never set, so the mark doesn't toggle by itself; the new lock state
            // comes from the old mark, which is then flipped: a checked (locked) item unlocks and
            // clears its mark.
            MenuItem item = sender as MenuItem;
            this._sidebar.IsLocked = !item.IsChecked;
            item.IsChecked = !item.IsChecked;
            e.Handled = true;
        }

        private void close_Click(object sender, RoutedEventArgs e)
        {
            e.Handled = true;
            // Closes the application's main window; when that is the sidebar, its Closing handler
            // saves options and tiles and shuts the app down.
            Application.Current.MainWindow.Close();
        }

        private void config_Click(object sender, RoutedEventArgs e)
        {
            configWindow window = new configWindow();
            // ShowDialog blocks until configuration closes; then the new options are applied, the
            // tile array refreshed and the menu rebuilt, since lock state and discovered tiles may
            // have changed.
            window.ShowDialog();
            this._sidebar.SettingsChanged();
            this.makeTileOnSidebarArray();
            (this._sidebar as Window).ContextMenu = this.makeSidebarContextMenu();
            e.Handled = true;
        }
    }

    internal class SidebarTileMenuItem : MenuItem
    {
        private enum TileInfoUpdateOperation
        {
            Append,
            Remove
        }

        private ISidebar sidebar;
        public TileInfo tileInformation;

        public SidebarTileMenuItem(ISidebar panel)
        {
            sidebar = panel;
            this.Click += new RoutedEventHandler(SidebarTileMenuItem_Click);
        }

        private void saveSidebarLoadedTiles(TileInfoUpdateOperation operation)
        {
            if (operation == TileInfoUpdateOperation.Append)
            {
                TileInfoOps.appendTileInfoToReg(tileInformation, TileInfoOps.TileInfoLocation.LoadTiles);
            }
            if (operation == TileInfoUpdateOperation.Remove)
            {
                TileInfoOps.removeTileInfoFromReg(TileInfoOps.TileInfoLocation.LoadTiles, tileInformation, -1);
            }
        }

        private void SidebarTileMenuItem_Click(object sender, RoutedEventArgs e)
        {
            // An unchecked entry means the tile isn't on the panel, so it is loaded into
            // ModuleManager.CurrentPanel, appended to the stored list right away and checked; a
            // checked one is removed from this sidebar's panel and the stored list and unchecked.
            if (!this.IsChecked)
            {
                ModuleManager.LoadAndAddTile(tileInformation, ModuleManager.CurrentPanel);
                this.saveSidebarLoadedTiles(SidebarTileMenuItem.TileInfoUpdateOperation.Append);
                this.IsChecked = true;
                return;
            }

            sidebar.SidebarPanel.removeTileFromSidebar(tileInformation);
            this.saveSidebarLoadedTiles(SidebarTileMenuItem.TileInfoUpdateOperation.Remove);
            this.IsChecked = false;
        }

    }
}
