/*
 * Exercises the library's registry storage under the current user: per-tile settings keyed by tile
 * guid, the two tile lists with their error flags and positions, and the sidebar options with
 * autostart. Each fixture derives from RegistryTest, so NUnit runs its SetUp before every test. No
 * test depends on what another left behind.
 */
using System;
using System.Collections.Generic;
using Microsoft.Win32;
using NUnit.Framework;

namespace Applications.Sidebar.Tests
{
    /// <summary>
    /// Each test starts from a registry without the Sidebar key, with the Run key that Windows has.
    /// </summary>
    public abstract class RegistryTest
    {
        [SetUp]
        public void ClearSidebarKey()
        {
            // Passing false means no exception is thrown when the key is already absent, as on the
            // first run.
            Registry.CurrentUser.DeleteSubKeyTree("Sidebar", false);
            // Opens or creates the Run key, so the autostart test can open it for writing even on
            // a registry that lacks it.
            Registry.CurrentUser.CreateSubKey(@"Software\Microsoft\Windows\CurrentVersion\Run");
        }
    }

    public class SettingsTests : RegistryTest
    {
        private static readonly Guid TileGuid = new Guid("{B8E95850-A295-4c93-9D3D-80CEBB5336AD}");

        [Test]
        public void StoredSettingsAreReadBackAndCleared()
        {
            DateTime checkedAt = new DateTime(2026, 12, 24, 18, 0, 0);
            // An int, a string, a nullable bool and a DateTime are stored, and each is expected
            // back with its own type.
            Settings.StoreSetting(TileGuid, "UIStyle", 2);
            Settings.StoreSetting(TileGuid, "Location", "Oslo");
            Settings.StoreSetting(TileGuid, "IsMetric", (bool?)true);
            Settings.StoreSetting(TileGuid, "LastCheck", checkedAt);

            Assert.AreEqual(2, Settings.GetSetting(TileGuid, "UIStyle"));
            Assert.AreEqual("Oslo", Settings.GetSetting(TileGuid, "Location"));
            Assert.AreEqual(true, Settings.GetSetting(TileGuid, "IsMetric") as bool?);
            Assert.AreEqual(checkedAt, Settings.GetSetting(TileGuid, "LastCheck"));
            // Settings are kept under the tile's guid, so a fresh guid finds nothing and reads
            // null.
            Assert.IsNull(Settings.GetSetting(Guid.NewGuid(), "UIStyle"), "another tile's settings are apart");

            // Storing null clears the value, which then reads back as null.
            Settings.StoreSetting(TileGuid, "Location", null);
            Assert.IsNull(Settings.GetSetting(TileGuid, "Location"));
        }
    }

    public class TileDatabaseTests : RegistryTest
    {
        /// <summary>
        /// Each call builds a new object with the same name and path, so the tests below show that
        /// infos are matched by their contents rather than by reference.
        /// </summary>
        private static TileInfo Info(string name)
        {
            return new TileInfo { Name = name, Path = @"C:\Tiles\" + name + @"\" + name + ".dll", Version = 1.0 };
        }

        [Test]
        public void AppendAndRemoveByInfoAndByIndex()
        {
            TileInfoOps.saveTileInfoToReg(new[] { Info("Clock") }, TileInfoOps.TileInfoLocation.LoadTiles);
            TileInfoOps.appendTileInfoToReg(Info("Weather"), TileInfoOps.TileInfoLocation.LoadTiles);
            TileInfoOps.appendTileInfoToReg(Info("Rss"), TileInfoOps.TileInfoLocation.LoadTiles);

            TileInfo[] stored = TileInfoOps.getTileInfoFromReg(TileInfoOps.TileInfoLocation.LoadTiles);
            CollectionAssert.AreEqual(new[] { "Clock", "Weather", "Rss" }, Array.ConvertAll(stored, t => t.Name));

            // An index of -1 removes the entry equal to the info; the next call removes by index
            // 0, which is the Clock.
            TileInfoOps.removeTileInfoFromReg(TileInfoOps.TileInfoLocation.LoadTiles, Info("Weather"), -1);
            TileInfoOps.removeTileInfoFromReg(TileInfoOps.TileInfoLocation.LoadTiles, stored[0], 0);

            stored = TileInfoOps.getTileInfoFromReg(TileInfoOps.TileInfoLocation.LoadTiles);
            CollectionAssert.AreEqual(new[] { "Rss" }, Array.ConvertAll(stored, t => t.Name));
        }

        [Test]
        public void FlaggedTileIsMarkedInAllTilesAndLeavesTheLoadList()
        {
            TileInfoOps.saveTileInfoToReg(new[] { Info("Clock"), Info("Rss") }, TileInfoOps.TileInfoLocation.AllTiles);
            TileInfoOps.saveTileInfoToReg(new[] { Info("Clock"), Info("Rss") }, TileInfoOps.TileInfoLocation.LoadTiles);

            // One call marks Rss as failed in AllTiles, keeping it there, and removes it from
            // LoadTiles.
            TileInfoOps.flagTileAsError(Info("Rss"), true);

            TileInfo[] all = TileInfoOps.getTileInfoFromReg(TileInfoOps.TileInfoLocation.AllTiles);
            Assert.AreEqual(new[] { false, true }, Array.ConvertAll(all, t => t.HasError));
            TileInfo[] loaded = TileInfoOps.getTileInfoFromReg(TileInfoOps.TileInfoLocation.LoadTiles);
            CollectionAssert.AreEqual(new[] { "Clock" }, Array.ConvertAll(loaded, t => t.Name));
        }

        [Test]
        public void PositionInfoIsSavedForTheTilesOnTheSidebar()
        {
            TileInfoOps.saveTileInfoToReg(new[] { Info("Clock"), Info("Rss") }, TileInfoOps.TileInfoLocation.LoadTiles);

            // The sidebar keys its tiles by the infos it loaded, not by those read back here.
            TileInfoOps.savePositionInfo(new Dictionary<TileInfo, SidebarTilePositionInfo>
            {
                { Info("Clock"), new SidebarTilePositionInfo { scaleX = 1, scaleY = 1, position = 0 } },
                { Info("Rss"), new SidebarTilePositionInfo { scaleX = 0.5, scaleY = 0.5, position = 1 } }
            });

            TileInfo[] stored = TileInfoOps.getTileInfoFromReg(TileInfoOps.TileInfoLocation.LoadTiles);
            // Positions come back in list order, so Clock is at 0 and Rss at 1.
            Assert.AreEqual(new[] { 0, 1 }, Array.ConvertAll(stored, t => t.PositionInfo.position));
            Assert.AreEqual(0.5, stored[1].PositionInfo.scaleY);
        }
    }

    public class SidebarOptionsTests : RegistryTest
    {
        [Test]
        public void SavedOptionsAreReadBack()
        {
            // On a registry without the Sidebar key, the first read gives the defaults.
            GeneralOptions options = SidebarOptions.readOptions();
            Assert.AreEqual(SidebarSizeOptions.Large, options.sizeoptions, "defaults on the first read");

            options.edge = Edge.Left;
            options.width = 220;
            options.dropshadow = false;
            SidebarOptions.saveOptions(options);
            // The size option is written by its own call, after the other options; the read below
            // expects both kinds to persist.
            SidebarOptions.setSizeOption(SidebarSizeOptions.Manual);

            GeneralOptions read = SidebarOptions.readOptions();
            Assert.AreEqual(Edge.Left, read.edge);
            Assert.AreEqual(220, read.width);
            Assert.IsFalse(read.dropshadow);
            Assert.AreEqual(SidebarSizeOptions.Manual, read.sizeoptions);
        }

        [Test]
        public void AutostartFollowsTheRunKey()
        {
            // Autostart is false while the Run key has no sidebar.exe value.
            Assert.IsFalse(SidebarOptions.readOptions().autostart);
            // The second read starts from an empty Sidebar key as the first did, so only the Run
            // value differs between the two.
            Registry.CurrentUser.DeleteSubKeyTree("Sidebar", false);
            Registry.CurrentUser.OpenSubKey(@"Software\Microsoft\Windows\CurrentVersion\Run", true).SetValue("sidebar.exe", "\"Sidebar.exe\"");
            try
            {
                Assert.IsTrue(SidebarOptions.readOptions().autostart);
            }
            finally
            {
                // Runs even when the assert fails, so later tests see the Run key without the
                // value; false means no exception if it is already gone.
                Registry.CurrentUser.OpenSubKey(@"Software\Microsoft\Windows\CurrentVersion\Run", true).DeleteValue("sidebar.exe", false);
            }
        }
    }
}
