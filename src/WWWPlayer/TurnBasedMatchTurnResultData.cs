using System.Collections.Generic;

namespace WWWPlayer
{
    /// <summary>
    /// One player's result on one level of a match.
    /// </summary>
    public class TurnBasedMatchTurnResultData
    {
        public string PlayerId = string.Empty;
        public int LevelNumber;
        public int Strokes;
        public int Points;

        /// <summary>
        /// The scoring actions behind Points; null when none were sent.
        /// </summary>
        public List<TurnBasedMatchScoreInformation> PointActions;
    }
}
