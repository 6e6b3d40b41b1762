/*
 * Tests TapdaqSupport against the stub SDK: which tags it preloads, what an owned or purchased
 * game gets, interstitial and rewarded video results, and the music pause around a video. The SDK
 * is static, so the constructor wipes it before each test, and two helpers use reflection to
 * expire ads or raise a late load error.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Tapdaq;
using UnityEngine;
using Xunit;

public class TapdaqSupportTests
{
    readonly List<AdResult> m_results = new List<AdResult>();
    readonly AudioSource m_music = TestScene.Music();

    // The SDK is static, as the real one is: each test starts with a fresh one.
    public TapdaqSupportTests()
    {
        // Events are stored in private static delegate fields, so nulling them drops every handler
        // that earlier TapdaqSupport instances added.
        foreach (FieldInfo field in typeof(TDCallbacks).GetFields(BindingFlags.Static | BindingFlags.NonPublic))
        {
            field.SetValue(null, null);
        }
        foreach (FieldInfo field in typeof(AdManager).GetFields(BindingFlags.Static | BindingFlags.NonPublic))
        {
            // Each private static of AdManager is recreated: the bool becomes false, so Init must
            // run again, and the ready set becomes empty. VideoWatched is public, so it is reset
            // on its own.
            field.SetValue(null, Activator.CreateInstance(field.FieldType));
        }
        AdManager.VideoWatched = true;
    }

    // Takes every loaded ad out of the SDK, as when they expire.
    static void ExpireAds()
    {
        ((HashSet<string>)typeof(AdManager).GetField("s_ready", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null)).Clear();
    }

    // Raises the SDK's error for a background load.
    static void ReloadFails(string adType, string tag)
    {
        // Calls the stub's internal Error, which raises AdError just as a failed show would.
        typeof(TDCallbacks).GetMethod("Error", BindingFlags.Static | BindingFlags.NonPublic).Invoke(null, new object[] { new TDAdEvent(adType, tag) });
    }

    [Fact]
    public void StartUpPreloadsWithItsTagsAndNothingWhenOwned()
    {
        new TapdaqSupport(false, false, true);
        Assert.True(AdManager.IsInterstitialReadyWithTag("test-interstitial"));
        Assert.True(AdManager.IsRewardedVideoReadyWithTag("test-hint-rewarded-video"));

        // With the first argument true and no test tags, only the rewarded video is loaded, under
        // its plain tag.
        new TapdaqSupport(true, false, false);
        Assert.False(AdManager.IsInterstitialReadyWithTag("interstitial"));
        Assert.True(AdManager.IsRewardedVideoReadyWithTag("hint-rewarded-video"));
    }

    [Fact]
    public void AnOwnedGameNeverHasAnAd()
    {
        TapdaqSupport tapdaq = new TapdaqSupport(false, true, false);
        Assert.False(tapdaq.IsRewardedVideoAvailable());
        Assert.False(tapdaq.ShowRewardedVideo(m_results.Add));
        Assert.False(tapdaq.ShowStaticInterstitial(m_results.Add));
    }

    [Fact]
    public void ShowStaticInterstitialShowsAndReloadsOrStartsALoad()
    {
        TapdaqSupport tapdaq = new TapdaqSupport(false, false, true);
        // The interstitial gives Close at once, with no frame step, and another one is loaded
        // under the same tag after it.
        Assert.True(tapdaq.ShowStaticInterstitial(m_results.Add));
        Assert.Equal(new[] { AdResult.Close }, m_results);
        Assert.True(AdManager.IsInterstitialReadyWithTag("test-interstitial"));

        // A background reload that errors later is no result for the finished ad.
        ReloadFails("REWARD_AD", "test-hint-rewarded-video");
        Assert.Equal(new[] { AdResult.Close }, m_results);

        // With none ready, the show returns false but starts a load, so one is ready afterwards.
        ExpireAds();
        Assert.False(tapdaq.ShowStaticInterstitial(m_results.Add));
        Assert.True(AdManager.IsInterstitialReadyWithTag("test-interstitial"));
    }

    [Fact]
    public void ShowRewardedVideoPausesTheMusicForTheVideoAndGivesItsResults()
    {
        TapdaqSupport tapdaq = new TapdaqSupport(false, false, true);
        Assert.True(tapdaq.ShowRewardedVideo(m_results.Add));
        // Nothing arrives until a frame runs. That frame gives Completed, from a reward of 1, then
        // Close, and the music stays paused until the next frame.
        Assert.Empty(m_results);
        Engine.Step(1f);
        Assert.Equal(new[] { AdResult.Completed, AdResult.Close }, m_results);
        Assert.False(m_music.isPlaying);
        Engine.Step(1f);
        Assert.True(m_music.isPlaying);

        m_results.Clear();
        // A skipped video has a reward of 0, which gives Skipped instead of Completed.
        AdManager.VideoWatched = false;
        Assert.True(tapdaq.ShowRewardedVideo(m_results.Add));
        Engine.Step(1f);
        Assert.Equal(new[] { AdResult.Skipped, AdResult.Close }, m_results);
    }

    [Fact]
    public void ShowRewardedVideoFailsWhenTheAdIsGoneOrStartsALoadWhenNoneIsReady()
    {
        TapdaqSupport tapdaq = new TapdaqSupport(false, false, true);
        Assert.True(tapdaq.ShowRewardedVideo(m_results.Add));
        // Expiring the ad between the call and the frame makes that frame's show raise an error,
        // which gives Failed. The later interstitial error adds nothing.
        ExpireAds();
        Engine.Step(1f);
        ReloadFails("INTERSTITIAL", "test-interstitial");
        Assert.Equal(new[] { AdResult.Failed }, m_results);
        Assert.False(m_music.isPlaying);
        Engine.Step(1f);
        Assert.True(m_music.isPlaying);

        ExpireAds();
        // As with the interstitial, no ready video means false now and a load started for later.
        Assert.False(tapdaq.ShowRewardedVideo(m_results.Add));
        Assert.True(tapdaq.IsRewardedVideoAvailable());
    }

    [Fact]
    public void EnsureAdsAreLoadedLoadsWhatIsNotReadyAndNoInterstitialAfterAPurchase()
    {
        TapdaqSupport tapdaq = new TapdaqSupport(false, false, true);
        TapdaqSupport purchased = new TapdaqSupport(true, false, false);
        ExpireAds();
        tapdaq.EnsureAdsAreLoaded();
        purchased.EnsureAdsAreLoaded();
        Assert.True(AdManager.IsInterstitialReadyWithTag("test-interstitial"));
        Assert.True(tapdaq.IsRewardedVideoAvailable());
        // The purchased instance loaded no interstitial under its plain tag.
        Assert.False(AdManager.IsInterstitialReadyWithTag("interstitial"));
        Assert.True(purchased.IsRewardedVideoAvailable());
    }
}
