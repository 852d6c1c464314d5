/*
 * Shows the docked notes one at a time, with a counter, previous and next navigation, and buttons
 * for new notes and screen captures. The note field holds the model being shown, and the Note
 * element shows its text. LoadNote switches between notes and re-lays the control either for a
 * note or for the empty state. Text edits, colour picks and new notes write into the model and
 * call Tile.SaveNotes or Tile.StoreNote. The font size scales with the control's on-screen width,
 * computed once the control is loaded and again whenever its parent resizes. The snip menu only
 * records a choice; the capture runs when the menu closes.
 */
using System;
using System.IO;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using StickyNotesTile.UI;
using System.Windows.Media.Imaging;
using StickyNotesTile.Snipping;
using Microsoft.Win32;
using System.Windows.Interop;

namespace StickyNotesTile.Controls
{
    /// <summary>
    /// Interaction logic for StickyNoteSidebarContent.xaml
    /// </summary>
    public partial class StickyNoteSidebarContent : UserControl
    {
        /// <summary>
        /// The model being shown; LoadNote sets it, and sets it to null when no note is given. The
        /// similarly named Note is the on-screen element, not this field.
        /// </summary>
        public Note note = new Note(true);
        /// <summary>
        /// The capture picked in the snip menu; OnSnipMenuClosed reads it and then resets it to
        /// None.
        /// </summary>
        SnippingOperation operation = SnippingOperation.Freeshape;

        public StickyNoteSidebarContent()
        {
            InitializeComponent();
            this.Loaded += OnControlLoaded;

            // Starts on the first attached note, or on the empty layout when there is none.
            if (Tile.GetAttachedNotes().Count > 0) LoadNote(Tile.GetAttachedNotes()[0]);
            else LoadNote(null);
        }

        /// <summary>
        /// Hooks the parent's SizeChanged and sets the font here rather than in the constructor.
        /// GetScreenSize passes Window.GetWindow to WindowInteropHelper, so the control must
        /// already sit in a window, as it does once loaded into one.
        /// </summary>
        private void OnControlLoaded(object sender, RoutedEventArgs e)
        {
            (Parent as FrameworkElement).SizeChanged += OnRealSizeChanged;
            UpdateFont();
        }
        /// <summary>
        /// Maps the top-left and bottom-right corners to screen coordinates, takes their difference
        /// and scales each axis by DPI over 96. For example, a 150-unit difference at DpiX 144
        /// gives 150 × 1.5 = 225. It also sets the window's composition background to fully
        /// transparent.
        /// </summary>
        public Size GetScreenSize(FrameworkElement ctrl)
        {
            var windowInteropHelper = new System.Windows.Interop.WindowInteropHelper(Window.GetWindow(ctrl));
            var hwnd = windowInteropHelper.Handle;
            var presentationSource = HwndSource.FromHwnd(hwnd);
            presentationSource.CompositionTarget.BackgroundColor = System.Windows.Media.Color.FromArgb(0x00, 0x00, 0x00, 0x00);
            using (var graphicsFactor = System.Drawing.Graphics.FromHwnd(hwnd))
            {
                Point tl = new Point(0, 0);
                Point br = new Point(ctrl.ActualWidth, ctrl.ActualHeight);
                Point screenbr = ctrl.PointToScreen(br);
                Point screentl = ctrl.PointToScreen(tl);
                Vector offset = screenbr - screentl;
                return new Size((offset.X * (graphicsFactor.DpiX / 96)),
                          (offset.Y * (graphicsFactor.DpiY / 96)));
            }
        }
        /// <summary>
        /// Sets the font to DockedFontSize × 180 / width, so a wider control gets smaller text. At
        /// a width of 225 and a setting of 12, 180 / 225 = 0.8, so the size becomes 9.6.
        /// </summary>
        private void OnRealSizeChanged(object sender, SizeChangedEventArgs e)
        {
            Size size = GetScreenSize(this);
            double relative = 180 / size.Width;
            Note.FontSize = TileSettings.DockedFontSize * relative;
        }

        /// <summary>
        /// The field is set before Note.Text. If the Note element's text-changed handler runs on
        /// that assignment, it therefore writes into the note just loaded rather than the previous
        /// one.
        /// </summary>
        public void LoadNote(Note note)
        {
            if (note != null)
            {
                this.note = note;
                Note.Text = note.Text;
                NoteGrid.Visibility = Visibility.Visible;
                NewButton.Margin = new Thickness(1, 8, 0, 0);
                NewLabel.Visibility = Visibility.Collapsed;
                SnipButton.Margin = new Thickness(1, 31, 0, 0);
                CaptureLabel.Visibility = Visibility.Collapsed;
                // A shown note uses height 80 with the buttons moved up and the New and Capture
                // labels hidden. The empty layout below uses 56 and shows both labels.
                Height = 80;
                Note.Background = new SolidColorBrush(note.Background);
                NoteList list = Tile.GetAttachedNotes();
                // Shows the note's 1-based position in Tile's attached list over the list length;
                // index 2 of 5 shows "3/5". A note missing from the list gives IndexOf -1 and
                // shows "0/5".
                Counter.Content = (list.IndexOf(note) + 1).ToString() + "/" + list.Count.ToString();
            }
            else
            {
                this.note = null;
                NoteGrid.Visibility = Visibility.Collapsed;
                NewLabel.Visibility = Visibility.Visible;
                NewButton.Margin = new Thickness(1, 4, 0, 0);
                SnipButton.Margin = new Thickness(1, 29, 0, 0);
                CaptureLabel.Visibility = Visibility.Visible;
                Height = 56;
            }
        }
        #region EventHandlers
        protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonUp(e);
        }
        private void OnNextNoteClick(object sender, RoutedEventArgs e)
        {
            NextNote();
        }
        /// <summary>
        /// Steps forward and wraps, so with 3 notes index 2 goes to 0. A current note not found in
        /// the list loads the first one, and an empty list leaves the view unchanged.
        /// </summary>
        public void NextNote()
        {
            NoteList list = Tile.GetAttachedNotes();
            if (list.Count > 0)
            {
                int index = list.IndexOf(note);
                if (index >= 0)
                {
                    if (index < list.Count - 1) index++;
                    else index = 0;
                    LoadNote(list[index]);
                }
                else
                {
                    LoadNote(list[0]);
                }
            }
        }
        /// <summary>
        /// Mirror of NextNote: index 0 wraps to the last entry, so with 3 notes 0 becomes 2. A
        /// current note not found in the list again falls back to the first one.
        /// </summary>
        public void PreviousNote()
        {
            NoteList list = Tile.GetAttachedNotes();
            if (list.Count > 0)
            {
                int index = list.IndexOf(note);
                if (index >= 0)
                {
                    if (index > 0) index--;
                    else index = list.Count - 1;
                    LoadNote(list[index]);
                }
                else
                {
                    LoadNote(list[0]);
                }
            }
        }
        private void OnPreviousNoteClick(object sender, RoutedEventArgs e)
        {
            PreviousNote();
        }
        /// <summary>
        /// Copies every edit into the model and calls Tile.SaveNotes, so saving happens per
        /// keystroke.
        /// </summary>
        private void OnNoteTextChanged(object sender, TextChangedEventArgs e)
        {
            note.Text = Note.Text;
            Tile.SaveNotes();
        }
        private void OnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (e.ClickCount == 2)
            {
                //This till means that the ui is request to undock this note.
                //The boss(Tile) will have to follow the order.
                Tile.DetachNote();
            }
        }
        private void OnTileUnloaded(object sender, RoutedEventArgs e)
        {
            Tile.IsExiting = true;
        }
        /// <summary>
        /// Creates a docked note whose text is its creation time, then shows it. StoreNote runs
        /// before LoadNote, because LoadNote builds the counter from Tile.GetAttachedNotes().
        /// </summary>
        public void NewNote()
        {
            note = new Note(true);
            note.CreationTime = DateTime.Now;
            note.IsAttached = true;
            note.Background = Tile.GetDefaultColor();
            note.Text = note.CreationTime.ToString();
            Tile.StoreNote(note);
            LoadNote(note);
        }
        /// <summary>
        /// Same steps with the given text; OnPreviewDrop calls it once per dropped text file.
        /// </summary>
        public void NewNote(string text)
        {
            note = new Note(true);
            note.CreationTime = DateTime.Now;
            note.IsAttached = true;
            note.Background = Tile.GetDefaultColor();
            note.Text = text;
            Tile.StoreNote(note);
            LoadNote(note);
        }
        /// <summary>
        /// Applies the docked settings with the same width scaling as OnRealSizeChanged, so the
        /// size follows the on-screen width from the start.
        /// </summary>
        public void UpdateFont()
        {
            Note.FontFamily = new FontFamily(TileSettings.DockedFontFamily);
            Size size = GetScreenSize(this);
            double relative = 180 / size.Width;
            Note.FontSize = TileSettings.DockedFontSize * relative;
            if (TileSettings.DockedFontBold)
                Note.FontWeight = FontWeights.Bold;
            else
                Note.FontWeight = FontWeights.Normal;

            if (TileSettings.DockedFontItalic)
                Note.FontStyle = FontStyles.Italic;
            else
                Note.FontStyle = FontStyles.Normal;
        }
        private void OnContextMenuOpening(object sender, ContextMenuEventArgs e)
        {

        }
        private void OnMenuConfigureClick(object sender, RoutedEventArgs e)
        {
            ConfigurationWindow config = new ConfigurationWindow();
            config.Closing += delegate { Tile.UpdateFont(); };
            config.ShowDialog();
        }
        /// <summary>
        /// Shows another note if any remain, otherwise the empty layout. NextNote looks up the
        /// deleted note; if it is no longer in the list, the not-found branch loads the first note.
        /// </summary>
        private void OnMenuDeleteClick(object sender, RoutedEventArgs e)
        {
            Tile.DeleteNote(this.note);
            if (Tile.GetAttachedNotes().Count > 0)
                NextNote();
            else
                LoadNote(null);
        }
        private void OnMenuUndockClick(object sender, RoutedEventArgs e)
        {
            Tile.DetachNote();
        }
        /// <summary>
        /// Unlike StickyNote.SetBackground, this recolours only the Note element and the model
        /// before saving.
        /// </summary>
        private void OnMenuColorClick(object sender, RoutedEventArgs e)
        {
            ColorPickerDialog dialog = new ColorPickerDialog();
            dialog.StartingColor = note.Background;
            bool? result = dialog.ShowDialog();
            if (result == true)
            {
                note.Background = dialog.SelectedColor;
                Note.Background = new SolidColorBrush(note.Background);
                Tile.SaveNotes();
            }
        }

        /// <summary>
        /// TileSettings.AreNewNotesPlacedToDesktop chooses between a desktop window, whose
        /// parameterless constructor creates and stores its own note, and a docked note added here.
        /// </summary>
        private void OnNewButtonClick(object sender, RoutedEventArgs e)
        {
            if (TileSettings.AreNewNotesPlacedToDesktop)
            {
                new StickyNote().Show();
            }
            else
            {
                NewNote();
            }
        }
        /// <summary>
        /// Allows copy or move when at least one dropped file ends in .txt, compared
        /// case-insensitively. A file drop with no .txt file leaves Effects as it came, and any
        /// other data sets None.
        /// </summary>
        private void OnPreviewDragOver(object sender, DragEventArgs e)
        {
            if (e.Data.GetDataPresent(DataFormats.FileDrop, true))
            {
                string[] fileNames = e.Data.GetData(DataFormats.FileDrop) as string[];
                foreach (string fileName in fileNames)
                {
                    if (Path.GetExtension(fileName).Equals(".txt", StringComparison.CurrentCultureIgnoreCase))
                    {
                        e.Effects = DragDropEffects.Copy | DragDropEffects.Move;
                        e.Handled = true;
                    }
                }
            }
            else
            {
                e.Effects = DragDropEffects.None;
            }
        }
        /// <summary>
        /// Each existing .txt file becomes its own note, read whole with Encoding.Default. Each
        /// NewNote call loads its note, so the last file read ends up shown. The event is marked
        /// handled whatever was dropped.
        /// </summary>
        private void OnPreviewDrop(object sender, DragEventArgs e)
        {
            if (e.Data.GetDataPresent(DataFormats.FileDrop, true))
            {
                string[] fileNames = e.Data.GetData(DataFormats.FileDrop) as string[];
                foreach (string fileName in fileNames)
                {
                    if (File.Exists(fileName) && Path.GetExtension(fileName).Equals(".txt", StringComparison.CurrentCultureIgnoreCase))
                    {
                        TextReader text = new StreamReader(fileName, System.Text.Encoding.Default);
                        NewNote(text.ReadToEnd());
                        text.Close();
                    }
                }
            }
            e.Handled = true;
        }

        /// <summary>
        /// Opens the menu against SnipButton. The menu items only set operation, and
        /// OnSnipMenuClosed carries out the choice.
        /// </summary>
        private void OnSnipButtonClick(object sender, RoutedEventArgs e)
        {
            //snipping stuff
            ContextMenu menu = (ContextMenu)FindResource("SnipMenu");
            menu.PlacementTarget = this.SnipButton;
            menu.IsOpen = true;
        }

        private void OnCaptureFreeClick(object sender, RoutedEventArgs e)
        {
            operation = SnippingOperation.Freeshape;
        }

        private void OnCaptureRectClick(object sender, RoutedEventArgs e)
        {
            operation = SnippingOperation.Rectangle;
        }

        private void OnCaptureWindowClick(object sender, RoutedEventArgs e)
        {
            operation = SnippingOperation.Window;
        }

        private void OnCaptureFullScreenClick(object sender, RoutedEventArgs e)
        {
            operation = SnippingOperation.ScreenDefault;
        }

        private void OnCaptureFullScreenSaveAsClick(object sender, RoutedEventArgs e)
        {
            operation = SnippingOperation.Screen;
        }

        /// <summary>
        /// Screen asks where to save, ScreenDefault saves straight to
        /// TileSettings.DefaultSnapshotLocation, and Rectangle opens a CapturingWindow over a
        /// full-screen capture. Resetting to None afterwards means a later close with no item
        /// picked captures nothing.
        /// </summary>
        private void OnSnipMenuClosed(object sender, RoutedEventArgs e)
        {
            if (operation == SnippingOperation.Screen)
            {
                // The screen is captured before the save dialog opens, so the dialog is not in the
                // image.
                BitmapSource snapshot = Capture.CaptureFullScreen();
                SaveFileDialog dialog = new SaveFileDialog();
                // Builds the name from the date and time, with slashes and backslashes turned into
                // hyphens and colons into underscores, since Windows file names may not contain
                // these characters.
                dialog.FileName = DateTime.Now.ToShortDateString().Replace("/", "-").Replace("\\", "-") + " " + DateTime.Now.ToLongTimeString().Replace(":", "_") + TileSettings.DefaultSnapshotExtension;
                // Each filter offers extensions that Capture.Save maps to an encoder; a name with
                // any other extension is not written.
                dialog.Filter = "PNG|*.png|JPEG|*.jpg;*.jpeg;*.jpe|BMP|*.bmp;*.dib";
                bool? result = dialog.ShowDialog();
                if (result == true)
                    Capture.Save(snapshot, dialog.FileName);
            }
            if (operation == SnippingOperation.ScreenDefault)
            {
                BitmapSource snapshot = Capture.CaptureFullScreen();
                string fileName = Path.Combine(TileSettings.DefaultSnapshotLocation, DateTime.Now.ToShortDateString().Replace("/", "-").Replace("\\", "-") + " " + DateTime.Now.ToLongTimeString().Replace(":", "_") + TileSettings.DefaultSnapshotExtension);
                Capture.Save(snapshot, fileName);
            }
            else if (operation == SnippingOperation.Rectangle)
            {
                new CapturingWindow(Capture.CaptureFullScreen()).Show();
            }
            operation = SnippingOperation.None;
        }
        #endregion
    }
}
