/*
 * Holds the sidebar's user settings as public fields that BinaryFormatter can store. The
 * constructor fills in defaults, and it sets autostart from whether a "sidebar.exe" value exists
 * under the current user's Run key.
 */
using System;
using Microsoft.Win32;

namespace Applications.Sidebar
{
    [Serializable]
    public class GeneralOptions
    {
        public Edge edge;
        public int monitor;
        public bool unlocked;
        public double width;
        public bool topmost;
        public bool overlapsTB;
        public bool autostart;
        public bool dropshadow;
        public SidebarSizeOptions sizeoptions;
        public bool flyoutsOnAltTab;

        public GeneralOptions()
        {
            edge = Edge.Right;
            monitor = 1;
            unlocked = false;
            // The default width is the Large preset, 180.
            width = (int)SidebarSize.Large;
            topmost = true;
            overlapsTB = false;
            using (RegistryKey run = Registry.CurrentUser.OpenSubKey(@"Software\Microsoft\Windows\CurrentVersion\Run"))
            {
                // Passing null as the default makes a missing value come back as null, so
                // autostart is false.
                autostart = run.GetValue("sidebar.exe", null) != null;
            }
            dropshadow = true;
            flyoutsOnAltTab = false;
            sizeoptions = SidebarSizeOptions.Large;
        }
    }
}
