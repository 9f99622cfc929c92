// Stand-in for Unity Ads (UnityEngine.Monetization): no ad is ever ready, and showing one ends as Failed.
using System;

namespace UnityEngine.Monetization
{
    /// <summary>
    /// How an ad ended.
    /// </summary>
    public enum ShowResult
    {
        Failed,
        Skipped,
        Finished
    }

    /// <summary>
    /// What to call when a shown ad ends.
    /// </summary>
    public class ShowAdCallbacks
    {
        /// <summary>Called with how the ad ended.</summary>
        public Action<ShowResult> finishCallback;
    }

    /// <summary>
    /// An ad of a placement that can be shown.
    /// </summary>
    public class ShowAdPlacementContent
    {
        /// <summary>
        /// Shows the ad; none is loaded, so it ends at once as Failed.
        /// </summary>
        public void Show(ShowAdCallbacks callbacks)
        {
            if (callbacks != null && callbacks.finishCallback != null)
            {
                callbacks.finishCallback(ShowResult.Failed);
            }
        }
    }

    /// <summary>
    /// The ad service: nothing is ever loaded.
    /// </summary>
    public static class Monetization
    {
        /// <summary>
        /// Whether the placement has an ad ready: never.
        /// </summary>
        public static bool IsReady(string placementId)
        {
            return false;
        }

        /// <summary>
        /// The placement's content, which has no ad loaded.
        /// </summary>
        public static ShowAdPlacementContent GetPlacementContent(string placementId)
        {
            return new ShowAdPlacementContent();
        }
    }
}
