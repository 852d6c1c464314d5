/*
 * Carries one timer tick's snapshot from PeopleNearMe to PeopleNearMeChanged subscribers: the
 * sign-in flag, the peer count and the peer collection.
 */
namespace Semantics.Net.PeerToPeer.Collaboration {
    using System;
    using System.Collections.Generic;
    using System.Net.PeerToPeer.Collaboration;

    public class PeopleNearMeChangedEventArgs {
        #region Fields, private

        private List<PeerNearMeChangedEventArgs> _changedPNMsArgsList;

        #endregion Fields, private

        #region Properties, public

        /// <summary>
        /// Not filled by PeopleNearMe's tick handler, so it stays null unless a caller assigns it.
        /// </summary>
        public List<PeerNearMeChangedEventArgs> ListOfPeerNearMeChanges {
            get {
                return _changedPNMsArgsList;
            }
            set {
                _changedPNMsArgsList = value;
            }
        }

        public Boolean IsSignedIn {
            get;
            set;
        }

        public Int32 PeopleNearMeCount {
            get;
            set;
        }

        /// <summary>
        /// Null when signed out or when the query threw; PeopleNearMeCount comes from a separate
        /// query.
        /// </summary>
        public PeerNearMeCollection PeopleNearMe {
            get;
            set;
        }
        #endregion Properties, public


    }
}
