namespace MiviDex.Game.PushNotifications {
    /// <summary>
    /// The push server's request actions (the same names as PNServer's kAction constants).
    /// </summary>
    public static class PNAction {
        public const string SubscribeToEvent = PNServer.kActionSubscribeToEvent;
        public const string UpdateSubscription = PNServer.kActionUpdateSubscription;
        public const string ResetBadges = PNServer.kActionResetBadges;
    }
}
