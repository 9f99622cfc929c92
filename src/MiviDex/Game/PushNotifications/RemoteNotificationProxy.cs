namespace MiviDex.Game.PushNotifications {
    /// <summary>
    /// A remote (push) notification as received: its alert text and its payload.
    /// </summary>
    public class RemoteNotificationProxy {
        /// <summary>The alert text shown to the player.</summary>
        public string AlertBody { get; set; }

        /// <summary>The notification's payload.</summary>
        public System.Collections.IDictionary UserInfo { get; set; }

        public RemoteNotificationProxy() {
            UserInfo = new System.Collections.Hashtable();
        }
    }
}
