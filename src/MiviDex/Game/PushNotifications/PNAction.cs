namespace MiviDex.Game.PushNotifications {
    /// <summary>
    /// The push server's request actions (the same names as PNServer's kAction constants).
    /// </summary>
    public static class PNAction {
        public const string SubscribeToEvent = "SubscribeToEvent";
        public const string UpdateSubscription = "UpdateSubscription";
        public const string ResetBadges = "ResetBadges";
    }
}
