namespace WWWPlayer
{
    /// <summary>
    /// One player's line of a leaderboard: the value (higher is better) and its rank from 1.
    /// </summary>
    public class LeaderboardEntry
    {
        public Player Player;
        public int Value;

        /// <summary>
        /// 0 means no rank.
        /// </summary>
        public int Rank;

        /// <summary>
        /// True for an entry merged in from another leaderboard.
        /// </summary>
        public bool Appended;

        /// <summary>
        /// An entry is usable when it names its player.
        /// </summary>
        public bool IsValid()
        {
            return Player != null && !string.IsNullOrEmpty(Player.Id);
        }

        public void ResetRank()
        {
            Rank = 0;
        }
    }
}
