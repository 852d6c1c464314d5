/*
 * Shows one note as its own desktop window and keeps a Note object in step with it. The
 * parameterless constructor creates and stores a fresh note at once. The Note-taking constructor
 * only keeps its argument in detachedNote and copies it into the window when Loaded fires. After
 * that, the text, size and move handlers all call UpdateNote, which writes the window's state back
 * into the note and calls Tile.SaveNotes. The close button hands the note back through
 * Tile.StoreNote and Tile.AttachNote, and the delete menu passes it to Tile.DeleteNote.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System;
using System.ComponentModel;
using StickyNotesTile.UI;
using System.Windows.Interop;

namespace StickyNotesTile.Controls
{
    public partial class StickyNote : Window
    {
        /// <summary>
        /// Set only by the Note-taking constructor; OnWindowLoaded passes it to LoadNote.
        /// </summary>
        public Note detachedNote;
        /// <summary>
        /// The note every handler reads and writes; LoadNote swaps in a different object as its
        /// last step.
        /// </summary>
        public Note note = new Note(false);

        public StickyNote()
        {
            InitializeComponent();
            note.CreationTime = DateTime.Now;
            // Takes the window's position and size as they stand before Show, so the note has
            // bounds even if the window is never moved.
            note.Bounds = new Rect(base.Left, base.Top, base.Width, base.Height);
            note.IsAttached = false;

            Title = note.CreationTime.ToString();
            // SetBackground writes the colour into note as well as into the four painted elements,
            // so the new note gets Tile's default colour.
            SetBackground(Tile.GetDefaultColor());
            // StoreNote runs before AddEventHandlers; from then on each size or move change calls
            // UpdateNote, which calls Tile.SaveNotes.
            Tile.StoreNote(note);
            AddEventHandlers();
            UpdateFont();
        }

        #region EventHandlers
        /// <summary>
        /// Runs after Loaded for the Note-taking constructor. LoadNote dereferences its argument,
        /// so that constructor must be given a non-null note.
        /// </summary>
        private void OnWindowLoaded(object sender, RoutedEventArgs e)
        {
            LoadNote(this.detachedNote);
        }

        private void OnWindowClosing(object sender, CancelEventArgs e)
        {
        }

        private void OnBodyTextChanged(object sender, TextChangedEventArgs e)
        {
            this.UpdateNote();
        }

        public void LoadNote(Note note)
        {
            // Flags the incoming note as detached, matching what UpdateNote writes for every note
            // this window holds.
            note.IsAttached = false;

            Title = note.CreationTime.ToString();
            Body.Text = note.Text;
            Left = note.Bounds.Left;
            Top = note.Bounds.Top;
            Width = note.Bounds.Width;
            Height = note.Bounds.Height;
            Topmost = note.Topmost;
            SetBackground(note.Background);
            // Set last: the changes above update the note being shown, which would lose its bounds.
            this.note = note;
        }

        private void AddEventHandlers()
        {
            SizeChanged += OnSizeChanged;
            LocationChanged += OnLocationChanged;
        }

        private void OnLocationChanged(object sender, EventArgs e)
        {
            UpdateNote();
        }

        private void OnSizeChanged(object sender, SizeChangedEventArgs e)
        {
            UpdateNote();
        }

        /// <summary>
        /// Unlike the parameterless constructor, this one neither sets a creation time nor calls
        /// Tile.StoreNote; only Loaded hands the note to LoadNote.
        /// </summary>
        public StickyNote(Note note)
        {
            InitializeComponent();
            Loaded += OnWindowLoaded;
            AddEventHandlers();
            this.detachedNote = note;
            UpdateFont();
        }

        private void OnMenuColorClick(object sender, RoutedEventArgs e)
        {
            ColorPickerDialog dialog = new ColorPickerDialog();
            dialog.StartingColor = note.Background;
            bool? result = dialog.ShowDialog();
            // ShowDialog returns a nullable bool. Only an explicit true applies the colour, so
            // cancelling or closing the picker leaves the note unchanged.
            if (result == true)
            {
                SetBackground(dialog.SelectedColor);
                Tile.SaveNotes();
            }
        }

        private void OnMenuOptionsClick(object sender, RoutedEventArgs e)
        {
            ConfigurationWindow config = new ConfigurationWindow();
            // The handler runs on any close of the configuration window, including a cancel, so
            // Tile.UpdateFont is called each time.
            config.Closing += delegate { Tile.UpdateFont(); };
            config.ShowDialog();
        }

        private void OnMenuDeleteClick(object sender, RoutedEventArgs e)
        {
            Tile.DeleteNote(this.note);
            Close();
        }

        private void OnCaptionMouseDown(object sender, MouseButtonEventArgs e)
        {
            DragMove();
        }

        private void OnButtonCloseClick(object sender, MouseButtonEventArgs e)
        {
            // Captures the latest text, bounds and topmost flag first, so the note handed back
            // holds the window's final state. Close then removes the window, and Tile.AttachNote
            // takes the note.
            UpdateNote();
            Tile.StoreNote(note);
            Close();
            Tile.AttachNote(note);
        }

        /// <summary>
        /// Called from the text, size and move handlers, so it copies the whole window state and
        /// saves on every keystroke, resize step or move step. It forces IsAttached to false on
        /// each call.
        /// </summary>
        private void UpdateNote()
        {
            note.IsAttached = false;
            note.Text = Body.Text;
            note.Bounds = new Rect(Left, Top, Width, Height);
            note.Topmost = Topmost;
            Tile.SaveNotes();
        }

        /// <summary>
        /// Paints each element with its own brush of the same colour and records the colour in
        /// note. It does not call Tile.SaveNotes itself; OnMenuColorClick does that after it.
        /// </summary>
        public void SetBackground(Color color)
        {
            AngleBg.Fill = new SolidColorBrush(color);
            PaperAngleBg.Fill = new SolidColorBrush(color);
            TopBg.Background = new SolidColorBrush(color);
            MainBackground.Background = new SolidColorBrush(color);
            note.Background = color;
        }

        /// <summary>
        /// Runs on every move of the window, so the note's bounds follow a drag.
        /// </summary>
        protected override void OnLocationChanged(EventArgs e)
        {
            UpdateNote();
        }

        /// <summary>
        /// Reads the undocked font settings from TileSettings; the docked sidebar uses its own set.
        /// </summary>
        public void UpdateFont()
        {
            Body.FontFamily = new FontFamily(TileSettings.UndockedFontFamily);
            Body.FontSize = TileSettings.UndockedFontSize;
            if (TileSettings.UndockedFontBold)
                Body.FontWeight = FontWeights.Bold;
            else
                Body.FontWeight = FontWeights.Normal;

            if (TileSettings.UndockedFontItalic)
                Body.FontStyle = FontStyles.Italic;
            else
                Body.FontStyle = FontStyles.Normal;
        }

        private void OnMenuTypeClick(object sender, RoutedEventArgs e)
        {
            // Type mode swaps the mode icon and gives Body ZIndex 1, which draws it above siblings
            // in its panel that keep the default 0.
            MenuModeimage.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri("/StickyNotesTile;component/Resources/kb_hover.png", UriKind.Relative));
            Panel.SetZIndex(Body, 1);
        }

        private void OnMenuInkClick(object sender, RoutedEventArgs e)
        {
            // Ink mode sets Body back to ZIndex 0. Among siblings with equal ZIndex, their order
            // in the panel decides which is drawn on top.
            MenuModeimage.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri("/StickyNotesTile;component/Resources/penkbtoggle_hover.png", UriKind.Relative));
            Panel.SetZIndex(Body, 0);
        }
        #endregion
    }
}
