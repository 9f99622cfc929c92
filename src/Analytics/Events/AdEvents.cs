using UnityEngine;

namespace Analytics.Events
{
    /// <summary>
    /// This event has no fields, so its dictionary is empty.
    /// </summary>
    [AnalyticsName ("adAvailable")]
    public class AdAvailable : BaseEvent
    {
    }

    /// <summary>
    /// The status is sent as free text.
    /// </summary>
    [AnalyticsName ("adWatched")]
    public class AdWatched : BaseEvent
    {
        /// <summary>
        /// AdWatchedStatus: The result of the ad (Shown/View, Clicked, Skipped)
        /// </summary>
        [AnalyticsName ("adWatchedStatus")]
        public string AdWatchedStatus;
    }
}
