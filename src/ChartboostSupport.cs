/*
 * Adapts Chartboost interstitials to the AdSupport interface for rewarded ads. The constructor
 * subscribes to Chartboost events and starts caching an ad. ShowRewardedVideo either queues the ad
 * through UIManager, pausing music and storing the callback, or requests a new cache and returns
 * false. The close event reports Completed to the stored callback and resumes music.
 */
using ChartboostSDK;
using UnityEngine;

public class ChartboostSupport : AdSupport
{

    /// <summary>
    /// Read in the close handler; null until the first ad is shown.
    /// </summary>
    private System.Action<AdResult> m_onCompleteAction;

	public ChartboostSupport() {
		Chartboost.willDisplayVideo += Chartboost_willDisplayVideo;
		Chartboost.didClickInterstitial += Chartboost_didClickInterstitial;
		Chartboost.didCloseInterstitial += Chartboost_didCloseInterstitial;
		Chartboost.didDismissInterstitial += Chartboost_didDismissInterstitial;
		Chartboost.didFailToLoadInterstitial += Chartboost_didFailToLoadInterstitial;
        Chartboost.setShouldPrefetchVideoContent(true);
        Chartboost.setAutoCacheAds(true);
        Chartboost.setShouldPauseClickForConfirmation(false);
        // Starts loading early so hasInterstitial can already be true on the first
        // ShowRewardedVideo call.
        Chartboost.cacheInterstitial(CBLocation.Default);
	}

    public override bool ShowRewardedVideo(System.Action<AdResult> adCompleteAction)
    {
        Debug.Log("Chartboost.hasInterstitial?");

        if(Chartboost.hasInterstitial(CBLocation.Default))
        {
            // True is returned as soon as the show is queued, and the callback is stored only when
            // UIManager runs this delegate.
            UIManager.Instance.PerformAction(delegate()
            {
                AudioManager.Instance.PauseMusic();

                Debug.Log("Chartboost.hasInterstitial: Yes");

                m_onCompleteAction = adCompleteAction;
                Chartboost.showInterstitial(CBLocation.Default);
            });
                       
            return true;
        }
        else
        {
            // No ad is ready, so a cache is requested and a later call can succeed.
            Chartboost.cacheInterstitial(CBLocation.Default);

			AnalyticsManager.LogEvent("Advertising", "Chartboost", "AdFailed", 1L);

            Debug.Log("Chartboost.hasInterstitial: No");

            return false;
        }
    }

	void Chartboost_willDisplayVideo (CBLocation obj) {
        Debug.Log("Chartboost_willDisplayVideo");
	}

	void Chartboost_didFailToLoadInterstitial (CBLocation arg1, CBImpressionError arg2) {
		Debug.Log("Chartboost_didFailToLoadInterstitial");
	}

	void Chartboost_didDismissInterstitial (CBLocation obj) {
		Debug.Log("Chartboost_didDismissInterstitial");

		// Logs only "AdSkipped"; the callback is left to the close handler.
		AnalyticsManager.LogEvent("Advertising", "Chartboost", "AdSkipped", 1L);
	}

	void Chartboost_didCloseInterstitial (CBLocation obj) {
		Debug.Log("Chartboost_didCloseInterstitial");

        if(m_onCompleteAction != null)
        {
			AnalyticsManager.LogEvent("Advertising", "Chartboost", "AdCompleted", 1L);

            m_onCompleteAction.Invoke(AdResult.Completed);
        }

        // Music resumes on every close, whether or not a callback was stored.
        UIManager.Instance.PerformAction(delegate ()
        {
            AudioManager.Instance.ResumeMusic();
        });
	}

	void Chartboost_didClickInterstitial (CBLocation obj) {
		Debug.Log("Chartboost_didClickInterstitial");
	}
}
