// Stand-in for the Chartboost ad SDK, an ad service that is not rebuilt here: only what ChartboostSupport
// calls. An interstitial is cached per location when the network has one to give (NetworkHasAd, the one
// setting); a show uses it up and, as a viewer who closes it, raises the dismiss and then the close.
using System;
using System.Collections.Generic;

namespace ChartboostSDK
{
    public class CBLocation
    {
        public static readonly CBLocation Default = new CBLocation();
    }

    public enum CBImpressionError { NoAdFound }

    public static class Chartboost
    {
        public static bool NetworkHasAd = true;

        static readonly HashSet<CBLocation> s_cached = new HashSet<CBLocation>();

        public static event Action<CBLocation> willDisplayVideo, didClickInterstitial, didCloseInterstitial, didDismissInterstitial;
        public static event Action<CBLocation, CBImpressionError> didFailToLoadInterstitial;

        // Settings that change nothing in the stand-in.
        public static void setShouldPrefetchVideoContent(bool shouldPrefetch) { }
        public static void setAutoCacheAds(bool autoCacheAds) { }
        public static void setShouldPauseClickForConfirmation(bool shouldPause) { }

        public static void cacheInterstitial(CBLocation location)
        {
            if (NetworkHasAd) s_cached.Add(location);
            else didFailToLoadInterstitial?.Invoke(location, CBImpressionError.NoAdFound);
        }

        public static bool hasInterstitial(CBLocation location) { return s_cached.Contains(location); }

        public static void showInterstitial(CBLocation location)
        {
            if (!s_cached.Remove(location))
            {
                didFailToLoadInterstitial?.Invoke(location, CBImpressionError.NoAdFound);
                return;
            }
            didDismissInterstitial?.Invoke(location);
            didCloseInterstitial?.Invoke(location);
        }
    }
}
