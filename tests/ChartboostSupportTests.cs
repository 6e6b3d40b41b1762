/*
 * Checks ChartboostSupport against the stub SDK. With an ad to give, ShowRewardedVideo returns
 * true and gives Completed, and the music is paused for one frame step and playing again after the
 * next. With no ad, it returns false and logs the load failure.
 */
using System.Collections.Generic;
using System.IO;
using ChartboostSDK;
using UnityEngine;
using Xunit;

public class ChartboostSupportTests
{
    [Fact]
    public void ShowRewardedVideoCompletesWithAnAdAndFailsWithNone()
    {
        AudioSource music = TestScene.Music();
        StringWriter log = new StringWriter();
        // Debug.Log writes to the console in this engine, so redirecting the console lets the test
        // read the log lines.
        System.Console.SetOut(log);
        List<AdResult> results = new List<AdResult>();
        Chartboost.NetworkHasAd = true;
        ChartboostSupport chartboost = new ChartboostSupport();

        Assert.True(chartboost.ShowRewardedVideo(results.Add));
        Engine.Step(1f);
        Assert.Equal(new[] { AdResult.Completed }, results);
        Assert.Contains("Chartboost AdSkipped", log.ToString());
        Assert.Contains("Chartboost AdCompleted", log.ToString());
        Assert.False(music.isPlaying);
        Engine.Step(1f);
        Assert.True(music.isPlaying);

        Chartboost.NetworkHasAd = false;
        Assert.False(chartboost.ShowRewardedVideo(results.Add));
        Assert.Contains("Chartboost_didFailToLoadInterstitial", log.ToString());
        Assert.Contains("Chartboost AdFailed", log.ToString());
    }
}
