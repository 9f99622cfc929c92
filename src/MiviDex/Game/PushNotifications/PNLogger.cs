/*
 * Gives push-notification code one shared logger through Out, created once with the
 * "PUSH_NOTIFICATIONS" tag and a "PushNotifications > " prefix.
 */
namespace MiviDex.Game.PushNotifications {
    public class PNLogger : BaseLogger {
        /// <summary>
        /// The constructor is private, so _out is the only instance.
        /// </summary>
        private PNLogger() : base(TAG) {
            this.Prefix = "PushNotifications > ";
        }
        private const string TAG = "PUSH_NOTIFICATIONS";
        private static PNLogger _out = new PNLogger();

        public static PNLogger Out {
            get {
                return _out;
            }
        }
    }
}
