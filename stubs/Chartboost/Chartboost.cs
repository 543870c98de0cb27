// Stand-in for the Chartboost ads SDK (not the real library): no ad inventory. Nothing is ever cached,
// has* answers false, and every cache or show request reports a failed load through the callbacks.
using System;

namespace ChartboostSDK
{
    public static class Chartboost
    {
        public static event Action<CBLocation, CBImpressionError> didFailToLoadInterstitial;
        public static event Action<CBLocation> didDismissInterstitial;
        public static event Action<CBLocation> didCloseInterstitial;
        public static event Action<CBLocation> didClickInterstitial;
        public static event Action<CBLocation> didCacheInterstitial;
        /// <summary>
        /// Never invoked here, unlike the Chartboost SDK, which asks these handlers before it
        /// displays an ad.
        /// </summary>
        public static event Func<CBLocation, bool> shouldDisplayInterstitial;
        public static event Action<CBLocation> didDisplayInterstitial;
        public static event Action<CBLocation, CBImpressionError> didFailToLoadMoreApps;
        public static event Action<CBLocation> didDismissMoreApps;
        public static event Action<CBLocation> didCloseMoreApps;
        public static event Action<CBLocation> didClickMoreApps;
        public static event Action<CBLocation> didCacheMoreApps;
        public static event Func<CBLocation, bool> shouldDisplayMoreApps;
        public static event Action<CBLocation> didDisplayMoreApps;
        public static event Action<CBLocation, CBClickError> didFailToRecordClick;
        public static event Action<CBLocation, CBImpressionError> didFailToLoadRewardedVideo;
        public static event Action<CBLocation> didDismissRewardedVideo;
        public static event Action<CBLocation> didCloseRewardedVideo;
        public static event Action<CBLocation> didClickRewardedVideo;
        public static event Action<CBLocation> didCacheRewardedVideo;
        public static event Func<CBLocation, bool> shouldDisplayRewardedVideo;
        public static event Action<CBLocation, int> didCompleteRewardedVideo;
        public static event Action<CBLocation> didDisplayRewardedVideo;
        public static event Action<CBLocation> didCacheInPlay;
        public static event Action<CBLocation, CBImpressionError> didFailToLoadInPlay;
        public static event Action didPauseClickForConfirmation;
        public static event Action<CBLocation> willDisplayVideo;

        // No ad is ever shown, so there is no click to pause.
        public static void setShouldPauseClickForConfirmation(bool shouldPause)
        {
        }

        // With no inventory there is nothing to cache automatically.
        public static void setAutoCacheAds(bool autoCacheAds)
        {
        }

        public static bool hasInterstitial(CBLocation location)
        {
            return false;
        }

        /// <summary>
        /// The failure handler runs inside this call, before it returns, unlike the SDK, which
        /// fetches the ad and reports success or failure later.
        /// </summary>
        public static void cacheInterstitial(CBLocation location)
        {
            if (didFailToLoadInterstitial != null)
            {
                didFailToLoadInterstitial(location, CBImpressionError.NO_AD_FOUND);
            }
        }

        // Nothing is cached, so showing first tries to load and fails.
        public static void showInterstitial(CBLocation location)
        {
            cacheInterstitial(location);
        }

        public static bool hasRewardedVideo(CBLocation location)
        {
            return false;
        }

        public static void cacheRewardedVideo(CBLocation location)
        {
            if (didFailToLoadRewardedVideo != null)
            {
                didFailToLoadRewardedVideo(location, CBImpressionError.NO_AD_FOUND);
            }
        }

        public static void showRewardedVideo(CBLocation location)
        {
            cacheRewardedVideo(location);
        }
    }

    public class CBLocation
    {
        public static readonly CBLocation Default = new CBLocation("Default");
        public static readonly CBLocation LevelComplete = new CBLocation("LevelComplete");
        public static readonly CBLocation GameOver = new CBLocation("GameOver");

        private readonly string name;

        private CBLocation(string name)
        {
            this.name = name;
        }

        public override string ToString()
        {
            return name;
        }
    }

    public enum CBImpressionError
    {
        INTERNAL,
        NO_AD_FOUND
    }

    public enum CBClickError
    {
        INTERNAL,
        URI_INVALID
    }
}
