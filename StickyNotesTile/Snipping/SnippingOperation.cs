namespace StickyNotesTile.Snipping
{
    /// <summary>
    /// The capture chosen from the sidebar's snip menu; it is taken when the menu closes.
    /// </summary>
    public enum SnippingOperation
    {
        None,
        Freeshape,
        Rectangle,
        Window,
        Screen,
        ScreenDefault
    }
}
