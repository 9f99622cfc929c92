namespace Helpshift {
    /// <summary>
    /// Only the message identifier is passed, so implementers must keep it to find and show the
    /// message later.
    /// </summary>
    public interface IHelpshiftInboxPushNotificationDelegate
    {
        /// <summary>
        /// This method gets called when the inbox message push is clicked.
        /// This method is called at launch time, so that the client can stash this
        /// value and show these messages to the user later.
        /// </summary>
        /// <param name="messageIdentifier">The identifier of the inbox message</param>
        void OnInboxMessagePushNotificationClicked(string messageIdentifier);
    }
}
