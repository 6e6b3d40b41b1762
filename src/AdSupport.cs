using System;

/// <summary>
/// An ad backend. Only the rewarded video must be given; the rest are not supported unless overridden.
/// </summary>
public abstract class AdSupport
{
    // Returns whether a rewarded video exists.
    public abstract bool ShowRewardedVideo(Action<AdResult> adCompleteAction);

    // Returns whether a static interstitial exists.
    public virtual bool ShowStaticInterstitial(Action<AdResult> adCompleteAction) { return false; }

    // Banners are not supported.
    public virtual void ShowBanner()      {/* Do nothing. */}
    public virtual void HideBanner()      {/* Do nothing. */}

    // Returns whether a rewarded video exists.
    public virtual bool IsRewardedVideoAvailable() { return false; }

    // Handle pause.
    public virtual void OnApplicationPause(bool isPaused)  {/* Do nothing. */}

    public virtual void EnsureAdsAreLoaded()   {/* Do nothing. */}
}   // AdSupport
