/*
 * Fills a scrollable 250×300 list with one TrustedContactViewItem for each contact in the user's
 * Peer Collaboration contact list, rebuilding it each time the control is loaded. Each item
 * receives the contact, its names and e-mail address, and a presence of Online if any of the
 * contact's endpoints reports Online, else Offline. The contact manager passed in is only handed
 * on to each item.
 */
using System.Net.PeerToPeer;
using System.Net.PeerToPeer.Collaboration;
using System.Windows;
using System.Windows.Controls;
using Semantics.Tiles.PeopleNearMeTile.Controls;

namespace Semantics.Tiles.PeopleNearMeTile
{
    /// <summary>
    /// The flyout: the trusted contacts, one TrustedContactViewItem each, refreshed when it opens.
    /// </summary>
    public class Flyout : UserControl
    {
        private Microsoft.Communications.Contacts.ContactManager _contactManager;
        private StackPanel _list = new StackPanel();

        public Flyout(Microsoft.Communications.Contacts.ContactManager contactManager)
        {
            _contactManager = contactManager;
            Width = 250;
            Height = 300;
            Content = new ScrollViewer { Content = _list, VerticalScrollBarVisibility = ScrollBarVisibility.Auto };
            Loaded += new RoutedEventHandler(Flyout_Loaded);
        }

        void Flyout_Loaded(object sender, RoutedEventArgs e)
        {
            // Loaded can fire again when the flyout is shown again, so the old items are removed
            // before the list is rebuilt.
            _list.Children.Clear();
            try
            {
                foreach (PeerContact contact in PeerCollaboration.ContactManager.GetContacts())
                {
                    TrustedContactViewItem item = new TrustedContactViewItem(_contactManager, contact.PeerName);
                    item.PeerContact = contact;
                    item.NickName = contact.Nickname;
                    // A contact without a display name shows its nickname instead.
                    item.DisplayName = contact.DisplayName ?? contact.Nickname;
                    item.EmailAddress = contact.EmailAddress;
                    item.PeerPresence = PeerPresenceStatus.Offline;
                    foreach (PeerEndPoint endPoint in contact.PeerEndPoints)
                    {
                        PeerPresenceInfo presence = contact.GetPresenceInfo(endPoint);
                        // Presence starts as Offline and can only move to Online, so one online
                        // endpoint is enough; a PeerToPeerException raised partway through keeps
                        // the items already added.
                        if (presence != null && presence.PresenceStatus == PeerPresenceStatus.Online)
                            item.PeerPresence = PeerPresenceStatus.Online;
                    }
                    _list.Children.Add(item);
                }
            }
            catch (PeerToPeerException)
            {
                // Not signed in to the collaboration infrastructure: no contacts to show.
            }
        }
    }
}
