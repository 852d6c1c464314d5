using System;

namespace Applications.Sidebar
{
    /// <summary>
    /// Describes a tile assembly; TileInfoOps.getTileInfoFromPath reads it into a TileInfo.
    /// </summary>
    [AttributeUsage(AttributeTargets.Assembly)]
    public class SidebarTileInfo : Attribute
    {
        public string Title { get; set; }
        public string Author { get; set; }
        public string Copyright { get; set; }
        public string Description { get; set; }
        public double Version { get; set; }
        public bool IsOuterTile { get; set; }
    }

    /// <summary>
    /// How the developer of a tile assembly wants to be contacted when the tile crashes.
    /// </summary>
    [AttributeUsage(AttributeTargets.Assembly)]
    public class SidebarDeveloperContactInfo : Attribute
    {
        public string email;
        public string eSubj;
        public string website;
        public PreferredDeveloperContact howContact;
    }

    [Serializable]
    public enum PreferredDeveloperContact
    {
        Email,
        Website
    }
}
