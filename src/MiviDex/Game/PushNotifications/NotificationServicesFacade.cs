using System.Collections.Generic;

namespace MiviDex.Game.PushNotifications {
    /// <summary>
    /// The device's notification services as the game sees them: received remote and local
    /// notifications, the push registration and the app badge. This build has no push service, so
    /// a registration ends with a registration error; the device token is Google Cloud Messaging's
    /// registration id, if any.
    /// </summary>
    public static class NotificationServicesFacade {
        #region ENUMS
        [System.Flags]
        public enum RemoteNotificationType {
            None = 0,
            Badge = 1,
            Sound = 2,
            Alert = 4
        }
        #endregion

        #region MEMBERS
        private const string kNoPushService = "No push notification service on this device.";

        private static List<RemoteNotificationProxy> _remoteNotifications = new List<RemoteNotificationProxy>();
        private static List<LocalNotificationProxy> _localNotifications = new List<LocalNotificationProxy>();
        private static List<LocalNotificationProxy> _androidLocalNotifications = new List<LocalNotificationProxy>();
        private static string _registrationError;
        private static int _badgeNumber;
        #endregion

        #region PROPERTIES
        /// <summary>The local notifications scheduled on Android.</summary>
        public static List<LocalNotificationProxy> AndroidLocalNotifications {
            get { return _androidLocalNotifications; }
        }

        /// <summary>The remote notifications received and not cleared.</summary>
        public static int RemoteNotificationCount {
            get { return _remoteNotifications.Count; }
        }

        /// <summary>The local notifications received and not cleared.</summary>
        public static int LocalNotificationCount {
            get { return _localNotifications.Count; }
        }

        /// <summary>The error of the last push registration, or null.</summary>
        public static string RegistrationError {
            get { return _registrationError; }
        }

        /// <summary>The push device token: the Google Cloud Messaging registration id as UTF-16 bytes (PNServer reads them back as Unicode), or null while the device is not registered.</summary>
        public static byte[] DeviceToken {
            get {
                string registrationId = SA_Singleton<GoogleCloudMessageService>.instance.registrationId;
                return string.IsNullOrEmpty(registrationId) ? null : System.Text.Encoding.Unicode.GetBytes(registrationId);
            }
        }
        #endregion

        #region METHODS
        /// <summary>Registers for push notifications of the given types.</summary>
        public static void RegisterForNotifications(RemoteNotificationType types) {
            _registrationError = kNoPushService;
        }

        /// <summary>True once the player accepted push notifications: never without a push service.</summary>
        public static bool HasAcceptedRemoteNotifications() {
            return DeviceToken != null;
        }

        public static RemoteNotificationProxy GetRemoteNotification(int index) {
            return _remoteNotifications[index];
        }

        public static LocalNotificationProxy GetLocalNotification(int index) {
            return _localNotifications[index];
        }

        public static void ClearRemoteNotifications() {
            _remoteNotifications.Clear();
        }

        public static void ClearLocalNotifications() {
            _localNotifications.Clear();
        }

        /// <summary>Cancels the scheduled local notifications.</summary>
        public static void CancelAllLocalNotifications() {
            _androidLocalNotifications.Clear();
        }

        /// <summary>Sets the number on the app's badge.</summary>
        public static void SetNotificationBadgeNumber(int value) {
            _badgeNumber = value;
        }
        #endregion
    }
}
