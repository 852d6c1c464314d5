/*
 * Polls peer collaboration every five seconds on a DispatcherTimer and raises PeopleNearMeChanged
 * with a snapshot of the sign-in state and the nearby peers. Sign-in state is inferred from
 * whether PeerCollaboration.GetPeersNearMe throws, and GetPeopleNearMe runs that check before it
 * queries. The class also passes the local presence status and endpoint name through to
 * PeerCollaboration, persists one user setting, and starts or ends a sign-in. Dispose stops the
 * timer and detaches its handler, so no further events fire.
 */
namespace Semantics.Net.PeerToPeer.Collaboration
{
    using System;
    using System.Diagnostics;
    using System.Net.PeerToPeer.Collaboration;
    using System.Windows.Threading;

    public class PeopleNearMe : IDisposable
    {
        // An event handler
        // object sender: the PeopleNearMe object that is the source of the event
        // PeopleNearMeChangedEventArgs e: the sign-in state and the people near me
        public delegate void PeopleNearMeChangedEvent(object sender, PeopleNearMeChangedEventArgs e);

        // The event that will be raised on each timer tick
        public event PeopleNearMeChangedEvent PeopleNearMeChanged;

        public PeerPresenceStatus PresenceStatus
        {
            get
            {
                return PeerCollaboration.LocalPresenceInfo.PresenceStatus;
            }
            set
            {
                PeerCollaboration.LocalPresenceInfo.PresenceStatus = value;
            }
        }

        public bool AutomaticallySharePresenceStatusWithTrustedContacts
        {
            get
            {
                return Properties.Settings.Default.AutomaticallySharePresenceStatusWithTrustedContacts;
            }
            set
            {
                Properties.Settings.Default.AutomaticallySharePresenceStatusWithTrustedContacts = value;
                // Saved at once, so the value survives a restart without a separate save call.
                Properties.Settings.Default.Save();
            }
        }

        public string MeContactDisplayName
        {
            get
            {
                return PeerCollaboration.LocalEndPointName;
            }
            set
            {
                PeerCollaboration.LocalEndPointName = value;
            }
        }

        private DispatcherTimer myTimer;

        public PeopleNearMe()
        {
            myTimer = new DispatcherTimer();
            // Five seconds between polls; each tick makes several GetPeersNearMe calls, so a
            // shorter interval multiplies the queries.
            myTimer.Interval = new TimeSpan(0, 0, 5);
            myTimer.Start();
            myTimer.Tick += new EventHandler(myTimer_Tick);
        }

        public void myTimer_Tick(object sender, EventArgs e)
        {
            PeopleNearMeChangedEventArgs args = new PeopleNearMeChangedEventArgs();
            args.IsSignedIn = IsSignedIn;
            try
            {
                // When signed out, GetPeopleNearMe returns null, so .Count throws and the catch
                // reports 0.
                args.PeopleNearMeCount = GetPeopleNearMe().Count;
            }
            catch { args.PeopleNearMeCount = 0; }
            try
            {
                // Null here means either not signed in or a failed query.
                args.PeopleNearMe = GetPeopleNearMe();
            }
            catch { args.PeopleNearMe = null; }
            if (PeopleNearMeChanged != null) PeopleNearMeChanged(this, args);
        }

        public bool IsSignedIn
        {
            get
            {
                try
                {
                    // Used only as a probe: the result is discarded, and any exception counts as
                    // signed out.
                    PeerCollaboration.GetPeersNearMe();
                    return true;
                }
                catch { return false; }
            }
        }

        public PeerNearMeCollection GetPeopleNearMe()
        {
            if (IsSignedIn)
            {
                return PeerCollaboration.GetPeersNearMe();
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// True does not guarantee a session: if SignIn throws PeerToPeerException, p2phost.exe is
        /// launched, and merely starting that process returns true.
        /// </summary>
        public bool SignIn(PeerScope scope)
        {
            try
            {
                PeerCollaboration.SignIn(scope);
                return true;
            }
            catch (System.Net.PeerToPeer.PeerToPeerException)
            {
                try
                {
                    Process.Start("p2phost.exe");
                    return true;
                }
                catch { return false; }
            }
        }

        public bool SignOut()
        {
            try
            {
                // Signs out of whatever scope is currently signed in.
                PeerCollaboration.SignOut(PeerCollaboration.SignInScope);
                return true;
            }
            catch { return false; }
        }

        public void Dispose()
        {
            myTimer.Stop();
            // A new delegate for the same instance method compares equal, so this removes the
            // handler that the constructor added.
            myTimer.Tick -= new EventHandler(myTimer_Tick);
        }
    }
}
