using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace StickyNotesTile.UI
{
    /// <summary>
    /// Picks a note's colour: a click on a swatch sets SelectedColor and closes with true.
    /// </summary>
    public partial class ColorPickerDialog : Window
    {
        public Color StartingColor { get; set; }
        public Color SelectedColor { get; set; }

        public ColorPickerDialog()
        {
            InitializeComponent();
        }

        private void OnSwatchClick(object sender, RoutedEventArgs e)
        {
            SelectedColor = ((SolidColorBrush)((Button)e.OriginalSource).Background).Color;
            DialogResult = true;
        }
    }
}
