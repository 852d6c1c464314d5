/*
 * Lays out sidebar tiles in a Grid: main tiles stack from the top, outer tiles from the bottom,
 * and one star-sized spacer row between them takes the spare height. Each tile gets its own Auto
 * row beside a Splitter row. The add and remove methods keep sidebartiles, Children and
 * RowDefinitions in step, and each raises callback with ChildrenChanged.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Effects;
using System.Windows.Input;
using Microsoft.Win32;

namespace Applications.Sidebar
{
    public class VerticalSidebarPanel : Grid, ISidebarPanel
    {
        /// <summary>
        /// SidebarTile objects in add order; searched on removal and used to shift outer tiles when
        /// a main tile is inserted.
        /// </summary>
        public ArrayList sidebartiles;
        /// <summary>
        /// Row index of the star-sized spacer, with main tiles above and outer tiles below; -1
        /// until the first added tile creates it.
        /// </summary>
        internal int spacerIdx;
        private bool _FlyoutAltTab;

        private SidebarPanelCallback _callback; //for callback events


        [System.Runtime.InteropServices.DllImport("user32.dll")]
        internal static extern IntPtr FindWindow([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPStr)]string CWnd, string Title);

        [System.Runtime.InteropServices.DllImport("user32.dll")]
        internal static extern bool SetForegroundWindow(IntPtr hWnd);

        /// <summary>
        /// Copied into each SidebarTile at creation, so later changes do not reach tiles already
        /// shown.
        /// </summary>
        public bool ShowFlyoutOnAltTab
        {
            set
            {
                _FlyoutAltTab = value;
            }
            get
            {
                return _FlyoutAltTab;
            }
        }

        public VerticalSidebarPanel()
        {
            // A non-null, near-transparent brush makes empty panel area hit-testable, so its
            // clicks reach SidebarPanel_MouseUp.
            Background = new SolidColorBrush(System.Windows.Media.Color.FromArgb(1, 1, 1, 1));

            VerticalAlignment = VerticalAlignment.Stretch;
            spacerIdx = -1;
            MouseUp += new MouseButtonEventHandler(SidebarPanel_MouseUp);
            Focusable = true;
            sidebartiles = new ArrayList();
        }
	public void addTileToSidebar(Tile t, TileInfo info)
	{
	    // A zero in either scale counts as no stored layout; replacing the whole struct sets both
	    // scales to 1 and position to 0.
	    if(!(info.PositionInfo.scaleX != 0 && info.PositionInfo.scaleY != 0))
            {
                info.PositionInfo = new SidebarTilePositionInfo { scaleX = 1, scaleY = 1 };
            }

	    SidebarTile st = new SidebarTile(t, info, _FlyoutAltTab);
            st.Opacity = 0;

	    sidebartiles.Add(st);

	    // Outer tiles are appended below the spacer: with the spacer at row 2, the next outer tile
	    // adds rows 3 and 4, splitter in 3, tile in 4.
	    if (st.IsOuterTile)
            {
                if (spacerIdx == -1)
                {
		    RowDefinition rd = new RowDefinition();
		    rd.Height = new GridLength(1, GridUnitType.Star);

                    this.RowDefinitions.Add(rd);
                    spacerIdx = this.RowDefinitions.Count - 1;
                }

		//Row Definition for 'Main' Tile
                RowDefinition rdT = new RowDefinition();
                rdT.Height = new GridLength(1, GridUnitType.Auto);

		//Row Definition for 'Outer' Tile
                RowDefinition rdO = new RowDefinition();
                rdO.Height = new GridLength(1, GridUnitType.Auto);

                this.RowDefinitions.Add(rdT);
                this.RowDefinitions.Add(rdO);

		//New, IsOuterTile splitter (splits Outer tile from the rest of the bunch)
		Splitter spO = new Splitter(2);
		spO.isOverOuterTile = true;
                this.Children.Add(spO);
                Grid.SetRow(spO, this.RowDefinitions.Count - 2);

                this.Children.Add(st);
                Grid.SetRow(st, this.RowDefinitions.Count - 1);
            }
            else
            {
                if (spacerIdx == -1)
                {
                    RowDefinition rd = new RowDefinition();
                    rd.Height = new GridLength(1, GridUnitType.Star);

                    this.RowDefinitions.Add(rd);
                    spacerIdx = this.RowDefinitions.Count - 1;
                }

		// Grid rows are not renumbered when RowDefinitions are inserted, so each outer tile and
		// its splitter, the child before it, are moved down two rows by hand; main tiles above the
		// insertion point keep their rows.
		foreach(SidebarTile ti in sidebartiles)
                {
                    if (ti.IsOuterTile)
                    {
                        Grid.SetRow(Children[Children.IndexOf(ti) - 1], Grid.GetRow(ti) + 1);
                        Grid.SetRow(ti, Grid.GetRow(ti) + 2);
                    }
                }
		//Row Definition for 'Main' Tile
                RowDefinition rdT = new RowDefinition();
                rdT.Height = new GridLength(1, GridUnitType.Auto);

		//Row Definition for 'Outer' Tile
                RowDefinition rdO = new RowDefinition();
                rdO.Height = new GridLength(1, GridUnitType.Auto);

                // Both rows go in at the spacer's index, pushing it down two: a spacer at 2 moves
                // to 4, the new tile takes row 2 and its splitter row 3.
                this.RowDefinitions.Insert(spacerIdx, rdO);
                this.RowDefinitions.Insert(spacerIdx + 1, rdT);

                spacerIdx += 2;

                this.Children.Add(st);
                Grid.SetRow(st, spacerIdx - 2);

		Splitter spT = new Splitter(2);
		spT.isOverOuterTile = false;
		// This splitter follows its main tile in Children, so removal finds it at index plus one.
		this.Children.Add(spT);
            Grid.SetRow(spT, spacerIdx - 1);

   }

  animateTileOpen(st);
            OnCallback(new SidebarPanelCallbackArgs() { Reason = SidebarPanelCallbackReason.ChildrenChanged });
    }

 public void animateTileOpen(SidebarTile tile)
 {                       
     // Fades the tile in
     DoubleAnimation da = new DoubleAnimation(0, 1, new Duration(TimeSpan.FromSeconds(.3)));
     da.AutoReverse = false;
     // Fades Opacity from 0 to 1 over 0.3 seconds and holds the final value afterwards.
     tile.BeginAnimation(SidebarTile.OpacityProperty, da);
 }

        public void removeTileFromSidebar(TileInfo info)
        {
            // Only the first tile whose tileInformation equals info is removed; the break also
            // stops the loop once sidebartiles has been modified.
            foreach (SidebarTile st in sidebartiles)
            {
                if (st.tileInformation == info)
                {
                    int removeIndex = this.Children.IndexOf(st);
                    if (st.IsOuterTile)
                    {
                        // The splitter goes first, and Remove by reference still finds the shifted
                        // tile. RowDefinitions and spacerIdx are left unchanged; the emptied Auto
                        // rows take no height.
                        this.Children.RemoveAt(removeIndex - 1);
                        this.Children.Remove(st);
                        sidebartiles.Remove(st);
                        break;
                    }
                    else
                    {
                        this.Children.RemoveAt(removeIndex + 1);
                        this.Children.Remove(st);
                        sidebartiles.Remove(st);
                        break;
                    }
                }
            }
            // Raised even when no tile matched.
            OnCallback(new SidebarPanelCallbackArgs() { Reason = SidebarPanelCallbackReason.ChildrenChanged });
        }

        public void removeTileFromSidebar(SidebarTile tile)
        {
            foreach (SidebarTile st in sidebartiles)
            {
                if (st == tile)
                {
                    int removeIndex = this.Children.IndexOf(tile);
                    if (tile.IsOuterTile)
                    {
                        this.Children.RemoveAt(removeIndex - 1);
                        this.Children.Remove(tile);
                        sidebartiles.Remove(tile);
                        break;
                    }
                    else
                    {
                        this.Children.RemoveAt(removeIndex + 1);
                        this.Children.Remove(tile);
                        sidebartiles.Remove(tile);
                        break;
                    }
                }
            }
            OnCallback(new SidebarPanelCallbackArgs() { Reason = SidebarPanelCallbackReason.ChildrenChanged });
        }

        public SidebarTile[] getSidebarTiles()
        {
            System.Collections.Generic.List<SidebarTile> tiles = new System.Collections.Generic.List<SidebarTile>();
            foreach (UIElement ui in this.Children)
            {
                // Exact type match skips Splitter children and SidebarTile subclasses; results
                // follow Children order, which is add order rather than row order.
                if (ui.GetType() == typeof(SidebarTile))
                {
                    tiles.Add((SidebarTile)ui);
                }
            }
            return tiles.ToArray();
        }

        public void ArrangeSidebarTiles()
        {
            foreach (SidebarTile x in this.getSidebarTiles())
            {
                // Tiles with a zero scale keep their current transform.
                if (x.tileInformation.PositionInfo.scaleX != 0 && x.tileInformation.PositionInfo.scaleY != 0)
                {
                    x.LayoutTransform = new ScaleTransform(x.tileInformation.PositionInfo.scaleX, x.tileInformation.PositionInfo.scaleY);
                }
            }
        }

        //Callback or Event stuff
        public event SidebarPanelCallback callback
        {
            // Synchronized locks the panel instance while a handler is added or removed.
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add
            {
                this._callback += value;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove
            {
                this._callback -= value;
            }
        }
        public void OnCallback(SidebarPanelCallbackArgs e)
        {
            // Invokes the delegate directly, so a handler must be subscribed before any tile is
            // added or removed.
            _callback.Invoke(e);
        }

        //Event invokes
        private void SidebarPanel_MouseUp(object sender, MouseButtonEventArgs e)
        {
            // OriginalSource is the panel itself only for clicks on empty panel area, not on tiles
            // or splitters.
            if (e.OriginalSource is ISidebarPanel)
            {
                // Right click needs the parent to be a FrameworkElement with a ContextMenu set.
                if (e.ChangedButton == MouseButton.Right)
                {
                    ((FrameworkElement)this.Parent).ContextMenu.IsOpen = true;
                }
                else if (e.ChangedButton == MouseButton.Left)
                {
                    e.Handled = true; 
                    // Marks the click handled and gives foreground focus to the window of class
                    // Shell_TrayWnd.
                    SetForegroundWindow(FindWindow("Shell_TrayWnd", ""));
                }
            }
        }
        UIElementCollection ISidebarPanel.Children
        {
            get
            {
                return this.Children;
            }
        }
    }
}
