// Stand-in for the Tapdaq ad SDK, an ad service that is not rebuilt here: only what TapdaqSupport calls.
// Ads are kept per type and tag once Init has run: a load makes one ready, a show uses it up and raises
// what a show raises, and a show with none ready raises AdError. VideoWatched is the one setting: whether
// the viewer watches a rewarded video to its end, or skips it for a reward of 0.
using System;
using System.Collections.Generic;

namespace Tapdaq
{
    public class TDAdEvent
    {
        public string adType;
        public string tag;

        public TDAdEvent(string adType, string tag)
        {
            this.adType = adType;
            this.tag = tag;
        }
    }

    public class TDVideoReward
    {
        public float RewardAmount;
    }

    public static class TDCallbacks
    {
        public static event Action TapdaqConfigLoaded;
        public static event Action<TDAdEvent> AdAvailable, AdClicked, AdClosed, AdDidDisplay, AdError, AdNotAvailable, AdWillDisplay;
        public static event Action<TDVideoReward> RewardVideoValidated;

        internal static void ConfigLoaded() { TapdaqConfigLoaded?.Invoke(); }
        internal static void Available(TDAdEvent adEvent) { AdAvailable?.Invoke(adEvent); }
        internal static void Error(TDAdEvent adEvent) { AdError?.Invoke(adEvent); }

        internal static void Shown(TDAdEvent adEvent, TDVideoReward reward)
        {
            AdWillDisplay?.Invoke(adEvent);
            AdDidDisplay?.Invoke(adEvent);
            if (reward != null) RewardVideoValidated?.Invoke(reward);
            AdClosed?.Invoke(adEvent);
        }
    }

    public static class AdManager
    {
        public static bool VideoWatched = true;

        static bool s_initialised;
        static HashSet<string> s_ready = new HashSet<string>();

        public static void Init()
        {
            s_initialised = true;
            TDCallbacks.ConfigLoaded();
        }

        public static void LoadInterstitialWithTag(string tag) { Load("INTERSTITIAL", tag); }
        public static void LoadRewardedVideoWithTag(string tag) { Load("REWARD_AD", tag); }
        public static bool IsInterstitialReadyWithTag(string tag) { return s_ready.Contains("INTERSTITIAL:" + tag); }
        public static bool IsRewardedVideoReadyWithTag(string tag) { return s_ready.Contains("REWARD_AD:" + tag); }
        public static void ShowInterstitial(string tag) { Show("INTERSTITIAL", tag, null); }
        public static void ShowRewardVideo(string tag) { Show("REWARD_AD", tag, new TDVideoReward { RewardAmount = VideoWatched ? 1f : 0f }); }

        static void Load(string adType, string tag)
        {
            if (!s_initialised) return;
            s_ready.Add(adType + ":" + tag);
            TDCallbacks.Available(new TDAdEvent(adType, tag));
        }

        static void Show(string adType, string tag, TDVideoReward reward)
        {
            TDAdEvent adEvent = new TDAdEvent(adType, tag);
            if (s_ready.Remove(adType + ":" + tag)) TDCallbacks.Shown(adEvent, reward);
            else TDCallbacks.Error(adEvent);
        }
    }
}
