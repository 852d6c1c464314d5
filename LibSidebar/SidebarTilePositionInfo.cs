/*
 * Serializable per-tile scale factors and position; the vertical panel treats a zero scale as
 * unset.
 */
using System;
using System.Windows;

namespace Applications.Sidebar
{
    [Serializable]
    public struct SidebarTilePositionInfo
    {
        public double scaleX;
        public double scaleY;
        public int position;

    }
}
