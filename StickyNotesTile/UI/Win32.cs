/*
 * Declares the user32 and gdi32 entry points and the structures needed to copy screen pixels into
 * a memory bitmap. In GDI's usual order, a caller gets a screen device context with GetDC and
 * makes a compatible memory context from it. It then creates a DIB section from a BITMAPINFO,
 * selects that bitmap into the memory context and copies pixels with BitBlt. Finally it selects
 * the previous object back and frees each handle with the call that matches how it was obtained.
 */
using System;
using System.Runtime.InteropServices;

namespace StickyNotesTile.UI
{
    /// <summary>
    /// The GDI calls that Capture uses to copy the screen into a bitmap.
    /// </summary>
    public static class Win32
    {
        /// <summary>
        /// Holds only the header fields, in native order; biSize must be set to the marshalled size
        /// of this struct before CreateDIBSection reads it.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct BITMAPINFO
        {
            public int biSize;
            public int biWidth;
            public int biHeight;
            public short biPlanes;
            public short biBitCount;
            public int biCompression;
            public int biSizeImage;
            public int biXPelsPerMeter;
            public int biYPelsPerMeter;
            public int biClrUsed;
            public int biClrImportant;
        }

        public enum BitmapCompressionMode : uint
        {
            BI_RGB = 0
        }

        public enum BMIColorFormat : uint
        {
            DIB_RGB_COLORS = 0
        }

        /// <summary>
        /// Marked as flags so CAPTUREBLT can be combined with SRCCOPY; CAPTUREBLT makes the copy
        /// include layered windows on the screen.
        /// </summary>
        [Flags]
        public enum RasterOp : uint
        {
            SRCCOPY = 0x00CC0020,
            CAPTUREBLT = 0x40000000
        }

        /// <summary>
        /// Passing IntPtr.Zero gives the context of the whole screen; that context must go back
        /// through ReleaseDC, not DeleteDC.
        /// </summary>
        [DllImport("user32.dll")]
        public static extern IntPtr GetDC(IntPtr hWnd);

        [DllImport("user32.dll")]
        public static extern int ReleaseDC(IntPtr hWnd, IntPtr hDC);

        [DllImport("gdi32.dll")]
        public static extern IntPtr CreateCompatibleDC(IntPtr hdc);

        /// <summary>
        /// ppvBits receives a pointer to the pixel memory, which belongs to the bitmap and is freed
        /// when DeleteObject deletes it.
        /// </summary>
        [DllImport("gdi32.dll")]
        public static extern IntPtr CreateDIBSection(IntPtr hdc, ref BITMAPINFO pbmi, BMIColorFormat iUsage, ref IntPtr ppvBits, IntPtr hSection, uint dwOffset);

        /// <summary>
        /// Returns the object that was selected before, which should be selected back before the
        /// bitmap or the context is deleted.
        /// </summary>
        [DllImport("gdi32.dll")]
        public static extern IntPtr SelectObject(IntPtr hdc, IntPtr h);

        [DllImport("gdi32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool BitBlt(IntPtr hdc, int x, int y, int cx, int cy, IntPtr hdcSrc, int x1, int y1, RasterOp rop);

        [DllImport("gdi32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool DeleteObject(IntPtr ho);

        [DllImport("gdi32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool DeleteDC(IntPtr hdc);
    }
}
