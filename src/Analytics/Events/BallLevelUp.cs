using UnityEngine;

namespace Analytics.Events
{
    /// <summary>
    /// The level is sent as a string.
    /// </summary>
    [AnalyticsName ("ballLevelUp")]
    public class BallLevelUp : BaseEvent
    {
        /// <summary>
        /// Id of the ball that the player just leveled up
        /// </summary> 
        [AnalyticsName ("ballId")]
        public string BallId;
        
        /// <summary>
        /// The level the ball is qt after the levelup
        /// </summary>
        [AnalyticsName ("ballLevel")]
        public string BallLevel;
    }
}
