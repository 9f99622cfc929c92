// Stand-in for the Chartboost SDK (Chartboost, CBLocation, CBImpressionError): no ad is ever ready, so every show request ends in the load-failure event.
using System;

namespace ChartboostSDK
{
    /// <summary>
    /// A named place in the game where an ad may be shown.
    /// </summary>
    public class CBLocation
    {
        private readonly string _name;

        /// <summary>
        /// The default location.
        /// </summary>
        public static readonly CBLocation Default = new CBLocation("Default");

        private CBLocation(string name)
        {
            _name = name;
        }

        /// <summary>
        /// Returns the location with that name.
        /// </summary>
        public static CBLocation locationFromName(string name)
        {
            return new CBLocation(name);
        }

        /// <summary>
        /// The location's name.
        /// </summary>
        public override string ToString()
        {
            return _name;
        }
    }

    /// <summary>
    /// Why an impression could not be loaded.
    /// </summary>
    public enum CBImpressionError
    {
        NoAdFound
    }

    /// <summary>
    /// The ad network: nothing is cached, so a show request fires the matching didFailToLoad event
    /// with NoAdFound and no impression is ever displayed.
    /// </summary>
    public static class Chartboost
    {
        /// <summary>Fired when an interstitial is shown (never here).</summary>
        public static event Action<CBLocation> didDisplayInterstitial;
        /// <summary>Fired when an interstitial is closed (never here).</summary>
        public static event Action<CBLocation> didDismissInterstitial;
        /// <summary>Fired when an interstitial could not be loaded.</summary>
        public static event Action<CBLocation, CBImpressionError> didFailToLoadInterstitial;
        /// <summary>Fired when the More Apps page is shown (never here).</summary>
        public static event Action<CBLocation> didDisplayMoreApps;
        /// <summary>Fired when the More Apps page is closed (never here).</summary>
        public static event Action<CBLocation> didDismissMoreApps;
        /// <summary>Fired when the More Apps page could not be loaded.</summary>
        public static event Action<CBLocation, CBImpressionError> didFailToLoadMoreApps;
        /// <summary>Fired when a rewarded video is shown (never here).</summary>
        public static event Action<CBLocation> didDisplayRewardedVideo;
        /// <summary>Fired when a rewarded video is closed (never here).</summary>
        public static event Action<CBLocation> didDismissRewardedVideo;
        /// <summary>Fired when a rewarded video could not be loaded.</summary>
        public static event Action<CBLocation, CBImpressionError> didFailToLoadRewardedVideo;

        /// <summary>
        /// Whether an ad is on screen: never.
        /// </summary>
        public static bool isImpressionVisible()
        {
            return false;
        }

        /// <summary>
        /// Asks for an interstitial; none is available.
        /// </summary>
        public static void showInterstitial(CBLocation location)
        {
            if (didFailToLoadInterstitial != null)
            {
                didFailToLoadInterstitial(location, CBImpressionError.NoAdFound);
            }
        }

        /// <summary>
        /// Asks for the More Apps page; none is available.
        /// </summary>
        public static void showMoreApps(CBLocation location)
        {
            if (didFailToLoadMoreApps != null)
            {
                didFailToLoadMoreApps(location, CBImpressionError.NoAdFound);
            }
        }

        /// <summary>
        /// Asks for a rewarded video; none is available.
        /// </summary>
        public static void showRewardedVideo(CBLocation location)
        {
            if (didFailToLoadRewardedVideo != null)
            {
                didFailToLoadRewardedVideo(location, CBImpressionError.NoAdFound);
            }
        }
    }
}
