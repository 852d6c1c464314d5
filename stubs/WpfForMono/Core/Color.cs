/*
 * Stand-in for the WPF colour, built as PresentationCore so that the Sticky Notes tile's notes,
 * which carry a colour, load under Mono (which has no WPF) in the tests. The tests find it through
 * MONO_PATH; on Windows the real WPF assembly is loaded instead. Only the members the tile calls.
 */
namespace System.Windows.Media
{
    public struct Color
    {
        public byte A { get; set; }
        public byte R { get; set; }
        public byte G { get; set; }
        public byte B { get; set; }

        public static Color FromArgb(byte a, byte r, byte g, byte b)
        {
            return new Color { A = a, R = r, G = g, B = b };
        }

        public static Color FromRgb(byte r, byte g, byte b)
        {
            return FromArgb(255, r, g, b);
        }
    }
}
