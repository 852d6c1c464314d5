/*
 * Checks that the tile database is filled from a tile assembly's attributes, and that an assembly
 * without a tile is refused.
 */
using System;
using System.IO;
using NUnit.Framework;

namespace Applications.Sidebar.Tests
{
    public class ClockTileInfoTests : RegistryTest
    {
        // The library builds its paths with backslashes; under Mono on Linux that is one file name.
        private static readonly string ClockPath = AppDomain.CurrentDomain.BaseDirectory + "Tiles\\Clock\\Clock.dll";

        [Test]
        public void FirstStartRegistersTheClockFromItsAttributes()
        {
            // Places the built Clock assembly where the scan looks, overwriting any copy left by
            // an earlier run.
            File.Copy(AppDomain.CurrentDomain.BaseDirectory + "Clock.dll", ClockPath, true);

            TileInfoOps.rebuildTileInfoDbReg(TileInfoOps.TileInfoLocation.LoadTiles);

            // The Clock is the only tile placed there, so it is the first entry read back.
            TileInfo clock = TileInfoOps.getTileInfoFromReg(TileInfoOps.TileInfoLocation.LoadTiles)[0];
            Assert.AreEqual("Clock", clock.Name);
            Assert.AreEqual("Sidebar developers", clock.Author);
            Assert.AreEqual(1.0, clock.Version);
            Assert.AreEqual(ClockPath, clock.Path);
            Assert.AreEqual(PreferredDeveloperContact.Email, clock.DeveloperContact.contactMethod);
        }

        [Test]
        public void AssemblyWithoutATileIsRefused()
        {
            // The NUnit framework assembly is a real .dll that holds no tile type.
            string other = typeof(Assert).Assembly.Location;
            Assert.IsFalse(TileInfoOps.checkValidTile(other));
            Assert.IsFalse(TileInfoOps.checkValidTile(other.Replace(".dll", ".xml")), "only a .dll is a tile");
            // Reading infos from an assembly without a tile ends in an IndexOutOfRangeException,
            // and the test holds it to that.
            Assert.Throws<IndexOutOfRangeException>(() => TileInfoOps.getTileInfoFromPath(other));
        }
    }
}
