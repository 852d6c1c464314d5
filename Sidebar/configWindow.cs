/*
 * Lets the user view and edit sidebar options held in one GeneralOptions object, which is read
 * when the window is built and written back only when it closes. The Loaded handler copies those
 * options into the checkboxes and size combo, fills the tile list from the store of all tiles and
 * picks a preview picture. The Closed handler reads the controls back, saves the options and adds
 * or removes a per-user Run registry value to match autostart. Dropping a file on the tile tab
 * validates it, appends it to that store and refreshes the list. Controls and handlers are
 * attached by the two Connect methods while the markup loads, so the control fields are usable
 * only after InitializeComponent.
 */
namespace Applications.Sidebar
{
    using System;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.IO;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Documents;
    using System.Windows.Markup;
    using System.Windows.Media.Imaging;
    using Microsoft.Win32;

    public class configWindow : Window, IComponentConnector, IStyleConnector
    {
        /// <summary>
        /// The working copy of the options; control changes reach it only in configWindow_Closed,
        /// and only then are they saved.
        /// </summary>
        private GeneralOptions opts;
        /// <summary>
        /// Cleared and refilled in place rather than replaced, so anything bound to this instance
        /// sees new contents without rebinding.
        /// </summary>
        private ObservableCollection<TileInfo> _infoArray;
        internal configWindow confWindow;
        internal TabControl tabControl1;
        internal CheckBox autostartCBX;
        internal CheckBox flyoutATabCBX;
        internal TabItem tileTabItem;
        internal ListBox TIListBX;
        internal WarningBox TileErrorWarningBox;
        internal CheckBox topmostCBX;
        internal CheckBox overlapCBX;
        internal CheckBox dropshadowCBX;
        internal CheckBox manualsizeCBX;
        internal ComboBox sizeCOMBO;
        internal System.Windows.Controls.Image previewImg;
        internal Button rebuildDBTN;
        private bool _contentLoaded;

        /// <summary>
        /// Returns the same collection instance every time; the drop handler assigns it as the tile
        /// list's ItemsSource.
        /// </summary>
        public ObservableCollection<TileInfo> infoArray
        {
            get
            {
                return this._infoArray;
            }
        }

        /// <summary>
        /// The collection and options are set up before the markup loads, so nothing reached during
        /// loading finds them null.
        /// </summary>
        public configWindow()
        {
            this._infoArray = new ObservableCollection<TileInfo>();
            this.opts = SidebarOptions.readOptions();
            this.InitializeComponent();
            this.Closed += new EventHandler(this.configWindow_Closed);
            this.Loaded += new RoutedEventHandler(this.configWindow_Loaded);
        }

        /// <summary>
        /// Runs after the Connect methods have filled the control fields, which is why the controls
        /// are first touched here.
        /// </summary>
        private void configWindow_Loaded(object sender, RoutedEventArgs e)
        {
            this.topmostCBX.IsChecked = this.opts.topmost;
            this.autostartCBX.IsChecked = this.opts.autostart;
            this.overlapCBX.IsChecked = this.opts.overlapsTB;
            this.dropshadowCBX.IsChecked = this.opts.dropshadow;
            this.flyoutATabCBX.IsChecked = this.opts.flyoutsOnAltTab;
            // Small, Medium and Large map to combo indexes 0, 1 and 2; Manual leaves the combo
            // selection as the markup set it and disables the combo instead.
            switch (this.opts.sizeoptions)
            {
                case SidebarSizeOptions.Small:
                    this.sizeCOMBO.SelectedIndex = 0;
                    break;

                case SidebarSizeOptions.Medium:
                    this.sizeCOMBO.SelectedIndex = 1;
                    break;

                case SidebarSizeOptions.Large:
                    this.sizeCOMBO.SelectedIndex = 2;
                    break;

                case SidebarSizeOptions.Manual:
                    this.manualsizeCBX.IsChecked = true;
                    this.sizeCOMBO.IsEnabled = false;
                    break;
            }
            // The preview is chosen after the checkboxes are set because setPreviewImg reads their
            // states rather than the options.
            this.refreshInfoArray();
            this.setPreviewImg();
        }

        /// <summary>
        /// Each IsChecked value is read with .Value, so every checkbox is expected to hold true or
        /// false rather than null here.
        /// </summary>
        private void configWindow_Closed(object sender, EventArgs e)
        {
            this.opts.topmost = this.topmostCBX.IsChecked.Value;
            this.opts.autostart = this.autostartCBX.IsChecked.Value;
            this.opts.overlapsTB = this.overlapCBX.IsChecked.Value;
            this.opts.dropshadow = this.dropshadowCBX.IsChecked.Value;
            this.opts.flyoutsOnAltTab = this.flyoutATabCBX.IsChecked.Value;
            // The manual checkbox takes priority over the combo. An index outside 0 to 2, such as
            // -1 with nothing selected, matches no case and keeps the previously loaded size.
            if (this.manualsizeCBX.IsChecked.Value)
            {
                this.opts.sizeoptions = SidebarSizeOptions.Manual;
            }
            else
            {
                switch (this.sizeCOMBO.SelectedIndex)
                {
                    case 0:
                        this.opts.sizeoptions = SidebarSizeOptions.Small;
                        break;

                    case 1:
                        this.opts.sizeoptions = SidebarSizeOptions.Medium;
                        break;

                    case 2:
                        this.opts.sizeoptions = SidebarSizeOptions.Large;
                        break;
                }
            }
            // Options are saved before the registry is touched.
            SidebarOptions.saveOptions(this.opts);
            // Opens HKEY_CURRENT_USER\Software\Microsoft\Windows\CurrentVersion\Run for writing.
            using (RegistryKey key = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(@"Software\Microsoft\Windows\CurrentVersion\Run", true))
            {
                if (this.opts.autostart)
                {
                    // The executing assembly's path is wrapped in quotes so a path with spaces is kept
                    // as one command rather than split at the first space.
                    key.SetValue("sidebar.exe", "\"" + System.Reflection.Assembly.GetExecutingAssembly().Location + "\"", RegistryValueKind.String);
                }
                else
                {
                    // Passing false makes the delete quiet when the value is already absent, so
                    // turning autostart off twice does not throw.
                    key.DeleteValue("sidebar.exe", false);
                }
            }
        }

        /// <summary>
        /// Uses only the first newly selected item; a pure deselection has no added items and is
        /// ignored. Selecting a tile without an error leaves the warning box showing whatever it
        /// was last given.
        /// </summary>
        private void tileBX_Changed(object sender, SelectionChangedEventArgs e)
        {
            if (this.TIListBX.Items.Count != 0 && e.AddedItems.Count != 0)
            {
                TileInfo info = (TileInfo)e.AddedItems[0];
                if (info.HasError)
                {
                    // With no contact data, the link points to the CrashLogs folder beside the
                    // entry assembly. The trailing backslash makes the Uri name the folder itself.
                    if (info.DeveloperContact == null)
                    {
                        this.TileErrorWarningBox.SetValue(WarningBox.MainWarningProperty, "This tile has previously crashed. The developer has not given any contact information. You can view the crash log below:");
                        this.TileErrorWarningBox.SetValue(WarningBox.BottomLinkTextProperty, "View the crash log");
                        string logDirectory = Directory.GetParent(System.Reflection.Assembly.GetEntryAssembly().Location).FullName + @"\CrashLogs";
                        this.TileErrorWarningBox.SetValue(WarningBox.BottomLinkUriProperty, new Uri(logDirectory + @"\"));
                    }
                    else if (info.DeveloperContact.contactMethod == PreferredDeveloperContact.Email)
                    {
                        this.TileErrorWarningBox.SetValue(WarningBox.MainWarningProperty, "This tile has previously crashed. You can send information about the crash to the developer by clicking below:");
                        this.TileErrorWarningBox.SetValue(WarningBox.BottomLinkTextProperty, "Send information to developer");
                        // The mail link joins the address and the escaped subject into one
                        // mailto string.
                        this.TileErrorWarningBox.SetValue(WarningBox.BottomLinkUriProperty, new Uri("mailto:" + info.DeveloperContact.emailAddress + @"?subject=" + Uri.EscapeDataString(info.DeveloperContact.emailSubject ?? "")));
                    }
                    else if (info.DeveloperContact.contactMethod == PreferredDeveloperContact.Website)
                    {
                        // A contact method that is neither Email nor Website matches no branch,
                        // and the warning box keeps its previous text and link.
                        this.TileErrorWarningBox.SetValue(WarningBox.MainWarningProperty, "This tile has previously crashed. You can visit the developer's website for help by clicking below:");
                        this.TileErrorWarningBox.SetValue(WarningBox.BottomLinkTextProperty, "Visit the developer's website");
                        this.TileErrorWarningBox.SetValue(WarningBox.BottomLinkUriProperty, new Uri(info.DeveloperContact.websiteURL));
                    }
                }
            }
        }

        /// <summary>
        /// Chooses one of four pictures from two checkbox states. For example, drop shadow on with
        /// overlap off gives withDS_noOL.png from the Resources folder under the tile DLL path.
        /// </summary>
        private void setPreviewImg()
        {
            if (this.opts != null)
            {
                string tileDllPath = UsefulMethods.getTileDllPath();
                string path = tileDllPath + @"\Resources\";
                BitmapImage bitmap = null;
                if (this.dropshadowCBX.IsChecked.Value)
                {
                    if (this.overlapCBX.IsChecked.Value)
                    {
                        bitmap = new BitmapImage(new Uri(path + @"withDS_withOL.png"));
                    }
                    else
                    {
                        bitmap = new BitmapImage(new Uri(path + @"withDS_noOL.png"));
                    }
                }
                else if (this.overlapCBX.IsChecked.Value)
                {
                    bitmap = new BitmapImage(new Uri(path + @"noDS_withOL.png"));
                }
                else
                {
                    bitmap = new BitmapImage(new Uri(path + @"noDS_noOL.png"));
                }
                this.previewImg.Source = bitmap;
            }
        }

        /// <summary>
        /// Replaces the list with a fresh read of the store of all tiles, so repeated calls never
        /// duplicate entries.
        /// </summary>
        private void refreshInfoArray()
        {
            this._infoArray.Clear();
            TileInfo[] infoFromReg = TileInfoOps.getTileInfoFromReg(TileInfoOps.TileInfoLocation.AllTiles);
            foreach (TileInfo info in infoFromReg)
            {
                this._infoArray.Add(info);
            }
        }

        /// <summary>
        /// Offers a link effect only for file drops; other data is left unhandled.
        /// </summary>
        private void tileTabItem_DragEnter(object sender, System.Windows.DragEventArgs e)
        {
            if (e.Data.GetDataPresent(DataFormats.FileDrop))
            {
                e.Effects = DragDropEffects.Link;
                e.Handled = true;
            }
        }

        /// <summary>
        /// Only the first dropped path is used; any further files in the same drop are ignored.
        /// </summary>
        private void tileTabItem_Drop(object sender, System.Windows.DragEventArgs e)
        {
            if (e.Data.GetDataPresent(DataFormats.FileDrop))
            {
                string[] sourceArray = e.Data.GetData(DataFormats.FileDrop) as string[];
                string path = sourceArray[0];
                try
                {
                    // A TargetInvocationException raised while checking or reading the tile is
                    // shown to the user. Other exception types are not caught here.
                    if (TileInfoOps.checkValidTile(path))
                    {
                        TileInfoOps.appendTileInfoToReg(TileInfoOps.getTileInfoFromPath(path), TileInfoOps.TileInfoLocation.AllTiles);
                        MessageBox.Show("The tile was installed successfully", "Tile installed", MessageBoxButton.OK);
                        this.refreshInfoArray();
                        // Selects the last entry in the refreshed list and then binds the list box
                        // to the shared collection.
                        this.TIListBX.SelectedIndex = this.TIListBX.Items.Count - 1;
                        this.TIListBX.ItemsSource = this.infoArray;
                    }
                    else
                    {
                        MessageBox.Show("This is not a valid Sidebar tile", "Installation Error", MessageBoxButton.OK);
                    }
                }
                catch (System.Reflection.TargetInvocationException exception)
                {
                    MessageBox.Show("The tile had errors loading. Please contact the developer\nThe error was:" + exception.Message, "Error loading tile", MessageBoxButton.OK, MessageBoxImage.Hand);
                }
                e.Handled = true;
            }
        }

        /// <summary>
        /// Used by the warning box's links. A null Uri gets a message instead of a launch.
        /// </summary>
        private void ErrorLink_Click(object sender, RoutedEventArgs e)
        {
            Hyperlink link = (Hyperlink)sender;
            if (link.NavigateUri == null)
            {
                MessageBox.Show("Invalid link. Data has either been moved, or was never there");
            }
            else
            {
                try
                {
                    // Process.Start hands the string to the shell, so a folder opens in the file
                    // browser, a mailto link in the mail program and a web address in the browser.
                    Process.Start(link.NavigateUri.ToString());
                }
                catch (System.ComponentModel.Win32Exception)
                {
                    // Every Win32Exception from the launch gets the crash-log message, even when
                    // the failed link was mail or web.
                    MessageBox.Show("Crash log directory not found");
                    return;
                }
            }
        }

        /// <summary>
        /// Shared by both the overlap and drop-shadow checkboxes, since the preview depends on
        /// both.
        /// </summary>
        private void dropshadowCBX_Click(object sender, RoutedEventArgs e)
        {
            this.setPreviewImg();
        }

        /// <summary>
        /// Opens the clicked link's address through the shell.
        /// </summary>
        private void ELRENEXLink_Click(object sender, RoutedEventArgs e)
        {
            Hyperlink link = (Hyperlink)sender;
            Process.Start(link.NavigateUri.ToString());
        }

        /// <summary>
        /// Keeps the combo disabled while manual sizing is on, matching configWindow_Loaded and
        /// configWindow_Closed, where the manual checkbox overrides the combo.
        /// </summary>
        private void manualsizeCBX_Click(object sender, RoutedEventArgs e)
        {
            if (((CheckBox)sender).IsChecked.Value)
            {
                this.sizeCOMBO.IsEnabled = false;
            }
            else
            {
                this.sizeCOMBO.IsEnabled = true;
            }
        }

        private void rebuild_Click(object sender, RoutedEventArgs e)
        {
            // Nothing changes unless the user answers Yes.
            if (MessageBox.Show("The Sidebar will uninstall all tiles except the Clock, and then close. Are you sure you wish to continue?", "Confirm restoring database", MessageBoxButton.YesNo) == MessageBoxResult.Yes)
            {
                // Closes the main window first, then rebuilds both the AllTiles and LoadTiles stores,
                // then ends the application.
                Application.Current.MainWindow.Close();
                TileInfoOps.rebuildTileInfoDbReg(TileInfoOps.TileInfoLocation.AllTiles);
                TileInfoOps.rebuildTileInfoDbReg(TileInfoOps.TileInfoLocation.LoadTiles);
                Application.Current.Shutdown();
            }
        }

        /// <summary>
        /// Loads the window's markup once; _contentLoaded stops a second call from loading it
        /// again.
        /// </summary>
        [DebuggerNonUserCode]
        public void InitializeComponent()
        {
            if (!this._contentLoaded)
            {
                this._contentLoaded = true;
                System.Uri resourceLocator = new System.Uri("/Sidebar;component/configwindow.xaml", System.UriKind.Relative);
                Application.LoadComponent(this, resourceLocator);
            }
        }

        /// <summary>
        /// Binds the named handler method to this window instance as a delegate of the requested
        /// type.
        /// </summary>
        [DebuggerNonUserCode]
        internal Delegate _CreateDelegate(Type delegateType, string handler)
        {
            return Delegate.CreateDelegate(delegateType, this, handler);
        }

        /// <summary>
        /// Each connection id marks one named element in the markup. The matching field is stored
        /// and, for some elements, event handlers are attached. An id not listed here sets
        /// _contentLoaded.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never), DebuggerNonUserCode]
        void IComponentConnector.Connect(int connectionId, object target)
        {
            switch (connectionId)
            {
                case 1:
                    this.confWindow = (configWindow)target;
                    return;

                case 4:
                    this.tabControl1 = (TabControl)target;
                    return;

                case 5:
                    this.autostartCBX = (CheckBox)target;
                    return;

                case 6:
                    this.flyoutATabCBX = (CheckBox)target;
                    return;

                case 7:
                    this.tileTabItem = (TabItem)target;
                    // Drag-enter and drop are taken on the whole tile tab, so a file can be
                    // dropped anywhere on it.
                    this.tileTabItem.DragEnter += new DragEventHandler(this.tileTabItem_DragEnter);
                    this.tileTabItem.Drop += new DragEventHandler(this.tileTabItem_Drop);
                    return;

                case 8:
                    ((Hyperlink)target).Click += new RoutedEventHandler(this.ELRENEXLink_Click);
                    return;

                case 9:
                    this.TIListBX = (ListBox)target;
                    this.TIListBX.SelectionChanged += new SelectionChangedEventHandler(this.tileBX_Changed);
                    return;

                case 10:
                    this.TileErrorWarningBox = (WarningBox)target;
                    return;

                case 11:
                    this.topmostCBX = (CheckBox)target;
                    return;

                case 12:
                    this.overlapCBX = (CheckBox)target;
                    // The overlap checkbox reuses the drop-shadow handler because both only
                    // refresh the preview.
                    this.overlapCBX.Click += new RoutedEventHandler(this.dropshadowCBX_Click);
                    return;

                case 13:
                    this.dropshadowCBX = (CheckBox)target;
                    this.dropshadowCBX.Click += new RoutedEventHandler(this.dropshadowCBX_Click);
                    return;

                case 14:
                    this.manualsizeCBX = (CheckBox)target;
                    this.manualsizeCBX.Click += new RoutedEventHandler(this.manualsizeCBX_Click);
                    return;

                case 15:
                    this.sizeCOMBO = (ComboBox)target;
                    return;

                case 16:
                    this.previewImg = (System.Windows.Controls.Image)target;
                    return;

                case 17:
                    this.rebuildDBTN = (Button)target;
                    this.rebuildDBTN.Click += new RoutedEventHandler(this.rebuild_Click);
                    return;
            }
            this._contentLoaded = true;
        }

        /// <summary>
        /// Handles hyperlinks created from styles or templates rather than named fields. Each one
        /// created is wired to ErrorLink_Click, so every such link shares that handler.
        /// </summary>
        [DebuggerNonUserCode, EditorBrowsable(EditorBrowsableState.Never)]
        void IStyleConnector.Connect(int connectionId, object target)
        {
            switch (connectionId)
            {
                case 2:
                    ((Hyperlink)target).Click += new RoutedEventHandler(this.ErrorLink_Click);
                    return;

                case 3:
                    ((Hyperlink)target).Click += new RoutedEventHandler(this.ErrorLink_Click);
                    return;
            }
        }
    }
}
