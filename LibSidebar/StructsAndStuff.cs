using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;

namespace Applications.Sidebar
{
    /// <summary>
    /// Different sizes for the sidebar
    /// </summary>
    public enum SidebarSize
    {
        /// <summary>
        /// Big!
        /// </summary>
        Large = 180,

        /// <summary>
        /// Medium
        /// </summary>
        Medium = 150,

        /// <summary>
        /// Small
        /// </summary>
        Small = 130
    }

    /// <summary>
    /// The different sidebar size options
    /// </summary>
    [Serializable]
    public enum SidebarSizeOptions
    {
        /// <summary>
        /// Large
        /// </summary>
        Large,

        /// <summary>
        /// Medium
        /// </summary>
        Medium,

        /// <summary>
        /// Small
        /// </summary>
        Small,

        /// <summary>
        /// Manual sizing
        /// </summary>
        Manual
    }

    /// <summary>
    /// Interface so other programs, like Sidebar Toolkit, knows what the actual Sidebar is. An ISidebar is only ever the SidebarItemManager.
    /// </summary>
    public interface ISidebar
    {
        /// <summary>
        /// The panel associated with this ISidebar
        /// </summary>
        ISidebarPanel SidebarPanel { get; }

        /// <summary>
        /// The module manager associated with this ISidebar
        /// </summary>
        ModuleManager ModManager { get; }

        /// <summary>
        /// Property to set and get whether or not the Sidebar is locked
        /// </summary>
        bool IsLocked { get; set; }

        /// <summary>
        /// The method that runs when the settings are changed - don't put code here
        /// </summary>
        void SettingsChanged();
    }

    /// <summary>
    /// Message between the system and AppBar
    /// </summary>
    internal enum AppBarMessage
    {
        New,
        Remove,
        QueryPosition,
        SetPosition,
        GetState,
        GetTaskbarPosition,
        Activate,
        QueryAutoHide,
        SetAutoHide,
        WindowPositionChanged,
        SetState
    }

    /// <summary>
    /// Notifications sent by the system to an AppBar
    /// </summary>
    internal enum AppBarNotification
    {
        StateChanged,
        PositionChanged,
        FullScreenApp,
        WindowArrange
    }

    /// <summary>
    /// A struct to represent the AppBar for easier passing of data to the native DLL
    /// </summary>
    internal struct APPBARDATA
    {
        /// <summary>
        /// Size of the structure, in bytes
        /// </summary>
        public int cbSize;

        /// <summary>
        /// Handle to the appbar window.
        /// </summary>
        public IntPtr hWnd;

        /// <summary>
        /// Application-defined message identifier.
        /// The application specifies this identifier in the uCallbackMessage member of the APPBARDATA structure passed with the ABM_NEW message.
        /// Although the application defines the value of uCallbackMessage, it must be in the range WM_USER through 0x7FFF.
        /// Notifications are sent to the appbar using this identifier.
        /// </summary>
        public int uCallbackMessage;

        /// <summary>
        /// Screen edge the appbar is to be docked to.
        /// 
        ///  This member can be one of the following values:
        ///  Value             Meaning
        ///  ABE_BOTTOM         Bottom edge
        ///  ABE_LEFT           Left edge
        ///  ABE_RIGHT          Right edge
        ///  ABE_TOP            Top edge
        /// </summary>
        public int uEdge;

        /// <summary>
        /// The bounding rectangle of the appbar.
        /// </summary>
        public Rect rc;

        /// <summary>
        /// Message-dependent.
        /// </summary>
        public IntPtr lParam;
    }

    /// <summary>
    /// A struct to represent the Rect for easier passing of data to native DLL
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    internal struct Rect
    {
        public int left;
        public int top;
        public int right;
        public int bottom;
    }
}
