namespace Helpshift {
    /// <summary>
    /// All three callbacks must be implemented, even if empty. The unread count arrives only on
    /// change, so keep the last value received.
    /// </summary>
    public interface IHelpshiftCampaignsDelegate
    {
        /// <summary>
        /// This method is called when session begins
        /// </summary>
        void sessionBegan();

        /// <summary>
        /// This method is called when session ends
        /// </summary>
        void sessionEnded();

        /// <summary>
        /// This method gets called when there is an update in the unread messages count.
        /// It gets called only when the unread count changes.
        /// </summary>
        /// <param name="count">The number of unread messages</param>
        void didReceiveUnreadMessagesCount(int count);
    }
}
