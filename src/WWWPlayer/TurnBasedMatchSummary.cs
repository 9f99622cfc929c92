namespace WWWPlayer
{
    /// <summary>
    /// Where a match stands, written with each turn: its winner and loser once it is complete
    /// ("tied" for both on a tie, empty before), otherwise the level the player to play is at and
    /// that player's score against the other.
    /// </summary>
    public class TurnBasedMatchSummary
    {
        public string WinningPlayerId = string.Empty;
        public string LosingPlayerId = string.Empty;

        /// <summary>
        /// The pending player's golf score minus the other's: below 0 means the pending player
        /// leads.
        /// </summary>
        public int PendingParticipantRelativeScore;

        /// <summary>
        /// The 1-based place in the round of the level the pending player plays next.
        /// </summary>
        public int PendingParticipantLevelOrdinalToPlay;
        public int PendingParticipantNumLevelsInRound;
    }
}
