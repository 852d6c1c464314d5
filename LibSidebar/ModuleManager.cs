/*
 * Loads tile plug-ins from the assemblies listed in a tile store, hosts each one as a SidebarTile
 * on a panel, and keeps a crashing tile from taking the sidebar down with it. Constructing a
 * ModuleManager stores the panel in the static CurrentPanel and hooks assembly resolution and the
 * dispatcher's unhandled-exception events. LoadAndAddTile adds tiles through CurrentPanel, so a
 * ModuleManager must be constructed before tiles are loaded. A UI-thread crash is traced to a tile
 * by comparing the folder of the throwing type's assembly with each SidebarTile.AssemblyDirectory.
 * Splitter rows rescale a neighbouring tile while dragged and record the scale in its TileInfo,
 * and clicking a tile opens a Flyout window that a Pin can unpin and close.
 */
using System;
using System.Linq;
using System.IO;
using System.Windows.Controls;
using System.Reflection;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Windows.Input;
using System.Windows.Threading;
using System.Diagnostics;
using Wrappers;
using System.Runtime.InteropServices;
using System.Windows.Interop;
using Path = System.Windows.Shapes.Path;

namespace Applications.Sidebar
{
    /// <summary>
    /// Owns the process-wide hooks that load tile assemblies and turn a tile's crash into the
    /// removal of that tile.
    /// </summary>
    public class ModuleManager
    {
        /// <summary>
        /// Shared by every instance and by the static loaders; each new ModuleManager overwrites it
        /// with its own panel.
        /// </summary>
        public static ISidebarPanel CurrentPanel;

        public ModuleManager(ISidebarPanel panel)
        {
            // The handlers are added once per instance and are never removed here.
            AppDomain.CurrentDomain.AssemblyResolve += new ResolveEventHandler(CurrentDomain_AssemblyResolve);
            // The filter sets RequestCatch, which makes the dispatcher raise UnhandledException
            // below instead of letting the exception go straight through.
            Application.Current.Dispatcher.UnhandledExceptionFilter +=new DispatcherUnhandledExceptionFilterEventHandler(Dispatcher_UnhandledExceptionFilter);
            Application.Current.Dispatcher.UnhandledException += new DispatcherUnhandledExceptionEventHandler(Dispatcher_UnhandledException);
            CurrentPanel = panel;
        }

        /// <summary>
        /// Maps a UI-thread exception to the tile whose assembly threw it. On a match it logs,
        /// removes and flags that tile and marks the exception handled; otherwise it only logs.
        /// </summary>
        private void Dispatcher_UnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e)
        {
            StackTrace st = new StackTrace(e.Exception);
            // Frame 0 is the method where the exception was thrown, so a throw inside a tile's own
            // code yields a type from that tile's assembly. A throw inside framework code called
            // by the tile yields a framework type, and no tile matches.
            Type tileType = st.GetFrame(0).GetMethod().DeclaringType;
            SidebarTile[] tiles = CurrentPanel.getSidebarTiles();
            foreach (SidebarTile t in tiles)
            {
                // The match is exact string equality of folder paths, so when several tiles share
                // a folder, the first one in the array is the one removed.
                if (Directory.GetParent(tileType.Assembly.Location).FullName == t.AssemblyDirectory)
                {
                    SidebarCrashLogger.WriteCrashLog(e.Exception);
                    CurrentPanel.removeTileFromSidebar(t);
                    TileInfoOps.flagTileAsError(t.tileInformation, true);
                    MessageBox.Show(t.tileInformation.Name + " encountered an error. It has been removed from the Sidebar. Error information can be found on the settings window");
                    CurrentPanel.OnCallback(new SidebarPanelCallbackArgs() { Reason = SidebarPanelCallbackReason.TileCrashed });
                    // Handled stops the dispatcher from treating the exception as unhandled, and
                    // the return ensures only one tile is removed per exception.
                    e.Handled = true;
                    return;
                }
            }
            // No tile matched, so the crash is logged under the exception's Source and Handled
            // stays false.
            SidebarCrashLogger.WriteCrashLog(e.Exception);
        }

        private void Dispatcher_UnhandledExceptionFilter(object sender, DispatcherUnhandledExceptionFilterEventArgs e)
        {
            e.RequestCatch = true;
        }


        /// <summary>
        /// Reads every TileInfo stored for the location and adds each to the sidebar. An empty
        /// store adds nothing and skips arranging.
        /// </summary>
        public static void loadTilesAndPopulate(TileInfoOps.TileInfoLocation location, ISidebarPanel panel)
        {
            TileInfo[] tileInfos = TileInfoOps.getTileInfoFromReg(location);
            if (tileInfos.Length > 0)
            {
                foreach (TileInfo info in tileInfos)
                {
                    try
                    {
                        // Each tile has its own try, so one failing tile does not stop the rest of
                        // the array from loading.
                        LoadAndAddTile(info, panel);
                    }
                    catch(ArgumentNullException)
                    {
                        // An ArgumentNullException arises, for example, when a stored Path is null
                        // and Assembly.LoadFile rejects it.
                        MessageBox.Show("The TileInfo Database is either corrupt or old. It will be replaced by a default configuration", "Error loading tiles", MessageBoxButton.OK, MessageBoxImage.Error);
                        // The LoadTiles store is rebuilt whatever location was read, and the loop
                        // continues over the array it already holds.
                        TileInfoOps.rebuildTileInfoDbReg(TileInfoOps.TileInfoLocation.LoadTiles);
                    }
                    catch (TargetInvocationException tie)
                    {
                        // Only errors that LoadAndAddTile does not handle itself reach here. The
                        // tile is flagged and the loop moves on.
                        MessageBox.Show("A Tile has encountered an error whilst loading. It will be removed from your profile. More details are available from the Sidebar Configuration screen", "Error loading tile", MessageBoxButton.OK, MessageBoxImage.Error);
                        TileInfoOps.flagTileAsError(info, true);
                    }
                    catch (NullReferenceException nre)
                    {
                        MessageBox.Show("A Tile has encountered an error whilst loading. It will be removed from your profile. More details are available from the Sidebar Configuration screen", "Error loading tile", MessageBoxButton.OK, MessageBoxImage.Error);
                        TileInfoOps.flagTileAsError(info, true);
                    }
                }
                // Arranges once, after every tile has had its chance to be added.
                panel.ArrangeSidebarTiles();
            }
        }

        /// <summary>
        /// Loads the assembly at info.Path and creates one tile per type that derives directly from
        /// BaseTile, adding it through CurrentPanel rather than the panel argument. Errors from
        /// loading the file or listing its types propagate to the caller.
        /// </summary>
        public static void LoadAndAddTile(TileInfo info, ISidebarPanel panel)
        {
            Assembly assembly = Assembly.LoadFile(info.Path);
            foreach (Type t in assembly.GetTypes())
            {
                // Only the direct base class is checked, so a type deriving from a subclass of
                // BaseTile is skipped.
                if (t.BaseType == typeof(BaseTile))
                {
                    try
                    {
                        // CreateInstance wraps an exception thrown by the tile's constructor in a
                        // TargetInvocationException, which is caught below.
                        Tile content = (Tile)assembly.CreateInstance(t.FullName);
                        // A tile whose SidebarContent is null is silently left out and is not
                        // flagged.
                        if (content.SidebarContent != null)
                        {
                            CurrentPanel.addTileToSidebar(content, info);
                        }
                    }
                    catch (NullReferenceException nre)
                    {
                        MessageBox.Show("A Tile has encountered an error whilst loading. It will be removed from your profile. More details are available from the Sidebar Configuration screen", "Error loading tile", MessageBoxButton.OK, MessageBoxImage.Error);
                        TileInfoOps.flagTileAsError(info, true);
                        // The break stops scanning the assembly's remaining types after the first
                        // failing tile.
                        break;
                    }
                    catch (TargetInvocationException tie)
                    {
                        MessageBox.Show("A Tile has encountered an error whilst loading. It will be removed from your profile. More details are available from the Sidebar Configuration screen", "Error loading tile", MessageBoxButton.OK, MessageBoxImage.Error);
                        TileInfoOps.flagTileAsError(info, true);
                        break;
                    }
                }
            }
            assembly = null;
        }

        #region Assembly Resolution
        /// <summary>
        /// Lets the runtime find a dependency that it cannot locate on its own by searching the
        /// folders below this library. A null result leaves the load failed.
        /// </summary>
        Assembly CurrentDomain_AssemblyResolve(object sender, ResolveEventArgs args)
        {
            string searchResult = searchForAssembly(args.Name);
            if (string.IsNullOrEmpty(searchResult))
                return null;
            else
                return Assembly.LoadFile(searchResult);
        }

        private string searchForAssembly(string p)
        {
            string dllToSearch = p.Substring(0, p.IndexOf(",", 0)) + ".dll";
            // The search is recursive through every subfolder of the calling assembly's directory.
            string[] search = Directory.GetFiles(System.IO.Path.GetDirectoryName(Assembly.GetCallingAssembly().Location), dllToSearch, SearchOption.AllDirectories);
            // A file name found zero times or more than once gives null, so an ambiguous match is
            // not loaded.
            if (search.Length == 1)
                return search[0];
            return null;
        }
        #endregion
    }

    /// <summary>
    /// Thin row splitter placed between tiles in a VerticalSidebarPanel. Dragging it rescales the
    /// tile on one side rather than only resizing rows.
    /// </summary>
    class Splitter :  GridSplitter
    {
        #region Code Behind

        /// <summary>
        /// Set by whoever places the splitter; chooses whether DragCompleted resets the row below
        /// or the row above.
        /// </summary>
        public bool isOverOuterTile;

        public Splitter(double leftOffset)
        {
            this.Opacity = .85;
            this.Height = 3;

            this.VerticalAlignment = VerticalAlignment.Stretch;
            this.HorizontalAlignment = HorizontalAlignment.Stretch;

            // PreviousAndNext makes the drag resize the rows directly above and below the
            // splitter's own row.
            this.ResizeBehavior = GridResizeBehavior.PreviousAndNext;
            this.ResizeDirection = GridResizeDirection.Rows;
            Grid.SetRowSpan(this, 1);

            this.DragDelta += new DragDeltaEventHandler(Splitter_DragDelta);
            this.DragCompleted += new DragCompletedEventHandler(Splitter_DragCompleted);

            this.Background = new LinearGradientBrush(Color.FromArgb(0x40, 0xff, 0xff, 0xff), Color.FromArgb(0x85, 0xFF, 0xFF, 0xFF), new Point(1, 0.5), new Point(0, 0.5));
            this.BorderThickness = new Thickness(0, 1.25, 0, 1.25);
            this.BorderBrush = new SolidColorBrush(Color.FromArgb(101, 0, 0, 0));
        }

        /// <summary>
        /// When the drag ends, the resized row is put back to Auto so that it sizes to the scaled
        /// tile instead of keeping the dragged pixel height.
        /// </summary>
        private void Splitter_DragCompleted(object sender, DragCompletedEventArgs e)
        {
            Grid grid = (Grid)((GridSplitter)sender).Parent;
            int x = Grid.GetRow((UIElement)sender);
            if (((Splitter)sender).isOverOuterTile)
            {
                // The outer tile sits in the row below the splitter.
                grid.RowDefinitions[x + 1].Height = GridLength.Auto;
            }
            else
            {
                // A non-outer tile sits in the row above the splitter.
                grid.RowDefinitions[x - 1].Height = GridLength.Auto;
            }
        }

        /// <summary>
        /// Recomputes a tile's scale during the drag. An outer tile is looked for in the row below,
        /// any other tile in the row above, and only the first qualifying tile is changed.
        /// </summary>
        private void Splitter_DragDelta(object sender, DragDeltaEventArgs e)
        {
            // The parent must be a VerticalSidebarPanel; any other parent makes this cast throw.
            VerticalSidebarPanel sPanel = (VerticalSidebarPanel)((GridSplitter)sender).Parent;
            int x = Grid.GetRow((UIElement)sender);
            foreach (object row in sPanel.Children)
            {
                // An exact type check, so subclasses of SidebarTile are ignored.
                if (row.GetType() == typeof(SidebarTile))
                {
                    SidebarTile tile = (SidebarTile)row;
                    if (Grid.GetRow(tile) == (x + 1))
                    {
                        if (tile.IsOuterTile)
                        {
                            // With a row 200 high, a drag of -20 and content 110 high, scaleY is
                            // (200 + 20) / 110 = 2.0. Dragging downwards (a positive change)
                            // shrinks the tile.
                            double scaleY = (sPanel.RowDefinitions[x + 1].ActualHeight - e.VerticalChange) / tile.tileContent.SidebarContent.Height;
                            // Width cancels out, so scaleX always equals scaleY and the tile
                            // scales uniformly.
                            double scaleX = (scaleY * tile.tileContent.SidebarContent.Width) / tile.tileContent.SidebarContent.Width;
                            // The scale is applied only if the scaled width still fits the panel;
                            // otherwise the tile keeps its previous scale.
                            if ((scaleX * tile.tileContent.SidebarContent.Width) <= sPanel.ActualWidth)
                            {
                                ((ScaleTransform)tile.LayoutTransform).ScaleY = scaleY;
                                ((ScaleTransform)tile.LayoutTransform).ScaleX = scaleX;


                                // The new scale replaces the tile's PositionInfo in its TileInfo.
                                SidebarTilePositionInfo posInfo = new SidebarTilePositionInfo();
                                posInfo.scaleY = scaleY;
                                posInfo.scaleX = scaleX;
                                tile.tileInformation.PositionInfo = posInfo;
                            }
                            // The spacer row is left alone; any other row above the splitter is
                            // reset to Auto.
                            if (sPanel.spacerIdx == x - 1)
                                return;
                            sPanel.RowDefinitions[x - 1].Height = GridLength.Auto;
                            return;
                        }
                    }
                    if (Grid.GetRow(tile) == (x - 1))
                    {
                        if (!tile.IsOuterTile)
                        {
                            // Uses the row height the splitter has already set. A row 150 high
                            // over content 100 high gives a scale of 1.5.
                            double scaleY = sPanel.RowDefinitions[x - 1].ActualHeight / (tile.tileContent.SidebarContent.Height);
                            double scaleX = (scaleY * tile.tileContent.SidebarContent.Width) / tile.tileContent.SidebarContent.Width;
                            if ((scaleX * tile.tileContent.SidebarContent.Width) <= sPanel.ActualWidth)
                            {
                                ((ScaleTransform)tile.LayoutTransform).ScaleY = scaleY;
                                ((ScaleTransform)tile.LayoutTransform).ScaleX = scaleX;

                                SidebarTilePositionInfo posInfo = new SidebarTilePositionInfo();
                                posInfo.scaleY = scaleY;
                                posInfo.scaleX = scaleX;
                                tile.tileInformation.PositionInfo = posInfo;
                            }
                            return;
                        }
                    }
                }

            }
        }

        #endregion
    }

    /// <summary>
    /// Panel item wrapping one plug-in Tile together with its TileInfo. It also records the folder
    /// the tile was loaded from, which the crash handler matches against.
    /// </summary>
    public class SidebarTile : HeaderedContentControl
    {
        #region Code Behind

        public bool IsOuterTile;
        public Tile tileContent;
        public TileInfo tileInformation;
        /// <summary>
        /// The parent folder of the tile's assembly; ModuleManager compares it to the folder of a
        /// throwing type's assembly.
        /// </summary>
        public string AssemblyDirectory;

        /// <summary>
        /// Passed to every Flyout this tile opens; false keeps the flyout out of Alt+Tab.
        /// </summary>
        public bool showFlyoutOnAltTab = true;

        public SidebarTile(Tile content, TileInfo info, bool ShowFlyoutOnAltTab)
        {
            try
            {
                showFlyoutOnAltTab = ShowFlyoutOnAltTab;
                // Any exception in these steps, such as a null content, is logged to the tile's
                // crash log, and the object is left only partly set up.
                AssemblyDirectory = Directory.GetParent(content.GetType().Assembly.Location).FullName;
                IsOuterTile = info.IsOuterTile;
                tileInformation = info;
                tileContent = content;
                this.Content = tileContent.SidebarContent;
                this.Margin = new Thickness(3, 0, 0, 0);
                // Splitter casts LayoutTransform to ScaleTransform, so it must remain a
                // ScaleTransform.
                this.LayoutTransform = new ScaleTransform(1, 1);
                this.MouseUp += new MouseButtonEventHandler(SidebarTile_MouseUp);

                // The context menu exists only when the tile reports a configuration window.
                if (tileContent.hasConfigWindow)
                {
                    setupContextMenu();
                }
            }
            catch (Exception e)
            {
                SidebarCrashLogger.WriteCrashLogTile(e, info);
            }
        }

        void configItem_Click(object sender, RoutedEventArgs e)
        {
            // Handlers are attached to whatever window ConfigurationWindow returns each time the
            // item is clicked.
            Window wdw = tileContent.ConfigurationWindow;
            wdw.Closing += new System.ComponentModel.CancelEventHandler(wdw_Closing);
            wdw.Loaded += new RoutedEventHandler(wdw_Loaded);
            // ShowDialog blocks until the window closes, so the tile's Opened and Closing
            // callbacks both run inside this call.
            wdw.ShowDialog();
        }

        void wdw_Loaded(object sender, RoutedEventArgs e)
        {
            tileContent.OnConfigurationWindowOpened((Window)sender);
        }

        void wdw_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            tileContent.OnConfigurationWindowClosing((Window)sender);
        }

        void setupContextMenu()
        {
            MenuItem configItem = new MenuItem() { Header = "Configure " + this.tileInformation.Name };
            configItem.Click += new RoutedEventHandler(configItem_Click);
            ContextMenu cm = new ContextMenu();
            cm.Items.Add(configItem);
            this.ContextMenu = cm;
        }

        /// <summary>
        /// A left-button release on a tile with a flyout opens a new Flyout. Failures are logged
        /// against the tile instead of reaching the dispatcher handler.
        /// </summary>
        void SidebarTile_MouseUp(object sender, MouseButtonEventArgs e)
        {
            if (e.ChangedButton == MouseButton.Left && tileContent.hasFlyout)
            {
                try
                {
                    Flyout flyout = new Flyout(this, showFlyoutOnAltTab);
                    flyout.Closing += new System.ComponentModel.CancelEventHandler(flyout_Closing);
                    flyout.ShowFlyout();
                    // OnFlyoutOpened runs after ShowFlyout has already shown the window and set
                    // its content.
                    tileContent.OnFlyoutOpened();
                }
                catch (Exception ex)
                {
                    SidebarCrashLogger.WriteCrashLogTile(ex, tileInformation);
                }
            }
        }

        void flyout_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            tileContent.OnFlyoutClosing();
        }
    #endregion
    }

    /// <summary>
    /// Borderless, transparent, topmost window that shows a tile's FlyoutContent. It closes when it
    /// loses focus until its Pin is clicked.
    /// </summary>
    class Flyout : Window
    {
        #region Code Behind
        private SidebarTile tile;
        private bool AltTab = true;

        /// <summary>
        /// GetWindowLong and SetWindowLong are used to change the window's extended style in
        /// ShowFlyout.
        /// </summary>
        [DllImport("user32.dll")]
        internal static extern int GetWindowLong(IntPtr hWnd, int nIndex);

        [DllImport("user32.dll")]
        internal static extern int SetWindowLong(IntPtr hWnd, int nIndex, int dwNewLong);

        public Flyout()
        {
        }

        /// <summary>
        /// Sizes the window to the content plus 20 in height and 5 in width; content 300 by 200
        /// gives a 305 by 220 window. Its top is aligned with the tile's top on screen.
        /// </summary>
        public Flyout(SidebarTile _tile, bool ShowOnAltTab)
        {
            tile = _tile;
            AltTab = ShowOnAltTab;
            Point p = tile.PointToScreen(new Point(0, 0));
            AllowsTransparency = true;
            Background = Brushes.Transparent;
            WindowStyle = WindowStyle.None;
            Height = tile.tileContent.FlyoutContent.Height + 20;
            Width = tile.tileContent.FlyoutContent.Width + 5;
            this.ShowInTaskbar = false;
            this.Topmost = true;
            Top = p.Y;
            this.Loaded += new RoutedEventHandler(flyout_Loaded);
            this.Closed += new EventHandler(flyout_Closed);
            // Closing on deactivation makes a click elsewhere dismiss the flyout; Pin removes this
            // handler when unpinned.
            this.Deactivated += new EventHandler(flyout_Deactivated);
        }

        public void ShowFlyout()
        {
            // The window is shown first so that it has a window handle for HwndSource, the blur
            // call and the style change.
            this.Show();
            HwndSource src = HwndSource.FromHwnd(new WindowInteropHelper(this).Handle);
            // FlyoutContent is placed inside the frame built by addBGToFlyout, which Pin also
            // receives so that it can act on this window.
            Content = addBGToFlyout(tile.tileContent.FlyoutContent, this, src);
            if (Dwm.IsEnabled())
            {
                using (System.Drawing.Region region = new System.Drawing.Region())
                using (System.Drawing.Graphics graphics = System.Drawing.Graphics.FromHwnd(src.Handle))
                {
                    // An infinite region makes the blur cover the whole client area; ReleaseHrgn
                    // then returns the GDI region handle that GetHrgn created.
                    region.MakeInfinite();
                    IntPtr hRgn = region.GetHrgn(graphics);
                    Dwm.SetBlurBehindClientArea(src.Handle, Dwm.BlurBehindWindowFlags.DwmBbEnable | Dwm.BlurBehindWindowFlags.DwmBbBlurregion | Dwm.BlurBehindWindowFlags.DwmBbTransitiononmaximized, true, hRgn, false);
                    region.ReleaseHrgn(hRgn);
                }
            }
            if (!AltTab)
            {
                int styles = GetWindowLong(src.Handle, (int)GetWindowLongMessage.GWL_EXSTYLE);
                // 0x80 is WS_EX_TOOLWINDOW, which keeps the flyout out of the Alt+Tab list.
                SetWindowLong(src.Handle, (int)GetWindowLongMessage.GWL_EXSTYLE, styles | 0x80);
            }
        }

        /// <summary>
        /// Builds Border &gt; Border &gt; Grid. The grid has the pin at top right, a glare strip
        /// down the left column, and the content across the bottom row. flyout_Closed depends on
        /// this exact nesting.
        /// </summary>
        private static UIElement addBGToFlyout(FrameworkElement frameworkElement, Window flyout, HwndSource source)
        {
            Border mainBorder = new Border() { BorderBrush = Brushes.Black, BorderThickness = new Thickness(1) };
            Border innerBorder = new Border() { BorderBrush = new SolidColorBrush(Color.FromArgb(0xAA, 0xC8, 0xC8, 0xC8)), BorderThickness = new Thickness(1) };
            Grid flyoutGrid = new Grid();
            flyoutGrid.ColumnDefinitions.Add(new ColumnDefinition() { Width = GridLength.Auto });
            flyoutGrid.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Star) });
            flyoutGrid.RowDefinitions.Add(new RowDefinition() { Height = GridLength.Auto });
            flyoutGrid.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(1, GridUnitType.Star) });
            flyoutGrid.Background = new SolidColorBrush(Color.FromArgb(0xAA, 0, 0, 0));
            Pin pin = new Pin(source, flyout);
            pin.HorizontalAlignment = HorizontalAlignment.Right;
            pin.Margin = new Thickness(0, 3, 5, 3);
            flyoutGrid.Children.Add(pin);
            Grid.SetColumn(pin, 1);
            Grid.SetRow(pin, 0);
            Grid.SetRowSpan(pin, 1);
            Grid.SetColumnSpan(pin, 1);
            Grid glare = makeGlare();
            // The glare is added before the content, so the content draws on top of it where they
            // overlap.
            flyoutGrid.Children.Add(glare);
            Grid.SetColumn(glare, 0);
            Grid.SetRow(glare, 0);
            Grid.SetRowSpan(glare, 2);
            Grid.SetColumnSpan(glare, 1);
            flyoutGrid.Children.Add(frameworkElement);
            Grid.SetColumn(frameworkElement, 0);
            Grid.SetRow(frameworkElement, 1);
            Grid.SetRowSpan(frameworkElement, 1);
            Grid.SetColumnSpan(frameworkElement, 2);
            mainBorder.Child = innerBorder;
            innerBorder.Child = flyoutGrid;
            return mainBorder;
        }

        /// <summary>
        /// Clears the grid so that the tile's FlyoutContent has no parent and can be placed in the
        /// next Flyout. Any exception from the casts is swallowed.
        /// </summary>
        private static void flyout_Closed(object sender, EventArgs e)
        {
            Window flyout = (Window)sender;
            try
            {
                ((Grid)((Border)((Border)flyout.Content).Child).Child).Children.Clear();
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Builds an 80-wide white fade plus a curved sheen path for the flyout's left side.
        /// </summary>
        private static Grid makeGlare()
        {
            Grid g = new Grid()
            {
                Background = new LinearGradientBrush()
                {
                    StartPoint = new Point(0, 0.5),
                    EndPoint = new Point(1, 0.5),
                    GradientStops = new GradientStopCollection()
                        {
                            new GradientStop(){Offset = 0, Color = Color.FromArgb(0x28, 0xff,0xff,0xff)},
                            new GradientStop(){Offset=1, Color = Color.FromArgb(0x00, 0xff, 0xff, 0xff)}
                        }
                },
                Width = 80
            };
            // Stretch.Fill matters to Pin.flyout_MouseDown: pressing on this path still drags the
            // window, while the pin's paths, with no stretch, do not.
            Path p = new Path()
            {
                Stretch = Stretch.Fill,
                Width = 80,
                Data = Geometry.Parse("M 0.05,0 Q 0.25,0.5 0.05,1 L 0.45,1 Q 0.6,0.5, 0.45,0 L 0.025,0")
            };
            LinearGradientBrush bg = new LinearGradientBrush()
            {
                StartPoint = new Point(0, 0.5),
                EndPoint = new Point(1, 0.5),
                GradientStops = new GradientStopCollection()
                    {
                        new GradientStop(){Offset = 0, Color = Color.FromArgb(0x6E, 0xff, 0xff,0xff)},
                        new GradientStop(){Offset=0.75, Color = Color.FromArgb(0x1E, 0xff, 0xff, 0xff)},
                        new GradientStop(){Offset=1, Color=Color.FromArgb(0x0F, 0xff, 0xff, 0xff)}
                    }
            };
            p.Fill = bg;
            g.Children.Add(p);
            return g;
        }

        public static void showFlyout(SidebarTile tile, bool showOnAltTab)
        {
        }

        private static void flyout_Deactivated(object sender, EventArgs e)
        {
            Window flyout = (Window)sender;
            flyout.Close();
        }

        /// <summary>
        /// Puts the flyout flush with the primary monitor's right edge. If the bottom would pass
        /// the screen, it is pulled up, e.g. height 1080 with Top 1000 and a 200-high flyout gives
        /// Top 880.
        /// </summary>
        private static void flyout_Loaded(object sender, RoutedEventArgs e)
        {
            System.Drawing.Size size = System.Windows.Forms.SystemInformation.PrimaryMonitorSize;
            Window flyout = (Window)sender;
            flyout.Left = size.Width - flyout.Width;
            if ((flyout.Top + flyout.Height) > size.Height)
            {
                flyout.Top = size.Height - flyout.Height;
            }
            e.Handled = true;
        }

        /// <summary>
        /// 15 by 15 button in the flyout's top row. The first left click unpins the flyout and
        /// shows a cross; clicking the cross closes it.
        /// </summary>
        internal class Pin : Canvas
        {
            [DllImport("user32.dll")]
            public static extern bool ReleaseCapture();

            [DllImport("user32.dll")]
            public static extern int SendMessage(IntPtr hWnd, int Msg, int wParam, int lParam);
            private const int SC_MOVE = 0xF010;
            private const int WM_SYSCOMMAND = 0x0112;

            [DllImport("user32")]
            private static extern int SetWindowPos(IntPtr hwnd, int hwndInsertAfter, int x, int y, int cx, int cy, int wFlags);

            /// <summary>
            /// True while the flyout still closes on deactivation and shows the arrow.
            /// </summary>
            private bool isPinned = true;
            private Window flyout;
            private HwndSource hs;
            private const double width = 15;
            private const double height = 15;

            public Pin(HwndSource source, Window wdw)
            {
                flyout = wdw;
                hs = source;
                Height = height;
                Width = width;
                MouseUp += new MouseButtonEventHandler(Pin_MouseUp);
                Children.Add(makeArrow());
            }

            public Path makeArrow()
            {
                Path p = new Path();
                p.Data = Geometry.Parse("M 15,5 L 7.5,5 L 7.5,0 L 0,7.5 L 7.5,15 L 7.5,10 L 15,10 L 15,5");
                p.Fill = Brushes.LightGray;
                return p;
            }

            public Path makeCross()
            {
                Path p = new Path();
                p.Data = Geometry.Parse("M 3.25,0 L 7.5,5.5 L 10.75,0 L 15,3.25 L 9.5,7.5 L 15,10.75 L 10.75,15 L 7.5,9.5 L 3.75,15 L 0,10.75 L 5.5,7.5 L 0,3.25 L 3.25,0");
                p.Fill = Brushes.DarkRed;
                p.Stroke = Brushes.Black;
                p.StrokeThickness = 1;
                return p;
            }

            /// <summary>
            /// Attached only after unpinning. A left press anywhere except an unstretched Path,
            /// such as the pin's own cross, drags the flyout.
            /// </summary>
            private void flyout_MouseDown(object sender, MouseButtonEventArgs e)
            {
                if (e.ChangedButton == MouseButton.Left)
                {
                    if (e.OriginalSource.GetType() != typeof(Path))
                    {
                        flyout.DragMove();
                        e.Handled = true;
                    }
                    else if (e.OriginalSource.GetType() == typeof(Path) && ((Path)e.OriginalSource).Stretch != Stretch.None)
                    {
                        flyout.DragMove();
                        e.Handled = true;
                    }
                }
            }

            /// <summary>
            /// Toggles from pinned to unpinned on the first click and closes the flyout on the
            /// next. Handled stops the click from reaching anything else.
            /// </summary>
            private void Pin_MouseUp(object sender, MouseButtonEventArgs e)
            {
                if (e.ChangedButton == MouseButton.Left)
                {
                    if (isPinned)
                    {
                        flyout.Topmost = false;
                        // Removal works with a new delegate because delegates to the same static
                        // method compare equal.
                        flyout.Deactivated -= new EventHandler(Flyout.flyout_Deactivated);
                        isPinned = false;
                        flyout.MouseDown += new MouseButtonEventHandler(flyout_MouseDown);
                        Children.Clear();
                        Children.Add(makeCross());
                    }
                    else
                    {
                        Point p = PointToScreen(new Point(0, 0));
                        // The -1 and the flags 0x0001 | 0x0002 ask Windows to make the main window
                        // topmost without changing its size or position.
                        SetWindowPos(((HwndSource)PresentationSource.FromVisual(Application.Current.MainWindow)).Handle, -1, (int)p.X - (int)flyout.Width, (int)p.Y, 0, 0, 0x0001 | 0x0002);
                        flyout.Close();
                    }
                    e.Handled = true;
                }
            }
        }
        #endregion
    }
}
