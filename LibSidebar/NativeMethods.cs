using System;
using System.Runtime.InteropServices;

namespace Applications.Sidebar
{

    /// <summary>
    /// Internal class that stores all of the native Windows API calls
    /// </summary>
    internal class NativeMethods
    {
        /// <summary>
        /// This will get information about the resolution resolution of the window.
        /// Example: 0 = x, 1 = y
        /// </summary>
        /// <param name="Index">The name of the information to find</param>
        /// <returns>The resolution of the window</returns>
        [DllImport("user32.dll")]
        internal static extern int GetSystemMetrics(int Index);

        /// <summary>
        /// Retrieves information about the specified window.
        /// </summary>
        /// <param name="hWnd">The window handle</param>
        /// <param name="nIndex">
        /// Message of information to retrieve. This parameter can be one of the following:
        ///    -GWL_EXSTYLE
        ///    -GWL_HINSTANCE
        ///    -GWL_HWNDPARENT
        ///    -GWL_ID
        ///    -GWL_STYLE
        ///    -GWL_USERDATA
        ///    -GWL_WNDPROC</param>
        /// <returns>The requested 32-bit value</returns>
        [DllImport("user32.dll")]
        internal static extern Int32 GetWindowLong(IntPtr hWnd, GetWindowLongMessage nIndex);

        /// <summary>
        /// Changes an attribute of the specified window to the specified value
        /// </summary>
        /// <param name="hWnd">The window handle</param>
        /// <param name="nIndex">
        /// The window attribute to change. Can be one of the following:
        ///    -GWL_EXSTYLE
        ///    -GWL_HINSTANCE
        ///    -GWL_HWNDPARENT
        ///    -GWL_ID
        ///    -GWL_STYLE
        ///    -GWL_USERDATA
        ///    -GWL_WNDPROC</param>
        /// <param name="dwNewLong">
        /// The message to change the value to. Can be one of the following:
        ///    -WS_EX_ACCEPTFILES		-> Accepts files so they can be dragged and dropped over - use WS_EX_ACCEPTFILES | WS_EX...
        ///    -WS_EX_APPWINDOW		-> Forces a middle and taskbar button to be present with this immediately visible
        ///    -WS_EX_CLIENTEDGE		-> Indents visual window
        ///    -WS_EX_COMPOSITED		-> Paints child windows in bottom-to-top order
        ///    -WS_EX_CONTROLPARENT	-> Allows you to search for child windows with this attribute (tab stops)
        ///    -WS_EX_DLGMODALFRAME	-> Double border
        ///    -WS_EX_LAYERED			-> Supports layered window - need to make a custom title bar for this to work
        ///    -WS_EX_LAYOUTRTL		-> If the shell is set up for an RTL font, all elements perform RTL positioning
        ///    -WS_EX_LEFT				-> Left-aligned
        ///    -WS_EX_LEFTSCROLLBAR	-> The vertical scroll bar (following WS_EX_RIGHTSCROLLBAR) goes on the left
        ///    -WS_EX_LEFTTEXT			-> The title bar text (following WP_EX_RIGHTTITLEBAR) goes on the left
        ///    -WS_EX_LTRREADING		-> The window test and child windows use LTR text (default)
        ///    -WS_EX_MDICHILD			-> The window is an MDI child window; get it the normal way
        ///    -WS_EX_NOACTIVATE		-> Will not activate the window when AppWindow clicked
        ///    -WS_EX_NOINHERITLAYOUT	-> Does not inherit parent layout mirroring
        ///    -WS_EX_NOPARENTNOTIFY	-> Will not send WM_PARENTNOTIFY when created/destroyed
        ///    -WS_EX_OVERLAPPEDWINDOW	-> Normal window, not floating or toolbar
        ///    -WS_EX_PALETTEWINDOW	-> List of mini-icons - not used
        ///    -WS_EX_RIGHT(DEFAULT)	-> Window gets standard right alignment set by shell
        ///    -WS_EX_RIGHTSCROLLBAR	-> Scroll bar goes to the right of the client area
        ///    -WS_EX_RTLREADING		-> Text goes from right to left
        ///    -WS_EX_STATICEDGE		-> 3D look and indented
        ///    -WS_EX_TOOLWINDOW		-> Does not show up on taskbar or when alt-tabbing
        ///    -WS_EX_TOPMOST			-> Set above all nontopmost windows
        ///    -WS_EX_TRANSPARENT		-> Window under this window is not obstructed (unless it's also transparent) -> first window drawn on bottom of screen
        ///    -WS_EX_WINDOWEDGE		-> Raised border
        /// </param>
        /// <returns>The value word</returns>
        [DllImport("user32.dll")]
        internal static extern Int32 SetWindowLong(IntPtr hWnd, GetWindowLongMessage nIndex, Int32 dwNewLong);

        /// <summary>
        /// Changes the position and dimensions of the specified window. For a top-level window, the position and dimensions are relative to the upper-left corner of the screen. For a child window, they are relative to the upper-left corner of the parent window's client area.
        /// </summary>
        /// <param name="hWnd">The window handle</param>
        /// <param name="x">The window's new left position</param>
        /// <param name="y">The window's new top position.</param>
        /// <param name="cx">The window's new width</param>
        /// <param name="cy">The window's new height</param>
        /// <param name="repaint">True if the window needs to be repainted</param>
        /// <returns>Whether or not the function succeeded</returns>
        [DllImport("user32.dll")]
        internal static extern Boolean MoveWindow(IntPtr hWnd, int x, int y, int cx, int cy, Boolean repaint);

        /// <summary>
        /// This function defines a new window message that is guaranteed to be unique throughout the system. The message value can be used when sending or posting messages.
        /// https://msdn.microsoft.com/en-us/library/windows/desktop/ms644947(v=vs.85).aspx
        /// </summary>
        /// <param name="msg">The message to be registered</param>
        /// <returns>If the message is successfully registered, the return value is a message identifier in the range 0xC000 through 0xFFFF.If the function fails, the return value is zero</returns>
        [DllImport("user32.dll")]
        internal static extern Int32 RegisterWindowMessage(string msg);

        /// <summary>
        /// Sends an appbar message to the system
        /// </summary>
        /// <param name="message">The message to be sent</param>
        /// <param name="pData">Data representing the message</param>
        /// <returns>Message-dependent value</returns>
        [DllImport("shell32.dll")]
        internal static extern UInt32 SHAppBarMessage(AppBarMessage message, ref APPBARDATA pData);

        [DllImport("user32")]
        internal static extern int SetWindowPos(IntPtr hwnd, int hwndInsertAfter, int x, int y, int cx, int cy, int wFlags);
    }
}
