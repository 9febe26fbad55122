using System;
using System.Collections;
using Heyzap;
using UnityEngine;

/// <summary>
/// The game's ad facade over AdManager's static API (on the GameControllers prefab).
/// </summary>
public class AdDisplayer : MonoBehaviour
{
    public enum BannerAdPos
    {
        Top,
        Bottom
    }

    public static AdDisplayer Instance { get; private set; }

    private void Awake()
    {
        Instance = this;
    }

    /// <summary>
    /// Shows a rewarded video; onResult gets true only for a completed view, false for an ad that
    /// failed or was not watched to the end. Rewarded ads play even with DisableAds (they are the
    /// player's choice).
    /// </summary>
    public void ShowRewardedAd(string place, Action<bool> onResult)
    {
        // AdManager may report true then false for one ad: only the first result is passed on,
        // ClearRewardedAdComplete drops the handler.
        AdManager.RewardedAdCompleted += completed =>
        {
            AdManager.ClearRewardedAdComplete();
            if (onResult != null)
            {
                onResult(completed);
            }
        };
        AdManager.ShowRewardedAd(place);
    }

    /// <summary>
    /// Shows a video ad after delay seconds of real time, unless ads are disabled.
    /// </summary>
    public IEnumerator ShowVideoAds(string place, float delay = 0)
    {
        if (Scores.Instance.DisableAds)
        {
            yield break;
        }
        // AdManager fetches a video only after showing one, so the first is fetched here.
        HZVideoAd.Fetch();
        if (delay > 0)
        {
            yield return new WaitForSecondsRealtime(delay);
        }
        AdManager.ShowVideoAd(place);
    }

    /// <summary>
    /// Shows an interstitial; AdManager skips it when ads are disabled.
    /// </summary>
    public IEnumerator ShowInterstitial(string place)
    {
        AdManager.ShowInterstitialAd(place);
        yield break;
    }
}
