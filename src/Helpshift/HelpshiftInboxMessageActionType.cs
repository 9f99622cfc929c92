namespace Helpshift {
    /// <summary>
    /// This enum describes the types of actions that can be triggered after a push notification clicked.
    /// </summary>
    public enum HelpshiftInboxMessageActionType {
        /// <summary>
        /// UNKNOWN is zero, so it is the default for an uninitialised field of this type.
        /// </summary>
        UNKNOWN,

        OPEN_DEEP_LINK,

        SHOW_FAQS,

        SHOW_FAQ_SECTION,

        SHOW_CONVERSATION,

        SHOW_SINGLE_FAQ,

        SHOW_ALERT_TO_RATE_APP
    }
}
