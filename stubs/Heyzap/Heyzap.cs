// Stand-in for the Heyzap ads SDK for Unity (namespace Heyzap: HeyzapAds, HZInterstitialAd,
// HZIncentivizedAd): an ad service. Fetch makes an ad available at once; Show uses it up and
// calls the display listener as an ad does, one state a frame: "show", then
// "incentivized_result_complete" for a rewarded ad, then "hide". Each call prints one line.
using System;
using System.Collections;
using UnityEngine;

namespace Heyzap
{
    /// <summary>
    /// The SDK start.
    /// </summary>
    public static class HeyzapAds
    {
        public const int FLAG_NO_OPTIONS = 0;

        public static void Start(string publisherId, int options)
        {
            AdRunner.Print("started for publisher " + publisherId);
        }
    }

    /// <summary>
    /// Interstitial ads.
    /// </summary>
    public static class HZInterstitialAd
    {
        public delegate void AdDisplayListener(string state, string tag);

        private static bool available;
        private static AdDisplayListener listener;

        public static bool IsAvailable()
        {
            return available;
        }

        public static void Fetch()
        {
            available = true;
            AdRunner.Print("interstitial fetched");
        }

        public static void Show()
        {
            if (!available)
            {
                AdRunner.Print("interstitial not shown: none fetched");
                return;
            }
            available = false;
            AdRunner.Play("interstitial", state => { if (listener != null) listener(state, AdRunner.Tag); }, "show", "hide");
        }

        public static void SetDisplayListener(AdDisplayListener displayListener)
        {
            listener = displayListener;
        }
    }

    /// <summary>
    /// Rewarded (incentivized) video ads.
    /// </summary>
    public static class HZIncentivizedAd
    {
        public delegate void AdDisplayListener(string state, string tag);

        private static bool available;
        private static AdDisplayListener listener;

        public static bool IsAvailable()
        {
            return available;
        }

        public static void Fetch()
        {
            available = true;
            AdRunner.Print("rewarded video fetched");
        }

        public static void Show()
        {
            if (!available)
            {
                AdRunner.Print("rewarded video not shown: none fetched");
                return;
            }
            available = false;
            AdRunner.Play("rewarded video", state => { if (listener != null) listener(state, AdRunner.Tag); },
                "show", "incentivized_result_complete", "hide");
        }

        public static void SetDisplayListener(AdDisplayListener displayListener)
        {
            listener = displayListener;
        }
    }

    /// <summary>
    /// Plays an ad's states on later frames, from an object kept across scene loads.
    /// </summary>
    internal sealed class AdRunner : MonoBehaviour
    {
        internal const string Tag = "default";

        private static AdRunner instance;

        internal static void Play(string ad, Action<string> listener, params string[] states)
        {
            if (instance == null)
            {
                var runner = new GameObject("HeyzapStandIn");
                DontDestroyOnLoad(runner);
                instance = runner.AddComponent<AdRunner>();
            }
            instance.StartCoroutine(Run(ad, listener, states));
        }

        internal static void Print(string line)
        {
            Debug.Log("[Heyzap] " + line);
        }

        private static IEnumerator Run(string ad, Action<string> listener, string[] states)
        {
            foreach (string state in states)
            {
                yield return null;
                Print(ad + " " + state);
                listener(state);
            }
        }
    }
}
