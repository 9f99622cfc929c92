/*
 * Pulls pending local and remote notifications from NotificationServicesFacade, clears them at the
 * platform, and hands each one to subscribers. Each notification gets its own event, and one batch
 * event follows. Check drives a pass: it collects and dispatches locals first, then remotes, and
 * fires OnNotificationsCollected once if either side reported anything. Remote notifications whose
 * user info marks them as pass-over are dropped before they are queued. The two queues are filled
 * and drained inside a single collect call, so they are empty between passes.
 */
namespace MiviDex.Game.PushNotifications {
    public class PNCollector {
        public delegate void OnRemoteNotificationRecievedHandler(PNCollector sender, RemoteNotificationProxy notification);

        public delegate void OnLocalNotificationReceivedHandler(PNCollector sender, LocalNotificationProxy notification);

        public delegate void OnNotificationsCollectedEventHandler();

        private const string kClientActionKey = "__client_action";
        private const string kClientActionPassOver = "pass_over";
        private System.Collections.Generic.Queue<RemoteNotificationProxy> _remoteNotifications = new System.Collections.Generic.Queue<RemoteNotificationProxy>();
        private System.Collections.Generic.Queue<LocalNotificationProxy> _localNotifications = new System.Collections.Generic.Queue<LocalNotificationProxy>();

        public event OnRemoteNotificationRecievedHandler OnRemoteNotificationRecieved;
        public event OnLocalNotificationReceivedHandler OnLocalNotificationReceived;
        public event OnNotificationsCollectedEventHandler OnNotificationsCollected;

        /// <summary>
        /// Returns true when the facade reported at least one notification of either kind, even if
        /// every remote one was filtered out. Example: two remote pass-over notifications and no
        /// locals raise no per-notification event, but OnNotificationsCollected still fires and the
        /// result is true. PNService.Update uses a true result to reset the server-side badge.
        /// </summary>
        public bool Check() {
            bool localFetched = CollectLocalNotifications();
            bool remoteFetched = CollectRemoteNotifications();
            bool isAnyFetched = localFetched || remoteFetched;
            if (isAnyFetched) {
                NotifyOnNotificationsCollected();
            }
            return isAnyFetched;
        }

        private void NotifyOnNotificationsCollected() {
            if (this.OnNotificationsCollected != null) {
                this.OnNotificationsCollected();
            }
        }

        /// <summary>
        /// The count is read once and indexed from 0 to count-1. The platform list is cleared
        /// before the queue is dispatched, so the notifications are already removed at the platform
        /// when any handler runs.
        /// </summary>
        private bool CollectRemoteNotifications() {
            int count = NotificationServicesFacade.RemoteNotificationCount;
            if (count > 0) {
                for (int i = 0; i < count; i++) {
                    RemoteNotificationProxy proxy = NotificationServicesFacade.GetRemoteNotification(i);
                    // Only non-ignored proxies are queued, but the method still returns true
                    // whenever count was above zero.
                    if (ShouldIgnore(proxy) == false) {
                        this._remoteNotifications.Enqueue(proxy);
                    }
                }
                ClearRemoteNotifications();
                DequeueRemoteNotifications();
                return true;
            }
            return false;
        }

        private bool CollectLocalNotifications() {
            int count = NotificationServicesFacade.LocalNotificationCount;
            if (count > 0) {
                for (int i = 0; i < count; i++) {
                    LocalNotificationProxy proxy = NotificationServicesFacade.GetLocalNotification(i);
                    // Local notifications are queued without the pass-over check that remote ones
                    // get.
                    this._localNotifications.Enqueue(proxy);
                }
                ClearLocalNotifications();
                DequeueLocalNotifications();
                return true;
            }
            return false;
        }

        /// <summary>
        /// Sets the device badge to 0 through the facade. This badge is separate from the
        /// server-side value that PNServer.SetBadgeCount sends.
        /// </summary>
        public void ResetBadges() {
            SetBadges(0);
        }

        public void SetBadges(int value) {
            NotificationServicesFacade.SetNotificationBadgeNumber(value);
        }

        private bool ShouldIgnore(LocalNotificationProxy notification) {
            if (notification.UserInfo.Contains(kClientActionKey) && notification.UserInfo[kClientActionKey] != null && notification.UserInfo[kClientActionKey].Equals(kClientActionPassOver)) {
                return true;
            }
            else {
                return false;
            }
        }

        /// <summary>
        /// Ignores a notification only when its user info holds the "__client_action" key with a
        /// non-null value equal to "pass_over". A missing key or any other value lets it through.
        /// </summary>
        private bool ShouldIgnore(RemoteNotificationProxy notification) {
            if (notification.UserInfo.Contains(kClientActionKey) && notification.UserInfo[kClientActionKey] != null && notification.UserInfo[kClientActionKey].Equals(kClientActionPassOver)) {
                return true;
            }
            else {
                return false;
            }
        }

        /// <summary>
        /// Drains the queue in arrival order and raises one OnRemoteNotificationRecieved per item.
        /// With no subscriber the items are still dequeued and dropped.
        /// </summary>
        private void DequeueRemoteNotifications() {
            if (this._remoteNotifications.Count > 0) {
                while (this._remoteNotifications.Count > 0) {
                    NotifyRemoteNotification(this._remoteNotifications.Dequeue());
                }
            }
        }

        /// <summary>
        /// Same draining as the remote queue: FIFO order, one OnLocalNotificationReceived per item,
        /// and items are discarded when nobody listens.
        /// </summary>
        private void DequeueLocalNotifications() {
            if (this._localNotifications.Count > 0) {
                while (this._localNotifications.Count > 0) {
                    NotifyLocalNotification(this._localNotifications.Dequeue());
                }
            }
        }

        private void NotifyRemoteNotification(RemoteNotificationProxy notification) {
            if (this.OnRemoteNotificationRecieved != null) {
                OnRemoteNotificationRecieved(this, notification);
            }
        }

        private void NotifyLocalNotification(LocalNotificationProxy notification) {
            if (this.OnLocalNotificationReceived != null) {
                OnLocalNotificationReceived(this, notification);
            }
        }

        /// <summary>
        /// Calls both the facade's cancel-all and its clear method for local notifications.
        /// PNService.Start reaches this through ClearAllNotifications even when Check found
        /// nothing.
        /// </summary>
        public void ClearLocalNotifications() {
            NotificationServicesFacade.CancelAllLocalNotifications();
            NotificationServicesFacade.ClearLocalNotifications();
        }

        public void ClearRemoteNotifications() {
            NotificationServicesFacade.ClearRemoteNotifications();
        }

        public void ClearAllNotifications() {
            ClearLocalNotifications();
            ClearRemoteNotifications();
        }

        public void LogNotification(LocalNotificationProxy notification) {
            if (notification.AlertBody != null) {
            }
            if (notification.UserInfo != null) {
                foreach (System.Collections.DictionaryEntry item in notification.UserInfo) {
                }
            }
        }

        public void LogNotification(RemoteNotificationProxy notification) {
            if (notification.AlertBody != null) {
            }
            if (notification.UserInfo != null) {
                foreach (System.Collections.DictionaryEntry item in notification.UserInfo) {
                }
            }
        }
    }
}
