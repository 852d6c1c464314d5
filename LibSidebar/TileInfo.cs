/*
 * Holds the serializable description of one installed tile (its name, path, version, author
 * details, error flag, outer-tile flag and saved scale) that the loaders and panels pass around.
 * Two TileInfos count as the same tile when Name, Path and Version match, and the other fields are
 * ignored for equality and hashing.
 */
using System;

namespace Applications.Sidebar
{
    [Serializable()]
    public class TileInfo
    {
        #region Variables

        private string _Author;
        private string _Description;
        private string _Name;
        private string _ImagePath;
        private string _Path;
        private double _Version;
        private string _Copyright;
        private bool _hasError;
        private bool _isOuterTile;
        private DeveloperContactInfo _devContact;
        /// <summary>
        /// Replaced by Splitter each time a drag rescales the tile.
        /// </summary>
        private SidebarTilePositionInfo _position;

        #endregion

        #region Code Behind

        public TileInfo()
        {
        
        }


        #endregion

        #region Properties

        public SidebarTilePositionInfo PositionInfo
        {
            get { return this._position; }
            set { this._position = value; }
        }


        public DeveloperContactInfo DeveloperContact
        {
            get { return this._devContact; }
            set { this._devContact = value; }
        }

        public string Author
        {
            get { return this._Author; }
            set { this._Author = value; }
        }

        public string Description
        {
            get { return this._Description; }
            set { this._Description = value; }
        }

        public string Name
        {
            get { return this._Name; }
            set { this._Name = value; }
        }

        public string ImagePath
        {
            get { return this._ImagePath; }
            set { this._ImagePath = value; }
        }

        public string Path
        {
            get { return this._Path; }
            set { this._Path = value; }
        }

        public double Version
        {
            get { return this._Version; }
            set { this._Version = value; }
        }

        public string Copyright
        {
            get { return this._Copyright; }
            set { this._Copyright = value; }
        }

        public bool HasError
        {
            get { return this._hasError; }
            set { this._hasError = value; }
        }

        public bool IsOuterTile
        {
            get { return this._isOuterTile; }
            set { this._isOuterTile = value; }
        }

        #endregion

        #region Operator Overrides

        public static bool operator ==(TileInfo a, TileInfo b)
        {
            // Object.Equals is used instead of == so that the null checks do not call this
            // operator again and recurse.
            if (Object.Equals(a, null) && Object.Equals(b, null))
            {
                return true;
            }
            else if (Object.Equals(a, null) || Object.Equals(b, null))
            {
                return false;
            }
            else
            {
                // Only these three fields decide equality, so one copy flagged with an error still
                // equals an unflagged copy.
                if ((a.Name == b.Name) && (a.Path == b.Path) && (a.Version == b.Version))
                    return true;
                else
                    return false;
            }
        }

        public static bool operator !=(TileInfo a, TileInfo b)
        {
            // Defined as the exact negation of ==, including the null cases.
            if (a == b)
            {
                return false;
            }
            return true;
        }

        //Equal as by ==, so that a TileInfo read back from the registry finds its stored twin.
        public override bool Equals(object obj)
        {
            return this == (obj as TileInfo);
        }

        public override int GetHashCode()
        {
            // Joins the same three fields that == compares, so equal TileInfos always hash alike.
            // For example, Name "Clock", Path "Clock.dll" and Version 1.5 hash the string
            // "Clock|Clock.dll|1.5".
            return (Name + "|" + Path + "|" + Version).GetHashCode();
        }

        #endregion

    }

    /// <summary>
    /// Contact details attached to a TileInfo; it is marked serializable so that it is stored along
    /// with it.
    /// </summary>
    [Serializable()]
    public class DeveloperContactInfo
    {
        public string emailAddress;
        public string emailSubject;
        public PreferredDeveloperContact contactMethod;
        public String websiteURL;
    }
}
