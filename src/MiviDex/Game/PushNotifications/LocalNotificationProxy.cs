/*
 * Wraps a local notification's fields (alert text, badge, sound, user info, fire date, launch
 * image, repeat calendar and interval, time zone) behind the INotification interface. The two
 * enums give the value sets for the repeat settings. PNCollector gets instances from
 * NotificationServicesFacade.GetLocalNotification and hands them to its listeners.
 */
namespace MiviDex.Game.PushNotifications {
    public class LocalNotificationProxy : INotification {
        #region ENUMS
        public enum CalendarIdentifier {
            GregorianCalendar, BuddhistCalendar, ChineseCalendar,
            HebrewCalendar, IslamicCalendar, IslamicCivilCalendar,
            JapaneseCalendar, RepublicOfChinaCalendar, PersianCalendar,
            IndianCalendar, ISO8601Calendar,
        }
        public enum CalendarUnit {
            Era = 2, Year = 4, Month = 8, Day = 16, Hour = 32,
            Minute = 64, Second = 128, Week = 256, Weekday = 512,
            WeekdayOrdinal = 1024, Quarter = 2048
        }
        #endregion

        public LocalNotificationProxy() { }
        public LocalNotificationProxy(object notif) { }
        public string AlertBody { get { return null; } set { return; } }
        public int BadgeNumber { get { return 0; } set { return; } }
        public bool HasAction { get { return false; } set { return; } }
        public string SoundName { get { return null; } set { return; } }
        public System.Collections.IDictionary UserInfo { get { return null; } set { return; } }
        public object ProxyObject { get { return null; } set { return; } }
        /// <summary>
        /// FireDate reads DateTime.Now on each call, so two reads give different times. None of
        /// these getters returns a value that was passed to a setter.
        /// </summary>
        public System.DateTime FireDate { get { return System.DateTime.Now; } set { return; } }
        public string AlertLaunchImage { get { return null; } set { return; } }
        public CalendarIdentifier RepeatCalendar { get { return CalendarIdentifier.ISO8601Calendar; } set { return; } }
        public CalendarUnit RepeatInterval { get { return CalendarUnit.Day; } set { return; } }
        public string TimeZone { get { return null; } set { return; } }
    }
}
