using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;

namespace StickyNotesTile.UI
{
    /// <summary>
    /// A note, shown on the sidebar while attached, else in its own StickyNote window at Bounds.
    /// </summary>
    public class Note
    {
        public Note(bool attached)
        {
            IsAttached = attached;
            Bounds = new Rect(100, 100, 220, 220);
        }

        public string Text { get; set; }
        public Color Background { get; set; }
        public DateTime CreationTime { get; set; }
        public bool IsAttached { get; set; }
        public Rect Bounds { get; set; }
        public bool Topmost { get; set; }
    }

    public class NoteList : List<Note>
    {
    }
}
