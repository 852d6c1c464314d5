/*
 * Carries the reason a sidebar panel raised its callback; the vertical panel sets ChildrenChanged
 * after every tile add or remove.
 */
namespace Applications.Sidebar
{
    public class SidebarPanelCallbackArgs
    {
        private SidebarPanelCallbackReason _reason;

        public SidebarPanelCallbackReason Reason
        {
            get { return _reason; }
            set { _reason = value; }
        }

        public SidebarPanelCallbackArgs() { }
    }

    public enum SidebarPanelCallbackReason
    {
        TileCrashed,
        ChildrenChanged,
    }
}
