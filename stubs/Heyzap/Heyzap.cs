// Stand-in for the Heyzap ad network plug-in: interstitials are always there once started, and a
// fetched reward video, once shown, is watched to the end and reported on a later frame.
using System;
using UnityEngine;

namespace Heyzap
{
    public static class HeyzapAds
    {
        public const int FLAG_NO_OPTIONS = 0;
        internal static bool started;
        public static void Start(string publisherId, int options) { started = true; }
    }

    public static class HZInterstitialAd
    {
        public static bool IsAvailable() { return HeyzapAds.started; }
        public static void Show() { Console.WriteLine("Ad interstitial shown"); }
    }

    public static class HZIncentivizedAd
    {
        public delegate void AdDisplayListener(string state, string tag);
        static AdDisplayListener listener;
        static bool loaded;

        public static void SetDisplayListener(AdDisplayListener displayListener) { listener = displayListener; }
        public static void Fetch() { loaded = true; }

        public static void Show()
        {
            if (!loaded) return;
            loaded = false;
            Console.WriteLine("Ad video shown");
            EngineHost.Later(() => listener?.Invoke("incentivized_result_complete", "default"));
        }
    }
}
