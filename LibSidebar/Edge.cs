namespace Applications.Sidebar
{
    /// <summary>
    /// An enum that specifies which edge the Bar is currently docked to
    /// </summary>
    public enum Edge
    {
        Left,
        Top,
        Right,
        Bottom
    }

    internal enum GetWindowLongMessage
    {
        GWL_EXSTYLE = -20,
        GWL_HINSTANCE = -6,
        GWL_HWNDPARENT = -8,
        GWL_ID = -12,
        GWL_STYLE = -16,
        GWL_USERDATA = -21,
        GWL_WNDPROC = -4
    }
}
