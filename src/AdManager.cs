/*
 * Wraps the Heyzap ad SDK behind static calls for interstitial, rewarded (incentivized) and video
 * ads, and turns SDK display callbacks into two static events. Start must run first: it starts the
 * SDK, preloads ads unless Scores.Instance.DisableAds is set, and registers one listener per ad
 * kind. The listeners send analytics through GameControllers.TrackEvent, raise AudioResolver with
 * true when an ad or its audio starts and false when it ends, and raise RewardedAdCompleted with
 * true only on a finished incentivized ad. Each Show method displays an ad and fetches the next
 * one.
 */
using System;
using System.Collections.Generic;
using Heyzap;
using UnityEngine;
using UnityEngine.UI;

public class AdManager : MonoBehaviour
{
	/// <summary>
	/// Starts with an empty handler so it can be raised without a null check even when nobody has
	/// subscribed.
	/// </summary>
	public static event Action<bool> AudioResolver = a => { };
	
	[Header("Prefs name for NoAdsBuy")]
    [SerializeField]
	private static string NoAdsBuy = "NoAdsBuy";
	
	/// <summary>
	/// Starts with an empty handler, like AudioResolver, so the listeners can raise it at any time.
	/// </summary>
	public static event Action<bool> RewardedAdCompleted = a => { };
	/// <summary>
	/// Drops every subscriber by putting back the empty handler and stores 0 under the
	/// "Advertising" pref, so a later ad cannot reward an earlier caller.
	/// </summary>
	public static void ClearRewardedAdComplete()
	{
		PlayerPrefs.SetInt("Advertising", 0);
		RewardedAdCompleted = a => { };
	}

	private static Dictionary<string, int> _targetScoresDict;
	private static Dictionary<string, int> _skinDeteilDict;
	private static Dictionary<string, int> _wheelDeteilDict;
	
	void Start()
	{
		HeyzapAds.Start("YOUR_HEYZAP_PUBLISHER_ID", HeyzapAds.FLAG_NO_OPTIONS);		

		//Load
		if (!Scores.Instance.DisableAds)
			HZInterstitialAd.Fetch();
		// Both fetches are gated by the same flag, so with ads disabled nothing is preloaded; the
		// rewarded ad then shows only once it is fetched after a ShowRewardedAd call.
		if (!Scores.Instance.DisableAds)
			HZIncentivizedAd.Fetch();

		//Listeners
		HZInterstitialAd.AdDisplayListener listener = delegate (string adState, string adTag)
		{
			switch (adState)
			{
				case "show":
					GameControllers.TrackEvent("AdInterstial", "Show");
					AudioResolver(true);
					break;
				case "hide":
					GameControllers.TrackEvent("AdInterstial", "Hide");
					AudioResolver(false);
					break;
				case "click":
					GameControllers.TrackEvent("AdInterstial", "Click");
					break;
				case "failed":
					GameControllers.TrackEvent("AdInterstial", "Failed");
					break;
				case "available":
					break;
				case "fetch_failed":
					break;
				case "audio_starting":
					AudioResolver(true);
					break;
				case "audio_finished":
					AudioResolver(false);
					break;
			}
		};
		HZInterstitialAd.SetDisplayListener(listener);

		HZIncentivizedAd.AdDisplayListener incentivizedAdListener = delegate (string adState, string adTag)
		{
			switch (adState)
			{
				case "show":
					GameControllers.TrackEvent("AdIncentivized", "Show");
					AudioResolver(true);
					break;
				// Hide always reports false, so a subscriber can receive false here in addition to
				// true from the completion case.
				case "hide":
					GameControllers.TrackEvent("AdIncentivized", "Hide");
					RewardedAdCompleted(false);
					AudioResolver(false);
					break;
				case "click":
					GameControllers.TrackEvent("AdIncentivized", "Click");
					break;
				case "failed":
					GameControllers.TrackEvent("AdIncentivized", "Failed");
					RewardedAdCompleted(false);
					break;
				case "available":
					break;
				case "fetch_failed":
					RewardedAdCompleted(false);
					break;
				// This is the only case anywhere that raises RewardedAdCompleted with true.
				case "incentivized_result_complete":
					GameControllers.TrackEvent("AdIncentivized", "Complete");
					RewardedAdCompleted(true);
					break;
				case "incentivized_result_incomplete":
					RewardedAdCompleted(false);
					break;
				case "audio_starting":
					AudioResolver(true);
					break;
				case "audio_finished":
					AudioResolver(false);
					break;
			}
		};
		HZIncentivizedAd.SetDisplayListener(incentivizedAdListener);

		HZVideoAd.AdDisplayListener videoAdListener = delegate (string adState, string adTag)
		{
			switch (adState)
			{
				case "show":
					GameControllers.TrackEvent("AdVideo", "Show");
					AudioResolver(true);
					break;
				case "hide":
					GameControllers.TrackEvent("AdVideo", "Hide");
					AudioResolver(false);
					RewardedAdCompleted(false);
					break;
				case "click":
					GameControllers.TrackEvent("AdVideo", "Click");
					break;
				case "failed":
					GameControllers.TrackEvent("AdVideo", "Failed");
					RewardedAdCompleted(false);
					break;
				case "available":
					break;
				case "fetch_failed":
					RewardedAdCompleted(false);
					break;
				case "audio_starting":
					AudioResolver(true);
					break;
				case "audio_finished":
					AudioResolver(false);
					break;
			}
		};
		HZVideoAd.SetDisplayListener(videoAdListener);
	}

	public static void ShowBannerAd(AdDisplayer.BannerAdPos pos)
    {

    }

    public static bool IsShowingBannerAd()
    {
        return true;
    }

    public static bool IsInterstitialAdReady()
    {
        return HZInterstitialAd.IsAvailable ();
    }

    public static void ShowInterstitialAd(string place)
    {
        if (Scores.Instance.DisableAds) return;

        HZShowOptions showOptions = new HZShowOptions ();
        // An empty place leaves the tag unset; any other value tags the ad for that placement.
        if (place != string.Empty)
            showOptions.Tag = place;
        HZInterstitialAd.ShowWithOptions (showOptions);
        // Fetching right after the show preloads the next interstitial so IsInterstitialAdReady
        // can turn true again.
        HZInterstitialAd.Fetch ();
    }

    public static bool IsRewardedAdReady()
    {
        return HZIncentivizedAd.IsAvailable ();
    }
    
    /// <summary>
    /// Unlike the interstitial and video paths, this one does not check Scores.Instance.DisableAds.
    /// </summary>
    public static void ShowRewardedAd(string place)
    {
        HZIncentivizedShowOptions showOptions = new HZIncentivizedShowOptions ();

		if (place != string.Empty)
            showOptions.Tag = place;

        HZIncentivizedAd.ShowWithOptions (showOptions);

        HZIncentivizedAd.Fetch ();
    }
	
    public static void ShowVideoAd(string place)
    {
        if (Scores.Instance.DisableAds) return;

        HZShowOptions showOptions = new HZShowOptions();
        if (place != string.Empty)
            showOptions.Tag = place;
        HZVideoAd.ShowWithOptions(showOptions);

        HZVideoAd.Fetch();
    }

    public static void ShowInterstitialAdChartboost()
    {
        if (Scores.Instance.DisableAds) return;

        ShowInterstitialAd (string.Empty);
    }
}
