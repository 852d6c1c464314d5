using System;
using System.Windows;
using System.Windows.Media;
using Applications.Sidebar;
using StickyNotesTile.Controls;

namespace StickyNotesTile.UI
{
    /// <summary>
    /// The Sticky Notes tile. Its sidebar content shows the attached notes one at a time; each
    /// detached note is a StickyNote window on the desktop. Every note is kept through the host's
    /// Settings as one array per member, the same index in each array being one note.
    /// </summary>
    public class Tile : BaseTile
    {
        public static readonly Guid Guid = new Guid("{0a3318d8-3e6d-4c6e-ab9b-708fb88fd445}");

        public static bool IsExiting;

        private static NoteList notes = LoadNotes();
        private static StickyNoteSidebarContent content;
        // Shows a note on the sidebar; unset until the host creates the tile. A delegate, so that
        // AttachNote runs where the controls cannot load (the tests under Mono).
        private static Action<Note> showOnSidebar;

        public Tile()
        {
            content = new StickyNoteSidebarContent();
            showOnSidebar = content.LoadNote;
            foreach (Note note in notes)
                if (!note.IsAttached)
                    new StickyNote(note).Show();
        }

        public override FrameworkElement SidebarContent
        {
            get { return content; }
        }

        public static NoteList GetAttachedNotes()
        {
            NoteList attached = new NoteList();
            attached.AddRange(notes.FindAll(note => note.IsAttached));
            return attached;
        }

        public static Color GetDefaultColor()
        {
            return Color.FromRgb(0xFF, 0xF7, 0xA0);
        }

        public static void StoreNote(Note note)
        {
            if (!notes.Contains(note))
                notes.Add(note);
            SaveNotes();
        }

        public static void DeleteNote(Note note)
        {
            notes.Remove(note);
            SaveNotes();
        }

        /// <summary>
        /// The note shown on the sidebar leaves it for a StickyNote window.
        /// </summary>
        public static void DetachNote()
        {
            Note note = content.note;
            if (note == null)
                return;
            note.IsAttached = false;
            SaveNotes();
            new StickyNote(note).Show();
            NoteList attached = GetAttachedNotes();
            content.LoadNote(attached.Count > 0 ? attached[0] : null);
        }

        /// <summary>
        /// A note of a StickyNote window comes back to the sidebar and is shown there.
        /// </summary>
        public static void AttachNote(Note note)
        {
            note.IsAttached = true;
            StoreNote(note);
            if (showOnSidebar != null)
                showOnSidebar(note);
        }

        public static void UpdateFont()
        {
            content.UpdateFont();
            foreach (Window window in Application.Current.Windows)
                if (window is StickyNote)
                    ((StickyNote)window).UpdateFont();
        }

        public static void SaveNotes()
        {
            int count = notes.Count;
            string[] texts = new string[count];
            int[] colors = new int[count];
            DateTime[] creationTimes = new DateTime[count];
            bool[] attached = new bool[count];
            double[] bounds = new double[count * 4];
            bool[] topmost = new bool[count];
            for (int i = 0; i < count; i++)
            {
                Note note = notes[i];
                texts[i] = note.Text;
                colors[i] = note.Background.A << 24 | note.Background.R << 16 | note.Background.G << 8 | note.Background.B;
                creationTimes[i] = note.CreationTime;
                attached[i] = note.IsAttached;
                bounds[i * 4] = note.Bounds.X;
                bounds[i * 4 + 1] = note.Bounds.Y;
                bounds[i * 4 + 2] = note.Bounds.Width;
                bounds[i * 4 + 3] = note.Bounds.Height;
                topmost[i] = note.Topmost;
            }
            Settings.StoreSetting(Guid, "NoteTexts", texts);
            Settings.StoreSetting(Guid, "NoteColors", colors);
            Settings.StoreSetting(Guid, "NoteCreationTimes", creationTimes);
            Settings.StoreSetting(Guid, "NoteAttached", attached);
            Settings.StoreSetting(Guid, "NoteBounds", bounds);
            Settings.StoreSetting(Guid, "NoteTopmost", topmost);
        }

        private static NoteList LoadNotes()
        {
            NoteList list = new NoteList();
            string[] texts = Settings.GetSetting(Guid, "NoteTexts") as string[];
            if (texts == null)
                return list;
            int[] colors = (int[])Settings.GetSetting(Guid, "NoteColors");
            DateTime[] creationTimes = (DateTime[])Settings.GetSetting(Guid, "NoteCreationTimes");
            bool[] attached = (bool[])Settings.GetSetting(Guid, "NoteAttached");
            double[] bounds = (double[])Settings.GetSetting(Guid, "NoteBounds");
            bool[] topmost = (bool[])Settings.GetSetting(Guid, "NoteTopmost");
            for (int i = 0; i < texts.Length; i++)
            {
                Note note = new Note(attached[i]);
                note.Text = texts[i];
                note.Background = Color.FromArgb((byte)(colors[i] >> 24), (byte)(colors[i] >> 16), (byte)(colors[i] >> 8), (byte)colors[i]);
                note.CreationTime = creationTimes[i];
                note.Bounds = new Rect(bounds[i * 4], bounds[i * 4 + 1], bounds[i * 4 + 2], bounds[i * 4 + 3]);
                note.Topmost = topmost[i];
                list.Add(note);
            }
            return list;
        }
    }
}
