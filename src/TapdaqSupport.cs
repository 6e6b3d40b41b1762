/*
 * Wraps the Tapdaq ad SDK behind the AdSupport interface and serves interstitials and rewarded
 * videos under tags picked once in the constructor. Unless the game is owned, the constructor
 * attaches Tapdaq's callbacks and starts AdManager. The config-loaded callback then requests the
 * first ads, and the close and error callbacks request the next ones. Each show call stores the
 * caller's action in m_onCompleteAction, and the callbacks later invoke it with Completed or
 * Skipped from validation, or with Close or Failed. Close and error also clear the action.
 * Rewarded videos pause music, and the close and error callbacks resume it through m_musicPaused.
 */
using UnityEngine;
using System;
using Tapdaq;

/// <summary>
/// A purchase only stops interstitials from being preloaded; rewarded videos are loaded whatever
/// the purchase state.
/// </summary>
public class TapdaqSupport : AdSupport
{
    // Constants.
    static string s_interstitial_test    = "test-interstitial";
    static string s_interstitial_live    = "interstitial";

    static string s_rewardedvideo_test   = "test-hint-rewarded-video";
    static string s_rewardedvideo_live   = "hint-rewarded-video";

    // Attributes.
    bool            m_isTesting;
    /// <summary>
    /// Set when a rewarded video pauses music; the close and error handlers check it to decide
    /// whether to resume music.
    /// </summary>
    bool            m_musicPaused           = false;

    /// <summary>
    /// When true, the config-loaded handler and EnsureAdsAreLoaded skip interstitials, though
    /// ShowStaticInterstitial still checks for one and requests one.
    /// </summary>
    bool            m_purchaseMade          = false;
    bool            m_gameOwned             = false;

    /// <summary>
    /// These defaults are overwritten in the constructor, so every ad call uses the test or live
    /// tag chosen there.
    /// </summary>
    string          m_interstitialTag       = "interstitial";
    string          m_rewardedvideoTag      = "hint-rewarded-video";

    /// <summary>
    /// Holds the callback of the most recent show call. Each show replaces it, and it is cleared
    /// once Close or Failed is sent, but it stays set after a reward validation.
    /// </summary>
    Action<AdResult>    m_onCompleteAction;
    float               m_rewardAmount      = 0f;

    // Public methods.

    /** Constructor. */
    public TapdaqSupport(bool purchaseMade, bool gameOwned, bool isTesting)
    {
        Debug.Log("TapdaqSupport()");
        m_purchaseMade  = purchaseMade;
        m_gameOwned     = gameOwned;
        m_isTesting     = isTesting;

        // Example: isTesting true gives test-interstitial and test-hint-rewarded-video; false
        // gives interstitial and hint-rewarded-video.
        m_interstitialTag   = (m_isTesting) ? s_interstitial_test  : s_interstitial_live;
        m_rewardedvideoTag  = (m_isTesting) ? s_rewardedvideo_test : s_rewardedvideo_live;

        // An owned game attaches no handlers and never calls AdManager.Init here, so none of the
        // callbacks below run for it.
        if (m_gameOwned) return;

        TDCallbacks.TapdaqConfigLoaded          +=  TDCallbacks_TapdaqConfigLoaded;
        TDCallbacks.AdAvailable                 +=  TDCallbacks_AdAvailable;
        TDCallbacks.AdClicked                   +=  TDCallbacks_AdClicked;
        TDCallbacks.AdClosed                    +=  TDCallbacks_AdClosed;
        TDCallbacks.AdDidDisplay                +=  TDCallbacks_AdDidDisplay;
        TDCallbacks.AdError                     +=  TDCallbacks_AdError;
        TDCallbacks.AdNotAvailable              +=  TDCallbacks_AdNotAvailable;
        TDCallbacks.AdWillDisplay               +=  TDCallbacks_AdWillDisplay;
        TDCallbacks.RewardVideoValidated        +=  TDCallbacks_RewardVideoValidated;
        // The handlers are attached before Init, so any event raised once Init runs reaches them.
        AdManager.Init();
    }   // TapdaqSupport()

    void TDCallbacks_RewardVideoValidated(TDVideoReward obj)
    {
        Debug.Log("TapdaqSupport.TDCallbacks_RewardVideoValidated()");
        // Example: a reward amount of 5 yields Completed, while 0 or any negative amount yields
        // Skipped.
        m_rewardAmount = obj.RewardAmount;
        AdResult result = AdResult.Skipped;

        // Success.
        if (m_rewardAmount > 0f)
        {
            AnalyticsManager.LogEvent("Advertising", "RewardedVideo",  "AdCompleted"  , 1);
            result = AdResult.Completed;
        }

        // Skipped.
        else
        {
            AnalyticsManager.LogEvent("Advertising", "RewardedVideo",  "AdSkipped" , 1);
        }

        // Dispatch ad result.
        if (m_onCompleteAction != null)
        {
            // The action is not cleared here, so the same action also receives Close when the
            // video's close event arrives afterwards.
            m_onCompleteAction(result);
        }
    }   // TDCallbacks_RewardVideoValidated()

    void TDCallbacks_AdWillDisplay(TDAdEvent obj)
    {
        Debug.Log("TapdaqSupport.TDCallbacks_AdWillDisplay()");
    }   // TDCallbacks_AdWillDisplay()

    void TDCallbacks_AdStarted(TDAdEvent obj)
    {
        Debug.Log("TapdaqSupport.TDCallbacks_AdStarted()");
    }   // TDCallbacks_AdStarted()

    void TDCallbacks_AdNotAvailable(TDAdEvent obj)
    {
        Debug.Log("TapdaqSupport.TDCallbacks_AdNotAvailable()");
    }   // TDCallbacks_AdNotAvailable()

    /// <summary>
    /// Requests a fresh ad of the finished type, matching the same adType strings as the close and
    /// error handlers.
    /// </summary>
    void TDCallbacks_AdFinished(TDAdEvent obj)
    {
        Debug.Log("TapdaqSupport.TDCallbacks_AdFinished()");


        // Only the INTERSTITIAL and REWARD_AD types trigger a reload; any other type is only
        // logged.
        if (obj.adType == "INTERSTITIAL")
        {
            AdManager.LoadInterstitialWithTag(m_interstitialTag);
        }

        else if (obj.adType == "REWARD_AD")
        {
            Debug.Log("LoadRewardedVideoWithTag(): Ad finished");
            AdManager.LoadRewardedVideoWithTag(m_rewardedvideoTag);
        }
    }   // TDCallbacks_AdFinished()

    void TDCallbacks_AdError(TDAdEvent obj)
    {
        Debug.Log("TapdaqSupport.TDCallbacks_AdError()");

        // Interstitial.
        if (obj.adType == "INTERSTITIAL")
        {
            // Each failure is logged and a replacement ad of the same type is requested at once.
            AnalyticsManager.LogEvent("Advertising", "Interstitial",  "AdFailed" , 1);
            AdManager.LoadInterstitialWithTag(m_interstitialTag);
        }

        // Rewarded video.
        else if (obj.adType == "REWARD_AD")
        {
            AnalyticsManager.LogEvent("Advertising", "RewardedVideo",  "AdFailed" , 1);
            AdManager.LoadRewardedVideoWithTag(m_rewardedvideoTag);
        }

        // Dispatch ad result.
        if (m_onCompleteAction != null)
        {
            // Failed goes to the action stored by the last show call, even if the error belongs to a
            // different ad type or to a load; the action is dropped once its ad has ended.
            Action<AdResult> action = m_onCompleteAction;
            m_onCompleteAction  = null;
            action(AdResult.Failed);
        }

        // Resume music.
        if (m_musicPaused == true)
        {
            // The flag is cleared before the resume is queued, so a later close event does not
            // queue a second resume.
            m_musicPaused   = false;
            UIManager.Instance.PerformAction(() => { AudioManager.Instance.ResumeMusic(); } );
        }
    }   // TDCallbacks_AdError()

    void TDCallbacks_AdDidDisplay(TDAdEvent obj)
    {
        Debug.Log("TapdaqSupport.TDCallbacks_AdDidDisplay()");
    }   // TDCallbacks_AdDidDisplay()

    void TDCallbacks_AdClosed(TDAdEvent obj)
    {
        Debug.Log("TapdaqSupport.TDCallbacks_AdClosed()");

        // Dispatch ad result.
        if (m_onCompleteAction != null)
        {
            // Close is sent before the reload is started, for both ad types, and ends the ad.
            Action<AdResult> action = m_onCompleteAction;
            m_onCompleteAction  = null;
            action(AdResult.Close);
        }

        // Interstitial.
        if (obj.adType == "INTERSTITIAL")
        {
            // Each close requests the next ad of the same type, so one is usually ready by the
            // next show.
            AnalyticsManager.LogEvent("Advertising", "Interstitial",   "AdClosed" , 1);
            AdManager.LoadInterstitialWithTag(m_interstitialTag);
        }

        // Rewarded video.
        else if (obj.adType == "REWARD_AD")
        {
            AnalyticsManager.LogEvent("Advertising", "RewardedVideo",  "AdClosed"  , 1);
            AdManager.LoadRewardedVideoWithTag(m_rewardedvideoTag);
        }

        // Resume music.
        if (m_musicPaused == true)
        {
            // The flag is left set here, so a later close or error also queues a resume.
            UIManager.Instance.PerformAction(() => { AudioManager.Instance.ResumeMusic(); } );
        }
    }   // TDCallbacks_AdClosed()

    void TDCallbacks_AdClicked(TDAdEvent obj)
    {
        Debug.Log("TapdaqSupport.TDCallbacks_AdClicked()");
    }   // TDCallbacks_AdClicked()

    void TDCallbacks_AdAvailable(TDAdEvent obj)
    {
        Debug.Log("TapdaqSupport.TDCallbacks_AdAvailable()");
    }   // TDCallbacks_AdAvailable()

    void TDCallbacks_TapdaqConfigLoaded()
    {
        Debug.Log("TapdaqSupport.TDCallbacks_TapdaqConfigLoaded()");

        // Load interstitial.
        if (m_purchaseMade == false)
        {
            // Interstitials are skipped after a purchase, but the rewarded video below is always
            // requested.
            AdManager.LoadInterstitialWithTag(m_interstitialTag);
        }

        // Load rewarded video.
        Debug.Log("LoadRewardedVideoWithTag(): Tapdaq loaded");
        AdManager.LoadRewardedVideoWithTag(m_rewardedvideoTag);
    }   // TDCallbacks_TapdaqConfigLoaded()

    // Returns whether a static interstitial exists.
    public override bool ShowStaticInterstitial(Action<AdResult> adCompleteAction)
    {
        // Availability is checked by tag, and the action is stored before ShowInterstitial so that
        // callbacks from this ad find it.
        bool isReady = AdManager.IsInterstitialReadyWithTag(m_interstitialTag);
        Debug.Log("TapdaqSupport.ShowStaticInterstitial(): Ready: " + isReady);
        AnalyticsManager.LogEvent("Advertising", "Interstitial",  "AdRequest"  , 1);

        if (isReady == true)
        {
            m_onCompleteAction  = adCompleteAction;
            AdManager.ShowInterstitial(m_interstitialTag);
            return true;
        }

        // Not available.
        AnalyticsManager.LogEvent("Advertising", "Interstitial",   "AdNotAvailable" , 1);
        // When no ad is ready the caller gets false and its action is not stored; a load is
        // requested for the next attempt.
        AdManager.LoadInterstitialWithTag(m_interstitialTag);
        return false;
    }   // ShowStaticInterstitial()

    // Banners are not supported.
    public override void ShowBanner()      {/* Do nothing. */}
    public override void HideBanner()      {/* Do nothing. */}

    // Returns whether a rewarded video exists
    public override bool IsRewardedVideoAvailable()
    {
        return AdManager.IsRewardedVideoReadyWithTag(m_rewardedvideoTag);
    }   // IsRewardedVideoAvailable()

    // Returns whether a rewarded video exists.
    public override bool ShowRewardedVideo(Action<AdResult> adCompleteAction)
    {
        // The ready check goes through the same tag as IsRewardedVideoAvailable.
        bool isReady = IsRewardedVideoAvailable();
        Debug.Log("TapdaqSupport.ShowRewardedVideo(): Ready: " + isReady);
        AnalyticsManager.LogEvent("Advertising", "RewardedVideo",  "AdRequest"  , 1);

        if (isReady == true)
        {
            // The amount is cleared before the show, so no earlier video's amount remains until
            // validation sets it again.
            m_rewardAmount  = 0f;
            // Pausing music, storing the action and showing the video run later on Unity's main
            // thread. True is therefore returned before the video starts and before the action is
            // stored, and any callback that arrives in between reaches the previous action.
            UnityMainThreadDispatcher.Instance().Enqueue(() => 
            {
                // Pause music.
                AudioManager.Instance.PauseMusic();
                m_musicPaused   = true;

                m_onCompleteAction  = adCompleteAction;
                AdManager.ShowRewardVideo(m_rewardedvideoTag);
            } );
            return true;
        }

        // Not available.
        AnalyticsManager.LogEvent("Advertising", "RewardedVideo",  "AdNotAvailable" , 1);
        Debug.Log("LoadRewardedVideoWithTag(): Ad not available");
        // When no video is ready the caller gets false and a load is requested for the next
        // attempt.
        AdManager.LoadRewardedVideoWithTag(m_rewardedvideoTag);
        return false;
    }   // ShowRewardedVideo()

    // Handle pause.
    public override void OnApplicationPause(bool isPaused)
    {
    }   // OnApplicationPause()

    /// <summary>
    /// Requests each ad type only when it is not already ready, so calling this repeatedly does not
    /// pile up loads; interstitials are left alone after a purchase.
    /// </summary>
    public override void EnsureAdsAreLoaded()
    {
        Debug.Log("TapdaqSupport.EnsureAdsAreLoaded()");

        // Interstitial.
        bool isAvailable = false;
        if (m_purchaseMade == false)
        {
            isAvailable = AdManager.IsInterstitialReadyWithTag(m_interstitialTag);
            if (isAvailable == false)
            {
                AdManager.LoadInterstitialWithTag(m_interstitialTag);
            }
        }

        // The rewarded video is checked regardless of m_purchaseMade, reusing isAvailable for its
        // own result.
        isAvailable = AdManager.IsRewardedVideoReadyWithTag(m_rewardedvideoTag);
        Debug.Log("EnsureAdsAreLoaded(): RV available: " + isAvailable);

        if (isAvailable == false)
        {
            Debug.Log("LoadRewardedVideoWithTag(): Ensure ads are loaded");
            AdManager.LoadRewardedVideoWithTag(m_rewardedvideoTag);
        }
    }   // EnsureAdsAreLoaded()
}   // TapdaqSupport
