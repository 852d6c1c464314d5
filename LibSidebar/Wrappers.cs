/*
 * Wraps user32 and dwmapi calls for the sidebar window. Taskbar finds the taskbar window by its
 * Shell_TrayWnd class and reads its rectangle to get the height. Setting RightMargin resizes the
 * taskbar so that its right edge stops that many pixels short of the primary screen's right edge,
 * and keeps the margin so it can be read back. Dwm reports whether desktop composition is on,
 * turns on glass blur behind a window and sets a window's Flip3D policy, passing the managed enums
 * straight to the native calls.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Applications.Sidebar;

namespace Wrappers
{
    /// <summary>
    /// The Windows taskbar: its height, and a right margin that narrows it so that a sidebar
    /// overlapping the taskbar keeps the screen's right edge for itself.
    /// </summary>
    public static class Taskbar
    {
        private static int _rightMargin;

        [DllImport("user32.dll")]
        private static extern IntPtr FindWindow(string lpClassName, string lpWindowName);

        [DllImport("user32.dll")]
        private static extern bool GetWindowRect(IntPtr hWnd, out Rect lpRect);

        private static Rect TaskbarRect(out IntPtr handle)
        {
            Rect rect;
            handle = FindWindow("Shell_TrayWnd", null);
            GetWindowRect(handle, out rect);
            return rect;
        }

        public static int Height
        {
            get
            {
                IntPtr handle;
                Rect rect = TaskbarRect(out handle);
                return rect.bottom - rect.top;
            }
        }

        public static int RightMargin
        {
            get { return _rightMargin; }
            set
            {
                _rightMargin = value;
                IntPtr handle;
                Rect rect = TaskbarRect(out handle);
                // The width is measured from the taskbar's current left edge. With a 1920-pixel
                // screen, a left edge of 0 and a margin of 150, the taskbar becomes 1770 pixels
                // wide, and its position and height stay the same.
                NativeMethods.MoveWindow(handle, rect.left, rect.top, SystemInformation.PrimaryMonitorSize.Width - value - rect.left, rect.bottom - rect.top, true);
            }
        }
    }

    /// <summary>
    /// Desktop Window Manager calls: glass blur behind a window and its Flip3D policy.
    /// </summary>
    public static class Dwm
    {
        [Flags]
        public enum BlurBehindWindowFlags : uint
        {
            DwmBbEnable = 0x1,
            DwmBbBlurregion = 0x2,
            DwmBbTransitiononmaximized = 0x4
        }

        public enum DwmWindowAttribute
        {
            dwmFlip3DPolicy = 8
        }

        public enum DwmFlip3dPolicy
        {
            DwmFlip3DWindowPolicyDefault,
            DwmFlip3DWindowPolicyExcludeBelow,
            DwmFlip3DWindowPolicyExcludeAbove
        }

        [StructLayout(LayoutKind.Sequential)]
        private struct DWM_BLURBEHIND
        {
            public BlurBehindWindowFlags dwFlags;
            /// <summary>
            /// Sequential layout passes the fields in declaration order, matching the native
            /// DWM_BLURBEHIND layout, and each bool field marshals as a 4-byte BOOL.
            /// </summary>
            public bool fEnable;
            public IntPtr hRgnBlur;
            public bool fTransitionOnMaximized;
        }

        [DllImport("dwmapi.dll")]
        private static extern int DwmIsCompositionEnabled(out bool enabled);

        [DllImport("dwmapi.dll")]
        private static extern int DwmEnableBlurBehindWindow(IntPtr hWnd, ref DWM_BLURBEHIND pBlurBehind);

        [DllImport("dwmapi.dll")]
        private static extern int DwmSetWindowAttribute(IntPtr hwnd, DwmWindowAttribute dwAttribute, ref int pvAttribute, int cbAttribute);

        public static bool IsEnabled()
        {
            bool enabled;
            try
            {
                // A failing HRESULT is treated as composition off, the same as a false flag.
                return DwmIsCompositionEnabled(out enabled) == 0 && enabled;
            }
            catch (DllNotFoundException)
            {
                return false;
            }
        }

        public static void SetBlurBehindClientArea(IntPtr hWnd, BlurBehindWindowFlags flags, bool enable, IntPtr region, bool transitionOnMaximized)
        {
            DWM_BLURBEHIND blurBehind = new DWM_BLURBEHIND { dwFlags = flags, fEnable = enable, hRgnBlur = region, fTransitionOnMaximized = transitionOnMaximized };
            DwmEnableBlurBehindWindow(hWnd, ref blurBehind);
        }

        public static void SetWindowAttributes(IntPtr hWnd, DwmWindowAttribute attribute, DwmFlip3dPolicy policy)
        {
            int value = (int)policy;
            DwmSetWindowAttribute(hWnd, attribute, ref value, sizeof(int));
        }
    }
}
