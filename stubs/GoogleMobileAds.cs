// Stand-in for the Google Mobile Ads SDK (GoogleMobileAds.Api): no ad network is reached. A request
// loads at once unless the host sets AdRequest.noFill, in which case the failure is reported at the
// next frame, as the SDK reports it later. Each ad keeps whether it is loaded, shown and destroyed.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace GoogleMobileAds.Api
{
    public class AdRequest
    {
        /// <summary>Set by a test: every load fails with no fill.</summary>
        public static bool noFill;

        public class Builder
        {
            public AdRequest Build() { return new AdRequest(); }
        }
    }

    public class AdSize
    {
        public static readonly AdSize Banner = new AdSize();
    }

    public enum AdPosition { Top, Bottom }

    public class Reward : EventArgs
    {
        public string Type;
        public double Amount;
    }

    public class AdFailedToLoadEventArgs : EventArgs
    {
        public string Message;
    }

    public class BannerView
    {
        /// <summary>Every banner made, in order.</summary>
        public static readonly List<BannerView> created = new List<BannerView>();
        public bool loaded, shown, destroyed;
        public BannerView(string adUnitId, AdSize adSize, AdPosition position) { created.Add(this); }
        public void LoadAd(AdRequest request) { loaded = !AdRequest.noFill; }
        public void Show() { shown = true; }
        public void Hide() { shown = false; }
        public void Destroy() { destroyed = true; shown = false; }
    }

    /// <summary>What the interstitial and the rewarded video share: a load fills unless noFill is set.</summary>
    public abstract class FullScreenAd
    {
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        protected bool loaded;

        public bool IsLoaded() { return loaded; }
        protected void Load()
        {
            loaded = !AdRequest.noFill;
            if (!loaded) EngineHost.Later(() => { if (OnAdFailedToLoad != null) OnAdFailedToLoad(this, new AdFailedToLoadEventArgs { Message = "No fill" }); });
        }
    }

    public class InterstitialAd : FullScreenAd
    {
        public event EventHandler<EventArgs> OnAdClosed;
        public static int shownCount;
        public bool destroyed;

        public InterstitialAd(string adUnitId) { }
        public void LoadAd(AdRequest request) { Load(); }
        public void Show()
        {
            if (!loaded) return;
            loaded = false;
            shownCount++;
            if (OnAdClosed != null) OnAdClosed(this, EventArgs.Empty);
        }
        public void Destroy() { destroyed = true; loaded = false; }
    }

    public class RewardBasedVideoAd : FullScreenAd
    {
        public static RewardBasedVideoAd Instance { get; internal set; } = new RewardBasedVideoAd();
        public event EventHandler<Reward> OnAdRewarded;
        public int shownCount;

        public void LoadAd(AdRequest request, string adUnitId) { Load(); }
        /// <summary>Nobody skips here: the video plays to its end and rewards.</summary>
        public void Show()
        {
            if (!loaded) return;
            loaded = false;
            shownCount++;
            if (OnAdRewarded != null) OnAdRewarded(this, new Reward { Type = "hint", Amount = 1 });
        }
    }
}
