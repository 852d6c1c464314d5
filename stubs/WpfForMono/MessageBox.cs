/*
 * Stand-in for the WPF message box, built as PresentationFramework so that the logic under test,
 * which shows a message box on an error path, runs under Mono (which has no WPF). The tests find
 * it through MONO_PATH; on Windows the real WPF assembly is loaded instead. It shows
 * nothing and answers None, as a message box that nobody clicks. FrameworkElement, Window
 * and UserControl are bare types that the tile types name.
 */
namespace System.Windows
{
    public enum MessageBoxButton
    {
        OK
    }

    public enum MessageBoxImage
    {
        None = 0,
        Hand = 16
    }

    public enum MessageBoxResult
    {
        None = 0
    }

    public static class MessageBox
    {
        public static MessageBoxResult Show(string messageBoxText)
        {
            return MessageBoxResult.None;
        }

        public static MessageBoxResult Show(string messageBoxText, string caption, MessageBoxButton button, MessageBoxImage icon)
        {
            return MessageBoxResult.None;
        }
    }
}

namespace System.Windows
{
    // Named in Tile's members, so that checkValidTile can load the tile types; never made here.
    public class FrameworkElement
    {
    }

    public class Window
    {
    }
}

namespace System.Windows.Controls
{
    // The base of the tile controls that tile classes hold in fields; never made here.
    public class UserControl
    {
    }
}
