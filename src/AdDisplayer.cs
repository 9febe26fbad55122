using System;
using System.Collections;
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
    /// Shows a rewarded video; onResult gets true only for a completed view. Rewarded ads play even
    /// with DisableAds (they are the player's choice). An ad that is not ready answers false at once.
    /// </summary>
    public void ShowRewardedAd(string place, Action<bool> onResult)
    {
        if (!AdManager.IsRewardedAdReady())
        {
            onResult?.Invoke(false);
            return;
        }
        // AdManager may report true then false for one ad: only the first result is passed on,
        // ClearRewardedAdComplete drops the handler.
        AdManager.RewardedAdCompleted += completed =>
        {
            AdManager.ClearRewardedAdComplete();
            onResult?.Invoke(completed);
        };
        AdManager.ShowRewardedAd(place);
    }

    /// <summary>Shows a video ad after delay seconds of real time, unless ads are disabled.</summary>
    public IEnumerator ShowVideoAds(string place, float delay = 0)
    {
        if (Scores.Instance.DisableAds)
        {
            yield break;
        }
        if (delay > 0)
        {
            yield return new WaitForSecondsRealtime(delay);
        }
        AdManager.ShowVideoAd(place);
    }

    /// <summary>Shows an interstitial when one is ready, unless ads are disabled.</summary>
    public IEnumerator ShowInterstitial(string place)
    {
        if (!Scores.Instance.DisableAds && AdManager.IsInterstitialAdReady())
        {
            AdManager.ShowInterstitialAd(place);
        }
        yield break;
    }
}
