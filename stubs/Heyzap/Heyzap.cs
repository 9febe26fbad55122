// Stand-in for the Heyzap ads SDK (HeyzapAds, HZInterstitialAd, HZIncentivizedAd, HZVideoAd): local ads that show at once.
using System;
using UnityEngine;

namespace Heyzap
{
    public static class HeyzapAds
    {
        public const int FLAG_NO_OPTIONS = 0;
        internal static bool started;

        public static void Start(string publisher_id, int options)
        {
            started = true;
            Debug.Log("Heyzap started for publisher " + publisher_id);
        }
    }

    public class HZShowOptions
    {
        public string Tag { get; set; } = "default";
    }

    public class HZIncentivizedShowOptions : HZShowOptions { }

    /// <summary>
    /// One ad type: Fetch makes an ad available ("available"); showing an available ad reports "show", then
    /// (rewarded only) "incentivized_result_complete", then "hide", and uses the ad up. Showing with none
    /// fetched reports "failed".
    /// </summary>
    class HZAdSlot
    {
        readonly string kind;
        readonly bool rewarded;
        bool available;
        internal Action<string, string> listener;

        internal HZAdSlot(string kind, bool rewarded)
        {
            this.kind = kind;
            this.rewarded = rewarded;
        }

        internal bool IsAvailable => available;

        /// <summary>
        /// Unlike the SDK, which loads ads over the network and reports later, an ad here is
        /// available at once, and "available" reaches the listener within this call.
        /// </summary>
        internal void Fetch()
        {
            if (!HeyzapAds.started) { Debug.Log("Warning: Heyzap: " + kind + " fetched before HeyzapAds.Start."); return; }
            available = true;
            Notify("available", "default");
        }

        /// <summary>
        /// No ad is displayed; every listener event fires synchronously inside this call, unlike
        /// the SDK.
        /// </summary>
        internal void Show(HZShowOptions options)
        {
            var tag = options?.Tag ?? "default";
            if (!available) { Notify("failed", tag); return; }
            available = false;
            Debug.Log("Heyzap: showing " + kind + " ad (" + tag + ")");
            Notify("show", tag);
            if (rewarded) Notify("incentivized_result_complete", tag);
            Notify("hide", tag);
        }

        void Notify(string state, string tag) => listener?.Invoke(state, tag);
    }

    public static class HZInterstitialAd
    {
        public delegate void AdDisplayListener(string adState, string adTag);
        static readonly HZAdSlot slot = new HZAdSlot("interstitial", false);
        public static void Fetch() => slot.Fetch();
        public static bool IsAvailable() => slot.IsAvailable;
        public static void ShowWithOptions(HZShowOptions showOptions) => slot.Show(showOptions);
        public static void SetDisplayListener(AdDisplayListener listener) => slot.listener = listener == null ? null : new Action<string, string>(listener);
    }

    public static class HZIncentivizedAd
    {
        public delegate void AdDisplayListener(string adState, string adTag);
        static readonly HZAdSlot slot = new HZAdSlot("incentivized", true);
        public static void Fetch() => slot.Fetch();
        public static bool IsAvailable() => slot.IsAvailable;
        public static void ShowWithOptions(HZIncentivizedShowOptions showOptions) => slot.Show(showOptions);
        public static void SetDisplayListener(AdDisplayListener listener) => slot.listener = listener == null ? null : new Action<string, string>(listener);
    }

    public static class HZVideoAd
    {
        public delegate void AdDisplayListener(string adState, string adTag);
        static readonly HZAdSlot slot = new HZAdSlot("video", false);
        public static void Fetch() => slot.Fetch();
        public static void ShowWithOptions(HZShowOptions showOptions) => slot.Show(showOptions);
        public static void SetDisplayListener(AdDisplayListener listener) => slot.listener = listener == null ? null : new Action<string, string>(listener);
    }
}
