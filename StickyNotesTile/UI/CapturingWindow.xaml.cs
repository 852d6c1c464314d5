/*
 * Shows a given screenshot and lets the user drag out a rectangle on the Surface element. Mouse
 * down records the start point and captures the mouse, and each move redraws the Selection
 * rectangle from the start to the pointer. Mouse up converts the rectangle from Surface units into
 * screenshot pixels, closes the window and saves the crop when it has any area. Escape closes the
 * window without saving.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using StickyNotesTile.Snipping;

namespace StickyNotesTile.UI
{
    /// <summary>
    /// Shows a screenshot over the whole screen; the rectangle dragged on it is saved to the
    /// default snapshot location. Escape closes it without a capture.
    /// </summary>
    public partial class CapturingWindow : Window
    {
        private BitmapSource screenshot;
        private Point start;

        public CapturingWindow(BitmapSource screenshot)
        {
            InitializeComponent();
            this.screenshot = screenshot;
            Screenshot.Source = screenshot;
        }

        private void OnKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
                Close();
        }

        private void OnMouseDown(object sender, MouseButtonEventArgs e)
        {
            start = e.GetPosition(Surface);
            Selection.Visibility = Visibility.Visible;
            ShowSelection(start);
            CaptureMouse();
        }

        private void OnMouseMove(object sender, MouseEventArgs e)
        {
            if (IsMouseCaptured)
                ShowSelection(e.GetPosition(Surface));
        }

        private void ShowSelection(Point end)
        {
            Canvas.SetLeft(Selection, Math.Min(start.X, end.X));
            // Taking the minimum corner and absolute differences lets the drag go in any
            // direction; for example, start (100,80) and end (40,120) draw at (40,80), sized
            // 60×40.
            Canvas.SetTop(Selection, Math.Min(start.Y, end.Y));
            Selection.Width = Math.Abs(end.X - start.X);
            Selection.Height = Math.Abs(end.Y - start.Y);
        }

        private void OnMouseUp(object sender, MouseButtonEventArgs e)
        {
            if (!IsMouseCaptured)
                return;
            ReleaseMouseCapture();
            Rect area = new Rect(start, e.GetPosition(Surface));
            // The scale maps Surface units to screenshot pixels: a 1920-pixel-wide image on a
            // 960-wide Surface gives 2, so a selection at X 100 becomes pixel 200.
            double scaleX = screenshot.PixelWidth / Surface.ActualWidth;
            double scaleY = screenshot.PixelHeight / Surface.ActualHeight;
            Int32Rect pixels = new Int32Rect((int)(area.X * scaleX), (int)(area.Y * scaleY), (int)(area.Width * scaleX), (int)(area.Height * scaleY));
            // Clamping keeps the crop inside the image when the drag ends past its right or bottom
            // edge.
            pixels.Width = Math.Min(pixels.Width, screenshot.PixelWidth - pixels.X);
            pixels.Height = Math.Min(pixels.Height, screenshot.PixelHeight - pixels.Y);
            Close();
            if (pixels.Width > 0 && pixels.Height > 0)
            {
                // The name is the current date and time with slashes, backslashes and colons
                // replaced, since those characters cannot appear in a file name, followed by the
                // chosen extension.
                string fileName = Path.Combine(TileSettings.DefaultSnapshotLocation, DateTime.Now.ToShortDateString().Replace("/", "-").Replace("\\", "-") + " " + DateTime.Now.ToLongTimeString().Replace(":", "_") + TileSettings.DefaultSnapshotExtension);
                Capture.Save(new CroppedBitmap(screenshot, pixels), fileName);
            }
        }
    }
}
