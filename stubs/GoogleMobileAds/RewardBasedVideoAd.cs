// Stand-in for the Google Mobile Ads plugin's members missing from src/GoogleMobileAds (MobileAds, AdRequest, RewardBasedVideoAd,
// Reward, CustomNativeEventArgs): an ad loads, shows, rewards and closes on the frame loop.
using System;

namespace GoogleMobileAds.Api
{
    public static class MobileAds
    {
        public static void Initialize(string appId) { }
    }

    public class AdRequest
    {
        public class Builder
        {
            public AdRequest Build() => new AdRequest();
        }
    }

    public class Reward : EventArgs
    {
        public string Type { get; set; }
        public double Amount { get; set; }
    }

    public class CustomNativeEventArgs : EventArgs { }

    public class RewardBasedVideoAd
    {
        public static RewardBasedVideoAd Instance { get; private set; } = new RewardBasedVideoAd();

        public event EventHandler<EventArgs> OnAdLoaded, OnAdOpening, OnAdStarted, OnAdClosed, OnAdLeavingApplication;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<Reward> OnAdRewarded;

        bool loaded;

        internal static void Reset() => Instance = new RewardBasedVideoAd();

        public void LoadAd(AdRequest request, string adUnitId) =>
            PluginLoop.After(1, () => { loaded = true; OnAdLoaded?.Invoke(this, EventArgs.Empty); });

        public bool IsLoaded() => loaded;

        // The video plays over one frame: opening and started, then the reward and the close.
        public void Show()
        {
            if (!loaded) return;
            loaded = false;
            PluginLoop.After(1, () => OnAdOpening?.Invoke(this, EventArgs.Empty));
            PluginLoop.After(1, () => OnAdStarted?.Invoke(this, EventArgs.Empty));
            PluginLoop.After(2, () => OnAdRewarded?.Invoke(this, new Reward { Type = "coins", Amount = 10 }));
            PluginLoop.After(2, () => OnAdClosed?.Invoke(this, EventArgs.Empty));
        }
    }
}
