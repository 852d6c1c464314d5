/*
 * Fills the dialog's controls from TileSettings when it is constructed, offering the installed
 * font families, sorted by name, for both the docked and the undocked font. When OK is clicked it
 * writes every control back to TileSettings and closes. Settings are written only in OnOkClick, so
 * closing the dialog any other way stores nothing.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace StickyNotesTile.UI
{
    /// <summary>
    /// Edits TileSettings; OK stores them, Cancel leaves them as they were.
    /// </summary>
    public partial class ConfigurationWindow : Window
    {
        public ConfigurationWindow()
        {
            InitializeComponent();
            // Source gives each family's name, and one sorted array serves both combo boxes.
            string[] families = Fonts.SystemFontFamilies.Select(family => family.Source).OrderBy(name => name).ToArray();
            DockedFamily.ItemsSource = families;
            UndockedFamily.ItemsSource = families;
            DockedFamily.Text = TileSettings.DockedFontFamily;
            DockedSize.Text = TileSettings.DockedFontSize.ToString();
            DockedBold.IsChecked = TileSettings.DockedFontBold;
            DockedItalic.IsChecked = TileSettings.DockedFontItalic;
            UndockedFamily.Text = TileSettings.UndockedFontFamily;
            UndockedSize.Text = TileSettings.UndockedFontSize.ToString();
            UndockedBold.IsChecked = TileSettings.UndockedFontBold;
            UndockedItalic.IsChecked = TileSettings.UndockedFontItalic;
            NewNotesToDesktop.IsChecked = TileSettings.AreNewNotesPlacedToDesktop;
            SnapshotLocation.Text = TileSettings.DefaultSnapshotLocation;
            SnapshotExtension.Text = TileSettings.DefaultSnapshotExtension;
        }

        private void OnOkClick(object sender, RoutedEventArgs e)
        {
            double size;
            TileSettings.DockedFontFamily = DockedFamily.Text;
            // A size that does not parse, or is zero or negative, leaves the stored size
            // unchanged; for example, "abc" or "0" keeps the current size.
            if (double.TryParse(DockedSize.Text, out size) && size > 0)
                TileSettings.DockedFontSize = size;
            // IsChecked is nullable, so comparing it with true turns an unset (null) state into
            // false.
            TileSettings.DockedFontBold = DockedBold.IsChecked == true;
            TileSettings.DockedFontItalic = DockedItalic.IsChecked == true;
            TileSettings.UndockedFontFamily = UndockedFamily.Text;
            if (double.TryParse(UndockedSize.Text, out size) && size > 0)
                TileSettings.UndockedFontSize = size;
            TileSettings.UndockedFontBold = UndockedBold.IsChecked == true;
            TileSettings.UndockedFontItalic = UndockedItalic.IsChecked == true;
            TileSettings.AreNewNotesPlacedToDesktop = NewNotesToDesktop.IsChecked == true;
            TileSettings.DefaultSnapshotLocation = SnapshotLocation.Text;
            TileSettings.DefaultSnapshotExtension = SnapshotExtension.Text;
            Close();
        }
    }
}
