namespace WWWPlayer
{
    /// <summary>
    /// One participant of a match: its participant id, its player, and where it stands
    /// ("Invited", "Joined", "Declined", "Left", "Done").
    /// </summary>
    public class TurnBasedPlayerStatus
    {
        public string Id = string.Empty;
        public string IdPlayer = string.Empty;
        public string MatchingStatus = string.Empty;

        /// <summary>
        /// True for the player who made the match.
        /// </summary>
        public bool IsMatchOwner;
    }
}
