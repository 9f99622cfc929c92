using System;

namespace WWWPlayer
{
    /// <summary>
    /// A match's game data as the server stores it: the turns so far, and when they were last
    /// written.
    /// </summary>
    public class TurnBasedMatchGameDataContainer
    {
        public string IdMatch = string.Empty;

        /// <summary>
        /// When the data was last written; default(DateTime) before any turn.
        /// </summary>
        public DateTime Timestamp;
        public TurnBasedMatchFullGameData Data = new TurnBasedMatchFullGameData();
    }
}
