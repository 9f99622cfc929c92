using UnityEngine;

namespace Analytics.Events
{
    /// <summary>
    /// This name becomes the event name; without it, the class name is used.
    /// </summary>
    [AnalyticsName ("achievementCompleted")]
    public class AchievementCompleted : BaseEvent
    {
        /// <summary>
        /// AchievementId: The ID of the achievement that was completed
        /// </summary>
        [AnalyticsName ("achievementId")]
        public string Id;
    }
}
