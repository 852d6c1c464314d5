/*
 * Exposes the Sticky Notes options as static properties, each read from and written to the tile's
 * registry settings under Tile.Guid with its own name as the key. Every getter reads the stored
 * value afresh on each access and falls back to its default when nothing of the expected type is
 * stored. Every setter stores its value at once. The docked and undocked fonts are kept as
 * separate sets of family, size, bold and italic.
 */
using System;
using Applications.Sidebar;

namespace StickyNotesTile.UI
{
    /// <summary>
    /// The tile's options, kept through the host's Settings; an option never set has its default.
    /// </summary>
    public static class TileSettings
    {
        public static double DockedFontSize
        {
            get { return Get("DockedFontSize", 12.0); }
            set { Settings.StoreSetting(Tile.Guid, "DockedFontSize", value); }
        }

        public static string DockedFontFamily
        {
            get { return Get("DockedFontFamily", "Segoe Print"); }
            // Setting a string option to null deletes the stored value, so the getter returns the
            // default again.
            set { Settings.StoreSetting(Tile.Guid, "DockedFontFamily", value); }
        }

        public static bool DockedFontBold
        {
            get { return Get("DockedFontBold", false); }
            set { Settings.StoreSetting(Tile.Guid, "DockedFontBold", value); }
        }

        public static bool DockedFontItalic
        {
            get { return Get("DockedFontItalic", false); }
            set { Settings.StoreSetting(Tile.Guid, "DockedFontItalic", value); }
        }

        public static double UndockedFontSize
        {
            get { return Get("UndockedFontSize", 14.0); }
            set { Settings.StoreSetting(Tile.Guid, "UndockedFontSize", value); }
        }

        public static string UndockedFontFamily
        {
            get { return Get("UndockedFontFamily", "Segoe Print"); }
            set { Settings.StoreSetting(Tile.Guid, "UndockedFontFamily", value); }
        }

        public static bool UndockedFontBold
        {
            get { return Get("UndockedFontBold", false); }
            set { Settings.StoreSetting(Tile.Guid, "UndockedFontBold", value); }
        }

        public static bool UndockedFontItalic
        {
            get { return Get("UndockedFontItalic", false); }
            set { Settings.StoreSetting(Tile.Guid, "UndockedFontItalic", value); }
        }

        public static bool AreNewNotesPlacedToDesktop
        {
            get { return Get("AreNewNotesPlacedToDesktop", false); }
            set { Settings.StoreSetting(Tile.Guid, "AreNewNotesPlacedToDesktop", value); }
        }

        public static string DefaultSnapshotLocation
        {
            // The default is taken from the user's Pictures folder at each read, so it follows
            // that folder until a location is stored.
            get { return Get("DefaultSnapshotLocation", Environment.GetFolderPath(Environment.SpecialFolder.MyPictures)); }
            set { Settings.StoreSetting(Tile.Guid, "DefaultSnapshotLocation", value); }
        }

        /// <summary>
        /// With its dot, as it is appended to the file name: ".png", ".jpg" or ".bmp".
        /// </summary>
        public static string DefaultSnapshotExtension
        {
            get { return Get("DefaultSnapshotExtension", ".png"); }
            set { Settings.StoreSetting(Tile.Guid, "DefaultSnapshotExtension", value); }
        }

        private static T Get<T>(string key, T defaultValue)
        {
            object value = Settings.GetSetting(Tile.Guid, key);
            // A missing value is null and fails the is test, as does a value of another type, such
            // as a boxed int under DockedFontSize, so both give defaultValue.
            return value is T ? (T)value : defaultValue;
        }
    }
}
