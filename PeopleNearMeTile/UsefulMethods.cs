using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Markup;
using System.Windows.Media.Imaging;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Net.PeerToPeer;
using System.Net.PeerToPeer.Collaboration;
using System;
using System.IO;
using System.Windows.Resources;
using System.Runtime.CompilerServices;
using System.Diagnostics.CodeAnalysis;

namespace Semantics.Tiles.PeopleNearMeTile
{
    static public class UsefulMethods
    {
        /// <summary>
        /// Use it to convert a simple bitmap into a bitmapSource object needed in WPF
        /// </summary>
        /// <param name="source">The original bitmap</param>
        /// <returns>The new Bitmap Source object</returns>
        static public System.Windows.Media.Imaging.BitmapSource loadBitmap(System.Drawing.Bitmap source)
        {
            IntPtr hBitmap = source.GetHbitmap();
            try
            {
                return System.Windows.Interop.Imaging.CreateBitmapSourceFromHBitmap(
                              hBitmap,
                              IntPtr.Zero,
                              Int32Rect.Empty,
                              BitmapSizeOptions.FromEmptyOptions());
            }
            finally
            {
                //The bitmap source holds its own copy of the pixels.
                DeleteObject(hBitmap);
            }
        }

        [System.Runtime.InteropServices.DllImport("gdi32.dll")]
        private static extern bool DeleteObject(IntPtr hObject);

        static public T loadResource<T>(String path)
        {
            //this is a little kludgy, but I couldn't find an easier way
            //to do this in the time alloted

            T a = default(T);

            StreamResourceInfo sr = System.Windows.Application.GetResourceStream(new Uri(path, UriKind.Relative));
            if (sr.ContentType == "application/xaml+xml")
            {
                a = (T)System.Windows.Markup.XamlReader.Load(sr.Stream);
            }
            else if (sr.ContentType.IndexOf("image") >= 0)
            {
                BitmapImage bmi = new BitmapImage();
                bmi.BeginInit();
                bmi.StreamSource = sr.Stream;
                //Decodes now, before the stream is closed below.
                bmi.CacheOption = BitmapCacheOption.OnLoad;
                bmi.EndInit();
                if (typeof(T) == typeof(ImageSource))
                {
                    a = (T)(object)bmi;
                }
                else if (typeof(T) == typeof(System.Windows.Controls.Image))
                {
                    System.Windows.Controls.Image i = new System.Windows.Controls.Image();
                    i.Source = bmi;
                    a = (T)(object)i;
                }
            }
            sr.Stream.Close();
            sr.Stream.Dispose();

            return a;
        }
    }
}
