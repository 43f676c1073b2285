// Stand-in for the Google Mobile Ads SDK (ads): nothing is fetched or shown; each ad loads at
// once when requested, logs one line of what it shows and raises the events an SDK would.
using System;
using UnityEngine;

namespace GoogleMobileAds.Api {
    public static class MobileAds {
        public static void Initialize(string appId) { Debug.Log("[ads] initialized " + appId); }
    }

    public class AdRequest {
        public class Builder {
            public AdRequest Build() { return new AdRequest(); }
        }
    }

    public class AdSize {
        public static readonly AdSize Banner = new AdSize();
    }

    public class AdFailedToLoadEventArgs : EventArgs {
        public string Message { get; set; }
    }

    public class Reward : EventArgs {
        public string Type { get; set; }
        public double Amount { get; set; }
    }

    public class CustomNativeEventArgs : EventArgs { }

    public class BannerView {
        readonly string unitId;
        readonly AdPosition position;
        public event EventHandler<EventArgs> OnAdLoaded, OnAdOpening, OnAdClosed, OnAdLeavingApplication;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;

        public BannerView(string adUnitId, AdSize adSize, AdPosition position) { unitId = adUnitId; this.position = position; }

        public void LoadAd(AdRequest request) {
            Debug.Log("[ads] banner shown at " + position + ": " + unitId);
            OnAdLoaded?.Invoke(this, EventArgs.Empty);
        }

        public void Destroy() { Debug.Log("[ads] banner destroyed"); }
    }

    public class InterstitialAd {
        readonly string unitId;
        bool loaded;
        public event EventHandler<EventArgs> OnAdLoaded, OnAdOpening, OnAdClosed, OnAdLeavingApplication;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;

        public InterstitialAd(string adUnitId) { unitId = adUnitId; }

        public void LoadAd(AdRequest request) {
            loaded = true;
            Debug.Log("[ads] interstitial loaded: " + unitId);
            OnAdLoaded?.Invoke(this, EventArgs.Empty);
        }

        public bool IsLoaded() { return loaded; }

        public void Show() {
            if (!loaded) return;
            loaded = false;
            Debug.Log("[ads] interstitial shown: " + unitId);
            OnAdOpening?.Invoke(this, EventArgs.Empty);
            OnAdClosed?.Invoke(this, EventArgs.Empty);
        }

        public void Destroy() {
            loaded = false;
            Debug.Log("[ads] interstitial destroyed");
        }
    }

    public class RewardBasedVideoAd {
        static RewardBasedVideoAd instance;
        bool loaded;
        string unitId;
        public event EventHandler<EventArgs> OnAdLoaded, OnAdOpening, OnAdStarted, OnAdClosed, OnAdLeavingApplication;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<Reward> OnAdRewarded;

        public static RewardBasedVideoAd Instance { get { return instance ?? (instance = new RewardBasedVideoAd()); } }

        /// <summary>Host call: forgets the singleton, as a new start of the program.</summary>
        public static void ResetStandIn() { instance = null; }

        public void LoadAd(AdRequest request, string adUnitId) {
            loaded = true;
            unitId = adUnitId;
            Debug.Log("[ads] rewarded video loaded: " + adUnitId);
            OnAdLoaded?.Invoke(this, EventArgs.Empty);
        }

        public bool IsLoaded() { return loaded; }

        /// <summary>
        /// Opening, started, rewarded and closed all fire before Show returns, and the reward is
        /// always one of type second chance. The real SDK raises these events later, as the video
        /// plays and is closed, with the reward set for the ad unit.
        /// </summary>
        public void Show() {
            if (!loaded) return;
            loaded = false;
            Debug.Log("[ads] rewarded video shown: " + unitId);
            OnAdOpening?.Invoke(this, EventArgs.Empty);
            OnAdStarted?.Invoke(this, EventArgs.Empty);
            OnAdRewarded?.Invoke(this, new Reward { Type = "second chance", Amount = 1 });
            OnAdClosed?.Invoke(this, EventArgs.Empty);
        }
    }
}
