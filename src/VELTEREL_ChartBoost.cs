/*
 * Wraps the Chartboost SDK for the game: Init applies the age-gate and auto-cache settings, then
 * reports back through the callback. OnLevelWasLoaded pre-caches ads based on the scene that just
 * loaded. OnEnable and OnDisable attach and detach private handlers on Chartboost's static
 * callbacks. The rewarded-video callbacks are forwarded to this class's static events, so game
 * code can react without touching the SDK. The public API hides the ad locations: interstitials
 * try LevelComplete first and fall back to GameOver, and rewarded video always uses Default.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using ChartboostSDK;

public class VELTEREL_ChartBoost : Singleton<VELTEREL_ChartBoost>, IInitCallBack {
    /// <summary>
    /// Passed to Chartboost in Init as the pause-click-for-confirmation setting, so with its
    /// default of false no confirmation pause is requested.
    /// </summary>
    bool ageGate;
	/// <summary>
	/// Set to true when Chartboost reports it paused a click for confirmation; nothing in this
	/// class resets it.
	/// </summary>
	bool activeAgeGate;
	/// <summary>
	/// Handed to Chartboost.setAutoCacheAds in Init; the explicit Cache* calls below still request
	/// ads at specific moments.
	/// </summary>
	bool autocache=true;
    /// <summary>
    /// The three show flags are the answers returned from the matching shouldDisplay callbacks;
    /// this class assigns them only here, so displays are always allowed.
    /// </summary>
    bool showInterstitial = true;
    bool showMoreApps = true;
    bool showRewardedVideo = true;

    /// <summary>
    /// Static events raised from the SDK's rewarded-video callbacks; every raise is null-checked,
    /// so having no subscribers is harmless.
    /// </summary>
    public static event System.Action rewardedVideoCompleted;
    public static event System.Action rewardedVideoDismissed;
    public static event System.Action rewardedVideoDisplayed;
    public static event System.Action rewardedVideoClosed;
    public static event System.Action<string> rewardedVideoFailedLoading;
    public static event System.Action rewardVideoCached;
    #region InitCallBackImplementation
    /// <summary>
    /// Settings go to Chartboost before the splash screen is released and the callback runs, so
    /// anything started by the callback sees the configured SDK.
    /// </summary>
    public void Init(System.Action callBack)
    {
        Chartboost.setShouldPauseClickForConfirmation(ageGate);
        Chartboost.setAutoCacheAds(autocache);
        InitComplete();
        callBack();
    }

    void InitComplete()
    {
        SplashScreen.UnRegisterSingleton(gameObject);
    }
    #endregion

    /// <summary>
    /// Unity message run after a scene loads. A rewarded video is cached on the planetary system
    /// scene, and an interstitial is cached on the main level only when the stored win count is
    /// odd.
    /// </summary>
    void OnLevelWasLoaded()
    {
        if (SceneManager.GetActiveScene().name.Equals(Constants.GameLevels.Scene_Planetary_System.ToString()))
        {
            CacheRewardedVideo();
        }
        if (SceneManager.GetActiveScene().name.Equals(Constants.GameLevels.Scene_Main_Level.ToString()))
        {
            int winCount = Singleton<GameStatistics>.Instance.GetStatValue(Constants.PlayerStats.STAT_WIN_NUMBER.ToString());
            // Example: 3 wins gives 3 % 2 == 1, so ads are cached; 4 wins gives 0, so they are
            // not. A negative value gives -1 in C#, which also skips caching.
            if (winCount % 2 == 1)
            {
                CacheInterstitial();
            }
        }
    }
	
    /// <summary>
    /// The SDK events are static, so each handler added here must be removed in OnDisable.
    /// Otherwise a disabled or destroyed instance would keep receiving callbacks; keep the two
    /// lists in step.
    /// </summary>
    void OnEnable() {
        Chartboost.didFailToLoadInterstitial += didFailToLoadInterstitial;
        Chartboost.didDismissInterstitial += didDismissInterstitial;
        Chartboost.didCloseInterstitial += didCloseInterstitial;
        Chartboost.didClickInterstitial += didClickInterstitial;
        Chartboost.didCacheInterstitial += didCacheInterstitial;
        Chartboost.shouldDisplayInterstitial += shouldDisplayInterstitial;
        Chartboost.didDisplayInterstitial += didDisplayInterstitial;
        Chartboost.didFailToLoadMoreApps += didFailToLoadMoreApps;
        Chartboost.didDismissMoreApps += didDismissMoreApps;
        Chartboost.didCloseMoreApps += didCloseMoreApps;
        Chartboost.didClickMoreApps += didClickMoreApps;
        Chartboost.didCacheMoreApps += didCacheMoreApps;
        Chartboost.shouldDisplayMoreApps += shouldDisplayMoreApps;
        Chartboost.didDisplayMoreApps += didDisplayMoreApps;
        Chartboost.didFailToRecordClick += didFailToRecordClick;
        Chartboost.didFailToLoadRewardedVideo += didFailToLoadRewardedVideo;
        Chartboost.didDismissRewardedVideo += didDismissRewardedVideo;
        Chartboost.didCloseRewardedVideo += didCloseRewardedVideo;
        Chartboost.didClickRewardedVideo += didClickRewardedVideo;
        Chartboost.didCacheRewardedVideo += didCacheRewardedVideo;
        Chartboost.shouldDisplayRewardedVideo += shouldDisplayRewardedVideo;
        Chartboost.didCompleteRewardedVideo += didCompleteRewardedVideo;
        Chartboost.didDisplayRewardedVideo += didDisplayRewardedVideo;
        Chartboost.didCacheInPlay += didCacheInPlay;
        Chartboost.didFailToLoadInPlay += didFailToLoadInPlay;
        Chartboost.didPauseClickForConfirmation += didPauseClickForConfirmation;
        Chartboost.willDisplayVideo += willDisplayVideo;
    }
    void OnDisable() {
        Chartboost.didFailToLoadInterstitial -= didFailToLoadInterstitial;
        Chartboost.didDismissInterstitial -= didDismissInterstitial;
        Chartboost.didCloseInterstitial -= didCloseInterstitial;
        Chartboost.didClickInterstitial -= didClickInterstitial;
        Chartboost.didCacheInterstitial -= didCacheInterstitial;
        Chartboost.shouldDisplayInterstitial -= shouldDisplayInterstitial;
        Chartboost.didDisplayInterstitial -= didDisplayInterstitial;
        Chartboost.didFailToLoadMoreApps -= didFailToLoadMoreApps;
        Chartboost.didDismissMoreApps -= didDismissMoreApps;
        Chartboost.didCloseMoreApps -= didCloseMoreApps;
        Chartboost.didClickMoreApps -= didClickMoreApps;
        Chartboost.didCacheMoreApps -= didCacheMoreApps;
        Chartboost.shouldDisplayMoreApps -= shouldDisplayMoreApps;
        Chartboost.didDisplayMoreApps -= didDisplayMoreApps;
        Chartboost.didFailToRecordClick -= didFailToRecordClick;
        Chartboost.didFailToLoadRewardedVideo -= didFailToLoadRewardedVideo;
        Chartboost.didDismissRewardedVideo -= didDismissRewardedVideo;
        Chartboost.didCloseRewardedVideo -= didCloseRewardedVideo;
        Chartboost.didClickRewardedVideo -= didClickRewardedVideo;
        Chartboost.didCacheRewardedVideo -= didCacheRewardedVideo;
        Chartboost.shouldDisplayRewardedVideo -= shouldDisplayRewardedVideo;
        Chartboost.didCompleteRewardedVideo -= didCompleteRewardedVideo;
        Chartboost.didDisplayRewardedVideo -= didDisplayRewardedVideo;
        Chartboost.didCacheInPlay -= didCacheInPlay;
        Chartboost.didFailToLoadInPlay -= didFailToLoadInPlay;
        Chartboost.didPauseClickForConfirmation -= didPauseClickForConfirmation;
        Chartboost.willDisplayVideo -= willDisplayVideo;
    }

	// Called when an interstitial has failed to come back from the server
    void didFailToLoadInterstitial(CBLocation location, CBImpressionError error) {
        Debug.Log("Failed to load interstitial: " + error.ToString());
    }
	
	// Called when an interstitial has been dismissed.
    void didDismissInterstitial(CBLocation location) {
        Debug.Log("Dismissed interstitial");
    }
	
	// Called when an interstitial has been closed.
    void didCloseInterstitial(CBLocation location) {
        Debug.Log("closed interstitial");
    }
	
	// Called when an interstitial has been clicked.
    void didClickInterstitial(CBLocation location) {
    }

	// Called when an interstitial has been loaded from the Chartboost API servers and
	// cached locally.
    void didCacheInterstitial(CBLocation location) {
        Debug.Log("Cached an interstitial at: " + location.ToString());
    }
	
	// Called when an interstitial should be shown, return YES/true to display
    // the interstitial or NO/false to abort the display of the interstitial.
    bool shouldDisplayInterstitial(CBLocation location) {
        return showInterstitial;
    }
	
	// Called when an interstitial has been displayed
    void didDisplayInterstitial(CBLocation location) {
    }

	// Called when More Apps page has failed to load data from the server
    void didFailToLoadMoreApps(CBLocation location, CBImpressionError error) {
    }
	
	// Called when More Apps page has been dismissed.
    void didDismissMoreApps(CBLocation location) {
    }
	
    // Called when More Apps has gone off screen.
    void didCloseMoreApps(CBLocation location) {
    }
	
    // Called when More Apps page has been clicked.
    void didClickMoreApps(CBLocation location) {
    }
	
	// Called when More Apps page has been loaded from the Chartboost API servers
	// and cached locally.
    void didCacheMoreApps(CBLocation location) {
    }
	
	// Called when More Apps should be shown, return YES/true to display
    // MoreApps or NO/false to abort the display of the MoreApps page.
    bool shouldDisplayMoreApps(CBLocation location) {
        return showMoreApps;
    }
	
	// Called when More Apps has been displayed
    void didDisplayMoreApps(CBLocation location) {
    }
	
    // Called when an impression fails to record a click.
    void didFailToRecordClick(CBLocation location, CBClickError error) {
    }

	// Called when a rewarded video has failed to come back from the server
    void didFailToLoadRewardedVideo(CBLocation location, CBImpressionError error) {
        // Subscribers get the error text before the log line is written.
        if (rewardedVideoFailedLoading != null)
        {
            rewardedVideoFailedLoading(error.ToString());
        }
        Debug.Log("Failed to load rewarded video with code: " + error);
    }
	
	// Called when a video has been dismissed.
    void didDismissRewardedVideo(CBLocation location) {
        if (rewardedVideoDismissed != null) {
            rewardedVideoDismissed();
        }
        Debug.Log("Dismissed a rewarded video");
    }
	
	// Called when a video has been closed.
    void didCloseRewardedVideo(CBLocation location) {
        Debug.Log("Closed a rewaarded video");
        if (rewardedVideoClosed != null) {
            rewardedVideoClosed();
        }
    }
    
	// Called when a video has been clicked.
    void didClickRewardedVideo(CBLocation location) {
        Debug.Log("clicked a rewarded video");
    }

	// Called when a video has been loaded from the Chartboost API server and cached
    void didCacheRewardedVideo(CBLocation location) {
        Debug.Log("Cached a rewarded Video");
        if (rewardVideoCached != null)
        {
            rewardVideoCached();
        }
    }
	
	// Called before a video has been displayed on the screen, return NO/false to
    // prevent the video from displaying.
    bool shouldDisplayRewardedVideo(CBLocation location) {
        return showRewardedVideo;
    }
	
	// Called after a video has been displayed on the screen.
    // reward is the monetary value as configured on the Chartboost Dashboard.
    void didCompleteRewardedVideo(CBLocation location, int reward) {
        if (rewardedVideoCompleted != null) {
            rewardedVideoCompleted();
        }
    }
	
	// Called when a rewarded video has been displayed
    void didDisplayRewardedVideo(CBLocation location) {
        if (rewardedVideoDisplayed != null) {
            rewardedVideoDisplayed();
        }
    }

	// Called when an In Play creative has been cached
    void didCacheInPlay(CBLocation location) {
    }
	
	// Called when an In Play creative has failed to load
    void didFailToLoadInPlay(CBLocation location, CBImpressionError error) {
    }

	// Called before the age gate is dislayed, if enabled.
	void didPauseClickForConfirmation() {
        activeAgeGate = true;
	}

	// Called before any video is displayed (Rewarded or Interstitial), giving an
	// opportunity to pause any effects or sounds.
	void willDisplayVideo(CBLocation location) {
	}

    /// <summary>
    /// The three video-interstitial helpers all use the LevelComplete location, so caching,
    /// checking and showing refer to the same slot.
    /// </summary>
    bool IsVideoInterstitialAvailable()
    {
        return Chartboost.hasInterstitial(CBLocation.LevelComplete);
    }

    void CacheVideoInterstitial()
    {
        Chartboost.cacheInterstitial(CBLocation.LevelComplete);
    }

    void ShowVideoInterstitial()
    {
        Chartboost.showInterstitial(CBLocation.LevelComplete);
    }

    #region Public Api
    /// <summary>
    /// True if either location has a cached interstitial; LevelComplete is checked first, GameOver
    /// second.
    /// </summary>
    public bool IsInterstitialAvailable()
    {
        if (IsVideoInterstitialAvailable())
        {
            return true;
        }
        if (Chartboost.hasInterstitial(CBLocation.GameOver))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Shows LevelComplete when cached, otherwise GameOver. When neither is cached it does nothing
    /// and reports nothing, so callers that need to know should check IsInterstitialAvailable
    /// first.
    /// </summary>
    public void ShowInterstitial()
    {
        if (IsVideoInterstitialAvailable())
        {
            ShowVideoInterstitial();
        }
        else
        if (Chartboost.hasInterstitial(CBLocation.GameOver))
        {
            Chartboost.showInterstitial(CBLocation.GameOver);
        }
    }

    /// <summary>
    /// Requests both locations, so ShowInterstitial has a fallback if one of them fails to load.
    /// </summary>
    public void CacheInterstitial()
    {
        CacheVideoInterstitial();
        Chartboost.cacheInterstitial(CBLocation.GameOver);
    }

    /// <summary>
    /// Rewarded video uses CBLocation.Default for availability, caching and showing; changing one
    /// location without the others would check or show a slot that was never cached.
    /// </summary>
    public bool IsRewardVideoAvailable()
    {
        return Chartboost.hasRewardedVideo(CBLocation.Default);
    }

    public void CacheRewardedVideo()
    {
        Chartboost.cacheRewardedVideo(CBLocation.Default);
    }

    public void ShowRewardedVideo()
    {
        Chartboost.showRewardedVideo(CBLocation.Default);
    }
    #endregion
}
