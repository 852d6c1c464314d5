/*
 * A list item for one trusted peer contact: it shows a name label, a presence icon and a context
 * menu. The constructor fills the activities menu with one entry per locally registered peer
 * application. It also searches the contact store for the contact whose "[MSP2P]PeerName" property
 * equals the authority of the given peer name, and keeps that contact's file path. Clicking an
 * activity entry invites PeerContact to the application whose description matches the entry's
 * header. The Properties entry opens the saved path with wab.exe. PeerContact has to be assigned
 * before an activity is clicked.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Semantics.Tiles.PeopleNearMeTile;
using Semantics.Tiles.PeopleNearMeTile.Properties;
using System.Net.PeerToPeer;
using System.Net.PeerToPeer.Collaboration;
using System.Net.Mail;
using Microsoft.Communications.Contacts;
using ContactManager = Microsoft.Communications.Contacts.ContactManager;
using System.IO;
using System.Xml.XPath;
using System.Diagnostics;

namespace Semantics.Tiles.PeopleNearMeTile.Controls
{
    /// <summary>
    /// Interaction logic for TrustedContactViewItem.xaml
    /// </summary>
    public partial class TrustedContactViewItem : UserControl
    {
        internal PeerName _peerName;
        /// <summary>
        /// Holds the string form of the last address assigned through EmailAddress.
        /// </summary>
        internal string _email = "";
        /// <summary>
        /// Placeholder address used until EmailAddress is assigned.
        /// </summary>
        internal MailAddress _emailAddress = new MailAddress("someone@example.com");
        private string _nickName="";
        private  PeerPresenceStatus _presence;
        private PeerContact _peerContact;
        /// <summary>
        /// Stays empty unless the constructor finds a matching contact, in which case the
        /// Properties entry shows the "doesn't exist" message.
        /// </summary>
        private string _filePath = "";

        public PeerContact PeerContact
        {
            get
            {
                return _peerContact;
            }
            set
            {
                _peerContact = value;
            }
        }
        /// <summary>
        /// The setter also swaps the presence icon; any status other than Online or Offline leaves
        /// the previous icon in place.
        /// </summary>
        internal PeerPresenceStatus PeerPresence
        {
            get
            {
                return _presence;
            }
            set
            {
                _presence = value;
                switch (_presence)
                {
                        
                   case PeerPresenceStatus.Online:
                        imagePresenceIcon.Source = UsefulMethods.loadBitmap(Semantics.Tiles.PeopleNearMeTile.Properties.Resources.Person_Online_16);
                        break;
                    case PeerPresenceStatus.Offline:
                        // The offline resource is an icon, so it is converted to a bitmap before
                        // loadBitmap, unlike the online resource.
                        imagePresenceIcon.Source = UsefulMethods.loadBitmap(Semantics.Tiles.PeopleNearMeTile.Properties.Resources.Person_Offline_Icon.ToBitmap());
                        break;
                }
            }
        }

        public string NickName
        {
            get
            {
                return _nickName;
            }
            set
            {
                _nickName = value;
            }
        }

        public TrustedContactViewItem(ContactManager contactManager, PeerName peerName)
        {
            // Assigned before the contact search below, which reads it back through the PeerName
            // property.
            _peerName = peerName;
            // Must run before ctxMenuActivities is used in the loop below.
            InitializeComponent();

            try
            {
                PeerApplicationCollection peerApplicationCollection = PeerCollaboration.GetLocalRegisteredApplications();
                foreach (PeerApplication pa in peerApplicationCollection)
                {
                    MenuItem mia = new MenuItem();
                    mia.Header = pa.Description;
                    mia.Click += new RoutedEventHandler(mia_Click);
                    ctxMenuActivities.Items.Add(mia);
                }
            }
            catch { }

            try
            {
                ContactCollection contacts = contactManager.GetContactCollection();
                string peerLocationOfCurrentContact;
                foreach (Contact contact in contacts)
                {
                    peerLocationOfCurrentContact = contact.GetStringProperty("[MSP2P]PeerName");
                    // Contacts with an empty stored peer name never match, and the first match
                    // ends the search.
                    if (peerLocationOfCurrentContact.Length != 0 && this.PeerName.Authority == peerLocationOfCurrentContact)
                    {
                        _filePath = contact.Path;
                        break;
                    }
                }
            }
            catch { }

        }

        /// <summary>
        /// Re-reads the registered applications and matches by description text, so every
        /// application sharing the clicked header's description gets an invitation.
        /// </summary>
        void mia_Click(object sender, RoutedEventArgs e)
        {
            PeerApplicationCollection peerApplicationCollection = PeerCollaboration.GetLocalRegisteredApplications();
            foreach (PeerApplication pa in peerApplicationCollection)
            {
                if (((MenuItem)sender).Header.ToString() == pa.Description)
                {
                    try
                    {
                        PeerContact.Invite(pa, "I invite you to start this application", null);
                    }
                    catch (Exception ex)
                    {
                        // A failed invitation is reported to the user and the loop continues with
                        // the remaining applications.
                        MessageBox.Show(ex.Message);
                    }

                }


            }

            
        }

        public string DisplayName
        {
            get
            {
                return labelPersonName.Content.ToString();
            }
            set
            {
                labelPersonName.Content = value;
            }
        }

        public MailAddress EmailAddress
        {
            get
            {
                return _emailAddress;
            }
            // A null value makes ToString throw, which is swallowed, so _email keeps its old text
            // while _emailAddress becomes null.
            set
            {
                try
                {
                    _email = value.ToString();
                }
                catch { }
                _emailAddress = value;
            }
        }

        public PeerName PeerName
        {
            get
            {
                return _peerName;
            }
            set
            {
                _peerName = value;
            }
        }

        private void ctxMenuActivities_Click(object sender, RoutedEventArgs e)
        {

        }

        /// <summary>
        /// Shows the stored contact in its property sheet by passing the quoted path to wab.exe's
        /// /Contact switch.
        /// </summary>
        private void ctxMenuProperties_Click(object sender, RoutedEventArgs e)
        {
            //Open contact properties in property sheet
            // wab.exe /Contact "contactPath"
            if (File.Exists(this._filePath))
            {
                Process.Start("wab.exe", "/Contact \"" + _filePath + "\"");
            }
            else
            {
                MessageBox.Show("This contact doesn't exist anymore. Check your Contacts folder in your home folder.", "People Near Me Tile");
            }
            
         
        }

    }

 
}
