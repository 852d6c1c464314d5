using System;
using System.IO;
using System.Collections.Generic;
using System.Reflection;
using System.Windows;
using Microsoft.Win32;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

namespace Applications.Sidebar
{
    public class TileInfoOps
    {
        //Checks whether the path points to a tile assembly that provides sidebar content.
        public static bool checkValidTile(string tilePath)
        {
            tilePath = stripQMarks(tilePath);

            if (tilePath != "" && isValidPath(tilePath))
            {
                Assembly tileDll = Assembly.LoadFile(tilePath);
                foreach (Type type in tileDll.GetTypes())
                {
                    if (type.BaseType == typeof(BaseTile))
                    {
                        Tile t = (Tile)tileDll.CreateInstance(type.FullName);

                        try
                        {
                            t.SidebarContent.GetType();
                            return true;
                        }
                        catch (NullReferenceException)
                        {
                            return false;
                        }
                    }
                }
                return false;
            }
            return false;
        }

        //Builds a TileInfo from the attributes of the tile assembly.
        public static TileInfo getTileInfoFromPath(string tilePath)
        {
            tilePath = stripQMarks(tilePath); //Strips away surrounding quotation marks.
            //Gets TileInfo attribute
            SidebarTileInfo inf = (SidebarTileInfo)Assembly.LoadFile(tilePath).GetCustomAttributes(typeof(SidebarTileInfo), false)[0];
            //Creates a TileInfo object that doesn't have an ImagePath property yet.
            TileInfo info = new TileInfo
            {
                Name = inf.Title,
                Author = inf.Author,
                Copyright = inf.Copyright,
                Description = inf.Description,
                Path = tilePath,
                Version = inf.Version,
                IsOuterTile = inf.IsOuterTile

            };
            //Gets the path to the image
            info.ImagePath = getImagePath(tilePath);
            //Developer Getter
            object[] devInfo = Assembly.LoadFile(tilePath).GetCustomAttributes(typeof(SidebarDeveloperContactInfo), false);
            if (devInfo.Length != 0)
            {
                SidebarDeveloperContactInfo developerContact = (SidebarDeveloperContactInfo)devInfo[0];
                info.DeveloperContact = new DeveloperContactInfo { emailAddress = developerContact.email, emailSubject = developerContact.eSubj, websiteURL = developerContact.website, contactMethod = developerContact.howContact };
            }
            else
                info.DeveloperContact = null;
            return info;
        }

        //Appends a tile to the provided reg section.
        public static void appendTileInfoToReg(TileInfo data, TileInfoLocation location)
        {
            TileInfo[] cache = getTileInfoFromReg(location);
            TileInfo[] append = new TileInfo[cache.Length + 1];
            cache.CopyTo(append, 0);
            append[cache.Length] = data;
            saveTileInfoToReg(append, location);
        }

        //Checks the validity of the path to the tile
        private static bool isValidPath(string tilePath)
        {
            if (File.Exists(tilePath) && tilePath.EndsWith(".dll")) { return true; }
            return false;
        }

        //Removes illegal QuotationMarks in the file path.
        private static string stripQMarks(string tilePath)
        {
            tilePath = tilePath.TrimStart(char.Parse("\""));
            tilePath = tilePath.TrimEnd(char.Parse("\""));
            return tilePath;
        }

        //Gets the path to the image path thing. + Supplies us with a default Icon in case the tile misses one.
        private static string getImagePath(string tilePath)
        {
            string dir = Directory.GetParent(tilePath).FullName;
            if(File.Exists(dir + "\\Icon.png"))
            {
                return dir + "\\Icon.png";
            }
            else
            {
                return Directory.GetParent(Assembly.GetEntryAssembly().Location).FullName + "\\DefaultIcon.png";
            }
        }

        //When the entire thing fails.
        public static TileInfo[] rebuildTileInfoDbReg(TileInfoLocation location)
        {
            TileInfo[] clock = new TileInfo[] 
            { getTileInfoFromPath(AppDomain.CurrentDomain.BaseDirectory + "Tiles\\Clock\\Clock.dll") };
            saveTileInfoToReg(clock, location);
            return clock;
        }

        /// <summary>
        /// Gets a tile info array from the reg.
        /// </summary>
        /// <returns>A List of TileInfos. Each item is one tile.</returns>
        public static TileInfo[] getTileInfoFromReg(TileInfoLocation location)
        {
            RegistryKey localReg = Registry.CurrentUser.OpenSubKey("Sidebar");
            MemoryStream memStream = new MemoryStream();

            //short string switching hack
            string regKeyName;
            switch (location)
            {
                case TileInfoLocation.LoadTiles:
                    regKeyName = "LoadTiles";
                    break;
                case TileInfoLocation.AllTiles:
                    regKeyName = "AllTiles";
                    break;
                default:
                    regKeyName = "";
                    break;
            }

            if (localReg != null)
            {
                try
                {
                    byte[] cache = localReg.GetValue(regKeyName) as byte[];
                    memStream.Write(cache, 0, cache.Length);
                    memStream.Position = 0;
                    BinaryFormatter binFormat = new BinaryFormatter();
                    binFormat.Binder = new TileInfoBinder();
                    TileInfo[] cTi = (TileInfo[])binFormat.Deserialize(memStream);
                    memStream.Close();
                    return cTi;
                }
                catch (Exception)
                { return rebuildTileInfoDbReg(location); }
                finally
                { localReg.Close(); }
            }
            else
            {
                return rebuildTileInfoDbReg(location);
            }
        }

        /// <summary>
        /// Saves a TileInfo array to the Reg.
        /// </summary>
        /// <param name="data">List of TileInfos. Each item is one tile</param>
        public static void saveTileInfoToReg(TileInfo[] data, TileInfoLocation location)
        {
            RegistryKey localReg = Registry.CurrentUser.CreateSubKey("Sidebar");
            MemoryStream memStream = new MemoryStream();

            //short string switching hack
            string regKeyName;
            switch (location)
            {
                case TileInfoLocation.LoadTiles:
                    regKeyName = "LoadTiles";
                    break;
                case TileInfoLocation.AllTiles:
                    regKeyName = "AllTiles";
                    break;
                default:
                    regKeyName = "";
                    break;
            }

            BinaryFormatter binFormat = new BinaryFormatter();
            binFormat.Serialize(memStream, data);

            if (regKeyName != "")
                localReg.SetValue(regKeyName, memStream.ToArray());

            localReg.Close();
            memStream.Close();
        }

        //Removes a tile from Reg
        public static void removeTileInfoFromReg(TileInfoLocation location, TileInfo info, int index)
        {
            TileInfo[] tiInfos = TileInfoOps.getTileInfoFromReg(location);
            TileInfo[] newtiInfos = new TileInfo[tiInfos.Length];
            int offset = 0;
            int removals = 0;
            foreach (TileInfo ti in tiInfos)
            {
                if (ti != info && ti != null)
                {
                    newtiInfos[offset] = ti;
                    offset++;
                }
                else
                {
                    removals++;
                }
            }
            Array.Resize(ref newtiInfos, offset);
            saveTileInfoToReg(newtiInfos, location); //Save the new array to the Registry
        }

        //Searches the TileInfo array for a TileInfo that matches the one provided.
        public static bool searchTileInfoArray(TileInfo[] tilesOnSidebar, TileInfo info)
        {
            foreach (TileInfo i in tilesOnSidebar)
            {
                if (i.Path == info.Path && i.Version == info.Version && i.Name == info.Name)
                {
                    return true;
                }
            }
            return false;
        }

        //Marks a Tile as error
        public static void flagTileAsError(TileInfo tile, bool removeFromLoadList)
        {
            if (removeFromLoadList)
            {
                removeTileInfoFromReg(TileInfoLocation.LoadTiles, tile, -1);
            }
            //Update the AllTiles reg key.
            TileInfo[] tiles = getTileInfoFromReg(TileInfoLocation.AllTiles);
            foreach (TileInfo t in tiles)
            {
                if (t == tile)
                {
                    t.HasError = true;
                }
            }
            saveTileInfoToReg(tiles, TileInfoLocation.AllTiles);
        }

        //Save PositionInfo
        public static void savePositionInfo(Dictionary<TileInfo, SidebarTilePositionInfo> values)
        {
            TileInfo[] cache = getTileInfoFromReg(TileInfoLocation.LoadTiles);
            foreach (TileInfo ti in cache)
            {
                ti.PositionInfo = values[ti];
            }
            saveTileInfoToReg(cache, TileInfoLocation.LoadTiles);
        }

        //Only lets the stored tile data resolve to tile info types and plain values.
        private sealed class TileInfoBinder : SerializationBinder
        {
            public override Type BindToType(string assemblyName, string typeName)
            {
                Type type = Type.GetType(typeName + ", " + assemblyName, false);
                if (!isAllowedType(type))
                {
                    throw new SerializationException("Unexpected type in tile data: " + typeName);
                }
                return type;
            }

            private static bool isAllowedType(Type type)
            {
                if (type == null) { return false; }
                if (type.IsArray) { return isAllowedType(type.GetElementType()); }
                if (type.IsGenericType)
                {
                    Type def = type.GetGenericTypeDefinition();
                    if (def != typeof(List<>) && def != typeof(Nullable<>) && def != typeof(KeyValuePair<,>)) { return false; }
                    foreach (Type arg in type.GetGenericArguments())
                    {
                        if (!isAllowedType(arg)) { return false; }
                    }
                    return true;
                }
                if (type.IsPrimitive || type.IsEnum || type == typeof(string) || type == typeof(decimal)
                    || type == typeof(DateTime) || type == typeof(TimeSpan) || type == typeof(Guid))
                {
                    return true;
                }
                Assembly asm = type.Assembly;
                return asm == typeof(TileInfo).Assembly || asm == typeof(TileInfoOps).Assembly;
            }
        }

        /// <summary>
        /// Where we get TileInfo from.
        /// </summary>
        public enum TileInfoLocation
        {
            LoadTiles, //The list of tiles supposed to be on the sidebar
            AllTiles //Where all of the TileInfo are kept.
        }
    }
}
