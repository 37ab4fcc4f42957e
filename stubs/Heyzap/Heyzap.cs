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

        private static readonly AdKind ad = new AdKind("interstitial", "show", "hide");

        public static bool IsAvailable() { return ad.available; }
        public static void Fetch() { ad.Fetch(); }
        public static void Show() { ad.Show(); }
        public static void SetDisplayListener(AdDisplayListener displayListener) { ad.listener = (state, tag) => displayListener(state, tag); }
    }

    /// <summary>
    /// Rewarded (incentivized) video ads.
    /// </summary>
    public static class HZIncentivizedAd
    {
        public delegate void AdDisplayListener(string state, string tag);

        private static readonly AdKind ad = new AdKind("rewarded video", "show", "incentivized_result_complete", "hide");

        public static bool IsAvailable() { return ad.available; }
        public static void Fetch() { ad.Fetch(); }
        public static void Show() { ad.Show(); }
        public static void SetDisplayListener(AdDisplayListener displayListener) { ad.listener = (state, tag) => displayListener(state, tag); }
    }

    /// <summary>
    /// One kind of ad: whether one is fetched, its display listener and the states a show plays.
    /// </summary>
    internal sealed class AdKind
    {
        private readonly string name;
        private readonly string[] states;
        internal bool available;
        internal Action<string, string> listener;

        internal AdKind(string name, params string[] states)
        {
            this.name = name;
            this.states = states;
        }

        internal void Fetch()
        {
            available = true;
            AdRunner.Print(name + " fetched");
        }

        internal void Show()
        {
            if (!available)
            {
                AdRunner.Print(name + " not shown: none fetched");
                return;
            }
            available = false;
            AdRunner.Play(name, state => { if (listener != null) listener(state, AdRunner.Tag); }, states);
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
