/*
 * Checks that the Sticky Notes tile keeps its notes and options in the registry across runs of the
 * host. A run is imitated by invoking the tile's static constructor again, which reads the stored
 * notes afresh. Before each test, the tile's key under Sidebar is deleted, so notes and options
 * start from their defaults.
 */
using System;
using System.Windows;
using System.Windows.Media;
using Microsoft.Win32;
using NUnit.Framework;
using StickyNotesTile.UI;

namespace Applications.Sidebar.Tests
{
    using Tile = StickyNotesTile.UI.Tile;

    public class StickyNotesTests
    {
        [SetUp]
        public void ForgetTheTilesSettings()
        {
            // CreateSubKey opens Sidebar or makes it, so the delete has a parent; the tile's
            // subkey is named by its guid in braces.
            Registry.CurrentUser.CreateSubKey("Sidebar").DeleteSubKeyTree(Tile.Guid.ToString("B"), false);
            NewRun();
        }

        // A new run of the host reads the notes again.
        private static void NewRun()
        {
            // Reflection runs the static constructor's code again, replacing the tile's static
            // state with what is stored.
            typeof(Tile).TypeInitializer.Invoke(null, null);
        }

        [Test]
        public void NotesAreKeptBetweenRunsAsTheyAreStoredDetachedDeletedAndAttached()
        {
            Note first = new Note(true) { Text = "first", Background = Color.FromArgb(128, 1, 2, 3), CreationTime = new DateTime(2026, 12, 25, 8, 0, 0) };
            Note second = new Note(true) { Text = "second", Bounds = new Rect(10, 20, 300, 200), Topmost = true };
            Tile.StoreNote(first);
            Tile.StoreNote(second);
            // Storing the first note again updates its entry in place, so two notes come back with
            // first still at index 0.
            Tile.StoreNote(first);

            NewRun();
            NoteList notes = Tile.GetAttachedNotes();
            Assert.AreEqual(2, notes.Count);
            Assert.AreEqual("first", notes[0].Text);
            // The alpha of the colour is kept along with its red, green and blue values.
            Assert.AreEqual(Color.FromArgb(128, 1, 2, 3), notes[0].Background);
            Assert.AreEqual(new DateTime(2026, 12, 25, 8, 0, 0), notes[0].CreationTime);
            Assert.AreEqual(new Rect(10, 20, 300, 200), notes[1].Bounds);
            Assert.IsTrue(notes[1].Topmost);

            // As its window does when a note is undocked.
            notes[1].IsAttached = false;
            // The changed flag reaches the registry only through SaveNotes, so after the next run
            // only the first note is attached.
            Tile.SaveNotes();
            NewRun();
            notes = Tile.GetAttachedNotes();
            Assert.AreEqual(1, notes.Count);
            Assert.AreEqual("first", notes[0].Text);

            // DeleteNote removes the note from storage, so no attached note is read on the next
            // run.
            Tile.DeleteNote(notes[0]);
            NewRun();
            Assert.AreEqual(0, Tile.GetAttachedNotes().Count);

            // A new note on the desktop, attached back to the sidebar by its window.
            Note desktop = new Note(false) { Text = "desktop" };
            Tile.StoreNote(desktop);
            // A detached note is stored but not listed as attached, even before a new run.
            Assert.AreEqual(0, Tile.GetAttachedNotes().Count);
            // AttachNote marks the note attached and keeps it stored, so it is listed after the
            // next run.
            Tile.AttachNote(desktop);
            NewRun();
            notes = Tile.GetAttachedNotes();
            Assert.AreEqual(1, notes.Count);
            Assert.AreEqual("desktop", notes[0].Text);
        }

        [Test]
        public void OptionsHaveDefaultsUntilStored()
        {
            // These defaults hold because SetUp deleted the tile's key.
            Assert.AreEqual(12.0, TileSettings.DockedFontSize);
            Assert.AreEqual(".png", TileSettings.DefaultSnapshotExtension);
            Assert.IsFalse(TileSettings.AreNewNotesPlacedToDesktop);

            TileSettings.DockedFontSize = 20.5;
            TileSettings.DefaultSnapshotExtension = ".jpg";
            TileSettings.AreNewNotesPlacedToDesktop = true;
            Assert.AreEqual(20.5, TileSettings.DockedFontSize);
            Assert.AreEqual(".jpg", TileSettings.DefaultSnapshotExtension);
            Assert.IsTrue(TileSettings.AreNewNotesPlacedToDesktop);
            // Changing the docked font size leaves the undocked one at its default.
            Assert.AreEqual(14.0, TileSettings.UndockedFontSize);
        }
    }
}
