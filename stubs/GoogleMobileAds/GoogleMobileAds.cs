// Stand-in for the AdMob (Google Mobile Ads) plug-in: a banner that loads at once and prints when
// it is shown or hidden.
using System;
using UnityEngine;

namespace GoogleMobileAds.Api
{
    public class AdSize
    {
        public AdSize(int width, int height) { }
    }

    public enum AdPosition { Top, Bottom }

    public class AdRequest
    {
        public class Builder
        {
            public AdRequest Build() { return new AdRequest(); }
        }
    }

    public class AdFailedToLoadEventArgs : EventArgs
    {
        public string Message;
    }

    public class BannerView
    {
        public event EventHandler<EventArgs> OnAdLoaded, OnAdOpening, OnAdClosed, OnAdLeavingApplication;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;

        public BannerView(string adUnitId, AdSize size, AdPosition position) { }

        public void LoadAd(AdRequest request) { OnAdLoaded?.Invoke(this, EventArgs.Empty); }
        public void Show() { Console.WriteLine("Ad banner shown"); }
        public void Hide() { Console.WriteLine("Ad banner hidden"); }
    }
}

namespace UnityEngine.Advertisements
{
    /// <summary>Only imported by the game; nothing in it is used.</summary>
    public static class Advertisement { }
}
