/*
 * Takes screenshots with GDI and saves them with WPF encoders. CaptureArea copies a screen
 * rectangle into a 32-bit DIB section through a memory device context, wraps it as a BitmapSource
 * converted to Rgb24, and then releases the GDI objects. CaptureFullScreen sizes that rectangle to
 * the primary screen in pixels. Save picks an encoder from the file extension, writes the file and
 * shows a toast whose click opens Explorer on it.
 */
using System.Windows.Media.Imaging;
using System.Windows;
using System.Windows.Interop;
using System;
using StickyNotesTile.UI;
using System.IO;

namespace StickyNotesTile.Snipping
{
    public class Capture
    {

        public static BitmapSource CaptureArea(Int32Rect rect)
        {
            IntPtr handle = Win32.GetDC(IntPtr.Zero);
            IntPtr hdcMem = Win32.CreateCompatibleDC(handle);

            // biSize 40 is the size of a BITMAPINFOHEADER. The negative height makes the bitmap
            // top-down, so row 0 is the top of the captured area.
            Win32.BITMAPINFO info = new Win32.BITMAPINFO { biSize = 40, biWidth = rect.Width, biHeight = -rect.Height, biPlanes = 1, biBitCount = 32, biCompression = (int)Win32.BitmapCompressionMode.BI_RGB };
            IntPtr bits = IntPtr.Zero;

            IntPtr hBitmap = Win32.CreateDIBSection(handle, ref info, Win32.BMIColorFormat.DIB_RGB_COLORS, ref bits, IntPtr.Zero, 0);
            // Selecting the DIB section into the memory DC lets BitBlt draw into it; CAPTUREBLT
            // makes GDI include layered windows in the copy.
            IntPtr hOld = Win32.SelectObject(hdcMem, hBitmap);
            // bitblt over       
            Win32.BitBlt(hdcMem, 0, 0, rect.Width, rect.Height, handle, rect.X, rect.Y, Win32.RasterOp.CAPTUREBLT | Win32.RasterOp.SRCCOPY);

            Int32Rect inrect = new Int32Rect(0, 0, rect.Width, rect.Height);
            // Converting to Rgb24 drops the alpha channel of the 32-bit pixels.
            System.Windows.Media.Imaging.FormatConvertedBitmap formatConv = new System.Windows.Media.Imaging.FormatConvertedBitmap(Imaging.CreateBitmapSourceFromHBitmap(hBitmap, IntPtr.Zero,
                    inrect,
                    BitmapSizeOptions.FromEmptyOptions()), System.Windows.Media.PixelFormats.Rgb24, null, 1.0);

            // clean up 
            Win32.ReleaseDC(IntPtr.Zero, handle);
            // The old object is selected back before DeleteObject, because GDI should not delete a
            // bitmap while it is still selected into a DC.
            Win32.SelectObject(hdcMem, hOld);
            Win32.DeleteObject(hBitmap);
            Win32.DeleteDC(hdcMem);

            return formatConv;
        }

        public static BitmapSource CaptureFullScreen()
        {
            Int32Rect rect = new Int32Rect();
            // The screen's size in pixels: its size in device-independent units at the screen's DPI.
            using (System.Drawing.Graphics screen = System.Drawing.Graphics.FromHwnd(IntPtr.Zero))
            {
                // Rounding keeps a fractional result from being cut short; 1536 units at DpiX 120
                // give 1920 pixels. X and Y stay 0, so the area starts at the screen's top-left.
                rect.Width = (int)Math.Round(SystemParameters.PrimaryScreenWidth * screen.DpiX / 96);
                rect.Height = (int)Math.Round(SystemParameters.PrimaryScreenHeight * screen.DpiY / 96);
            }
            return CaptureArea(rect);
        }
        public static void Save(BitmapSource snip, string fileName)
        {
            BitmapEncoder encoder = null;
            // The extension is lower-cased before matching; an unknown one returns before any file
            // is created.
            switch (Path.GetExtension(fileName).ToLower())
            {
                case ".png":
                    encoder = new PngBitmapEncoder();
                    break;
                case ".jpg":
                case ".jpeg":
                case ".jpe":
                    encoder = new JpegBitmapEncoder();
                    break;
                case ".bmp":
                case ".dib":
                    encoder = new BmpBitmapEncoder();
                    break;
                default:
                    return;
            }
            encoder.Frames.Add(BitmapFrame.Create(snip));

            // FileMode.Create replaces any existing file of that name.
            var fileStream = new FileStream(fileName, FileMode.Create);
            encoder.Save(fileStream);
            fileStream.Close();

            Toast toast = new Toast("Capture saved", "click to open containing folder");
            // Explorer's /select switch opens the containing folder with the saved file
            // highlighted.
            toast.MouseLeftButtonDown += delegate { System.Diagnostics.Process.Start("explorer", "/select,\"" + fileName + "\""); };
            toast.Show();
        }
    }
}
