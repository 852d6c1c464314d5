/*
 * Places a borderless, transparent, 10-pixel-wide window just left of the owning sidebar window. A
 * horizontal gradient runs from clear to partly opaque black toward the sidebar. The window
 * recomputes its place whenever the owner moves or resizes, and once when it loads. InteropMethods
 * exposes the user32 SendMessage call.
 */
using System;
using System.Windows;
using System.Windows.Media;

namespace Applications.Sidebar
{
    /// <summary>
    /// A click-through shadow beside the sidebar's inner edge that follows its position and height.
    /// </summary>
    public class DropShadowWindow : Window
    {
        private readonly Window sidebar;

        public DropShadowWindow(Window owner)
        {
            sidebar = owner;
            Owner = owner;
            WindowStyle = WindowStyle.None;
            AllowsTransparency = true;
            ShowInTaskbar = false;
            ShowActivated = false;
            IsHitTestVisible = false;
            Width = 10;
            Background = new LinearGradientBrush(Color.FromArgb(0, 0, 0, 0), Color.FromArgb(0x60, 0, 0, 0), 0);
            owner.LocationChanged += (s, e) => Follow();
            owner.SizeChanged += (s, e) => Follow();
            Loaded += (s, e) => Follow();
        }

        private void Follow()
        {
            // The left edge is the sidebar's left minus this window's width, so the shadow's right
            // edge touches the sidebar.
            Left = sidebar.Left - Width;
            Top = sidebar.Top;
            Height = sidebar.ActualHeight;
        }
    }

    internal static class InteropMethods
    {
        [System.Runtime.InteropServices.DllImport("user32.dll")]
        internal static extern IntPtr SendMessage(IntPtr hWnd, uint msg, uint wParam, IntPtr lParam);
    }
}
