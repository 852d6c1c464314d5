/*
 * Checks that the trusted-contacts presence choice of PeopleNearMe is written to the user's
 * settings file, so a new instance reads it back after the settings are reloaded from disk.
 */
using System.Configuration;
using NUnit.Framework;
using Semantics.Net.PeerToPeer.Collaboration;

namespace Applications.Sidebar.Tests
{
    public class PeopleNearMeTests
    {
        [Test]
        public void SharingPresenceWithTrustedContactsIsKeptBetweenRuns()
        {
            // A new run reads the user's settings file again.
            ApplicationSettingsBase settings = (ApplicationSettingsBase)typeof(PeopleNearMe).Assembly
                .GetType("Semantics.Net.PeerToPeer.Collaboration.Properties.Settings").GetProperty("Default").GetValue(null);
            PeopleNearMe pnm = new PeopleNearMe();
            pnm.AutomaticallySharePresenceStatusWithTrustedContacts = true;

            // Reload drops the values held in memory, so the true read back by a new instance must
            // come from the saved file.
            settings.Reload();
            Assert.IsTrue(new PeopleNearMe().AutomaticallySharePresenceStatusWithTrustedContacts);

            // Setting false again leaves the user's settings file as later runs expect to find it.
            pnm.AutomaticallySharePresenceStatusWithTrustedContacts = false;
            settings.Reload();
            Assert.IsFalse(pnm.AutomaticallySharePresenceStatusWithTrustedContacts);
        }
    }
}
