using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Interop;
using Wrappers;

namespace Applications.Sidebar
{
    /// <summary>
    /// A class that serves as the base for all Appbars
    /// </summary>
    public class AppBar : Window
    {
        private bool _BarRegistered;
        private bool _doesOverlap;
        private Edge _side = Edge.Right;
        private int uCallBack;
        public bool IsDragging;
        internal WindowInteropHelper wih;

        /// <summary>
        /// Constructor
        /// </summary>
        public AppBar()
        {
            // Make a transparent background
            AllowsTransparency = true;
            // Make the window borderless
            WindowStyle = WindowStyle.None;
            // Wire the closing event
            Closing += AppBar_Closing;
            Loaded += AppBar_Loaded;
            SizeChanged += AppBar_SizeChanged;
        }

        /// <summary>
        /// The side of the screen this Sidebar is currently docked to
        /// </summary>
        public Edge Side
        {
            get { return _side; }
            set { _side = value; }
        }

        /// <summary>
        /// Property to set and get whether or not the Sidebar overlaps the taskbar
        /// </summary>
        public bool DoesOverlapTaskbar
        {
            get { return _doesOverlap; }
            set
            {
                _doesOverlap = value;
                ABSetPos();
            }
        }

        private void AppBar_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (_BarRegistered && !IsDragging)
            {
                ABSetPos();
            }
            if (e.NewSize.Width != (int)SidebarSize.Large && e.NewSize.Width != (int)SidebarSize.Medium && e.NewSize.Width != (int)SidebarSize.Small)
            {
                SidebarOptions.setSizeOption(SidebarSizeOptions.Manual);
            }
        }

        /// <summary>
        /// Method to set the position of the sidebar based off of the side of the screen it's on
        /// </summary>
        private void ABSetPos()
        {
            // Reset the Taskbar margin to zero
            Taskbar.RightMargin = 0;
            // Get the monitor resolution and store that Size in resolution
            var resolution = SystemInformation.PrimaryMonitorSize;
            // Get the current height as an integer and store it into "currentHeight"
            var currentHeight = Convert.ToInt32(Height);
            // Get the current width as an integer and store it into "currentWidth"
            var currentWidth = Convert.ToInt32(Width);
            // ABAPPBARDATA struct fit with the various properties we need
            var abd = new APPBARDATA();
            // Set the cbSize to the creater of this instance itself. This makes it size correct for 32 and 64 bit versions
            abd.cbSize = Marshal.SizeOf(abd);
            // The abd object will get the handle for this class instance
            abd.hWnd = wih.Handle;
            // This will determine where abd is going to sit and is set to the current edge value
            abd.uEdge = (int)Side;
            // The first if is if the side of the screen is Left or Right
            if (abd.uEdge == (int)Edge.Left || abd.uEdge == (int)Edge.Right)
            {
                // Make the top be 0
                abd.rc.top = 0;
                // Set the bottom to the height of the monitor
                abd.rc.bottom = SystemInformation.PrimaryMonitorSize.Height;
                // If we're on the left
                if (abd.uEdge == (int)Edge.Left)
                {
                    // The left would be 0
                    abd.rc.left = 0;
                    // Set the right to the current width
                    abd.rc.right = Convert.ToInt32(Width);
                }
                else
                {
                    // Set the right to the width of the monitor that app is on
                    abd.rc.right = SystemInformation.PrimaryMonitorSize.Width;
                    // Set the left to that minus the current width
                    abd.rc.left = abd.rc.right - Convert.ToInt32(Width);
                }
            }
            else
            {
                // The left should is 0
                abd.rc.left = 0;
                // The right is the width of the resolution
                abd.rc.right = SystemInformation.PrimaryMonitorSize.Width;
                // If we're at the top
                if (abd.uEdge == (int)Edge.Top)
                {
                    // The top should be zero
                    abd.rc.top = 0;
                    // The bottom is the currentHeight as an int
                    abd.rc.bottom = Convert.ToInt32(Height);
                }
                else
                {
                    // The bottom is the full height of the resolution
                    abd.rc.bottom = SystemInformation.PrimaryMonitorSize.Height;
                    // The top is that minus the height
                    abd.rc.top = abd.rc.bottom - Convert.ToInt32(Height);
                }
            }

            // Query the side of the screen to make sure no other app has taken the requested spot
            NativeMethods.SHAppBarMessage(AppBarMessage.QueryPosition, ref abd);
            // Now the switch
            switch (abd.uEdge)
            {
                // If the edge is left
                case (int)Edge.Left:
                    abd.rc.right = abd.rc.left + Convert.ToInt32(Width);
                    break;
                // If the edge is top
                case (int)Edge.Top:
                    abd.rc.bottom = abd.rc.top + Convert.ToInt32(Height);
                    break;
                // If the edge is right
                case (int)Edge.Right:
                    abd.rc.left = abd.rc.right - Convert.ToInt32(Width);
                    break;
                // If the edge is bottom
                case (int)Edge.Bottom:
                    abd.rc.top = abd.rc.bottom - Convert.ToInt32(Height);
                    break;
            }
            // Set the actual position
            NativeMethods.SHAppBarMessage(AppBarMessage.SetPosition, ref abd);
            // Move and size the appbar so that it conforms to the docked position
            if (_doesOverlap)
            {
                int taskbarWidth = abd.rc.right - abd.rc.left;
                Taskbar.RightMargin = taskbarWidth;
                NativeMethods.MoveWindow(wih.Handle, abd.rc.left, abd.rc.top, abd.rc.right - abd.rc.left,
                                         abd.rc.bottom - abd.rc.top + Taskbar.Height, true);
            }
            else
                NativeMethods.MoveWindow(wih.Handle, abd.rc.left, abd.rc.top, abd.rc.right - abd.rc.left,
                                         abd.rc.bottom - abd.rc.top, true);
        }

        /// <summary>
        /// Method that handles when the application closes
        /// </summary>
        /// <param name="sender">The object that sent this event</param>
        /// <param name="e">The EventArgs that were sent</param>
        private void AppBar_Closing(object sender, CancelEventArgs e)
        {
            // Make sure the taskbar margin is set to default if this app overlapped the taskbar
            if (DoesOverlapTaskbar) Taskbar.RightMargin = 0;
            // Unregister the bar
            RegisterBar();
        }

        /// <summary>
        /// Method that runs when the app is loaded
        /// </summary>
        /// <param name="sender">The object that sent this event</param>
        /// <param name="e">The EventArgs that were sent</param>
        private void AppBar_Loaded(object sender, RoutedEventArgs e)
        {
            // Create a WindowInteropHelper class for Interop in the future
            wih = new WindowInteropHelper(this);
            // Create an HwndSource class to attach a hook
            var source = HwndSource.FromHwnd(wih.Handle);
            // Add that hook
            source.AddHook(new HwndSourceHook(AppBarPos_WndProc));
            // Attach another hook
            source.AddHook(new HwndSourceHook(DWM_WndProc));
            // Add WS_EX_TOPMOST | WS_EX_TOOLWINDOW to the extended style (keeping the layered
            // style that transparency needs) to get rid of any alt tabbing or taskswitching to this window
            NativeMethods.SetWindowLong(wih.Handle, GetWindowLongMessage.GWL_EXSTYLE, NativeMethods.GetWindowLong(wih.Handle, GetWindowLongMessage.GWL_EXSTYLE) | 0x8 | 0x80);
            // Register this bar
            RegisterBar();
            setBlur();
        }

        /// <summary>
        /// Method that registers the bar or unregisters it depending on if it's registered or not.
        /// </summary>
        private void RegisterBar()
        {
            // ABAPPBARDATA struct - this is the same one that C++ uses
            var abd = new APPBARDATA();
            // set the structure's initial data using Marshal to determine the proper 32/64 bit version to use
            abd.cbSize = Marshal.SizeOf(abd);
            // Make the object's hWnd the current class instance
            abd.hWnd = wih.Handle;

            // Unregistering
            if (_BarRegistered)
            {
                // Send the abd to the system
                NativeMethods.SHAppBarMessage(AppBarMessage.Remove, ref abd);
                // Make it so we're not registered
                _BarRegistered = false;
            }
            else
            {
                // Get the system callback message number for a message between AppBar and the system
                uCallBack = NativeMethods.RegisterWindowMessage("AppBarMessage");
                // Set the callback message
                abd.uCallbackMessage = uCallBack;
                // Use the "New" on abd to register our intention to dock the window to the provided side
                NativeMethods.SHAppBarMessage(AppBarMessage.New, ref abd);
                // Set that we're registered now
                _BarRegistered = true;
                // Move the bar and make it stay there
                ABSetPos();
            }
        }

        private void setBlur()
        {
            if (Dwm.IsEnabled())
            {
                using (var reg = new System.Drawing.Region())
                using (var graphics = System.Drawing.Graphics.FromHwnd(wih.Handle))
                {
                    reg.MakeInfinite();
                    IntPtr hRgn = reg.GetHrgn(graphics);
                    Dwm.SetBlurBehindClientArea(wih.Handle, Dwm.BlurBehindWindowFlags.DwmBbEnable | Dwm.BlurBehindWindowFlags.DwmBbBlurregion | Dwm.BlurBehindWindowFlags.DwmBbTransitiononmaximized, true, hRgn, true);
                    reg.ReleaseHrgn(hRgn);
                }
                Dwm.SetWindowAttributes(wih.Handle, Dwm.DwmWindowAttribute.dwmFlip3DPolicy, Dwm.DwmFlip3dPolicy.DwmFlip3DWindowPolicyExcludeBelow);
            }
        }

        /// <summary>
        /// Intercepts messages to do things like move the appbar
        /// </summary>
        /// <param name="hwnd">The window handle</param>
        /// <param name="msg">The number of the message</param>
        /// <param name="wParam">Pointer to the WordParameter</param>
        /// <param name="lParam">Pointer to the LongParameter</param>
        /// <param name="handled">Whether or not the message was handled</param>
        /// <returns>Pointer to a pointer to an integer (0)</returns>
        private IntPtr AppBarPos_WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            if (msg == uCallBack)
            {
                if (wParam.ToInt32() == (int) AppBarNotification.PositionChanged)
                {
                    ABSetPos();
                    handled = true;
                }
                return IntPtr.Zero;
            }
            handled = false;
            return new IntPtr(0);
        }

        private IntPtr DWM_WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            if (msg == 0x31E)
            {
                setBlur();
                handled = true;
            }
            if (msg == 0x232)
            {
                ABSetPos();
                handled = true;
            }
            return IntPtr.Zero;
        }

        /// <summary>
        /// The Handle of the Sidebar
        /// </summary>
        public IntPtr Handle
        {
            get { return wih.Handle; }
        }
    }
}
