namespace Semantics.Net.PeerToPeer.Collaboration.Properties {
    
    // The user settings of Settings.settings, kept between runs in the user's config file.
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase {
        
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));
        
        public static Settings Default {
            get {
                return defaultInstance;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool AutomaticallySharePresenceStatusWithTrustedContacts {
            get {
                return ((bool)(this["AutomaticallySharePresenceStatusWithTrustedContacts"]));
            }
            set {
                this["AutomaticallySharePresenceStatusWithTrustedContacts"] = value;
            }
        }
    }
}
