// Stand-in for the ad SDKs the game calls: ADHelper, IAS_Manager and GoogleMobileAds.Api (src/AdmobController.cs).
// It is a stand-in written from the game's calls: not the game's logic and not the real libraries.
// No ad ever loads (IsLoaded is false), shows and hides do nothing, and no event ever fires.
using System;

public class ADHelper
{
    private static ADHelper instance;
    public static ADHelper Instance => instance ?? (instance = new ADHelper());
    public void ShowBanner() { }
    public void ShowBanner(string place) { }
    public void CloseBanner() { }
    internal static void ResetStandIn() { instance = null; }
}

public static class IAS_Manager
{
    public static void RefreshBanners(int a, int b) { }
}

namespace GoogleMobileAds.Api
{
    public enum Gender { Unknown, Male, Female }
    public enum AdPosition { Top, Bottom, TopLeft, TopRight, BottomLeft, BottomRight, Center }

    public class AdSize
    {
        public static readonly AdSize Banner = new AdSize(320, 50);
        public static readonly AdSize MediumRectangle = new AdSize(300, 250);
        public int Width { get; }
        public int Height { get; }
        public AdSize(int width, int height) { Width = width; Height = height; }
    }

    public class AdRequest
    {
        public class Builder
        {
            public Builder AddTestDevice(string deviceId) => this;
            public Builder AddExtra(string key, string value) => this;
            public Builder AddKeyword(string keyword) => this;
            public Builder SetGender(Gender gender) => this;
            public AdRequest Build() => new AdRequest();
        }
    }

    public class AdFailedToLoadEventArgs : EventArgs
    {
        public string Message { get; set; }
    }

    public class Reward : EventArgs
    {
        public string Type { get; set; }
    }

    public class BannerView
    {
        private readonly AdSize size;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public BannerView(string adUnitId, AdSize size, AdPosition position) { this.size = size; }
        /// <summary>
        /// The real BannerView fetches an ad here and raises OnAdFailedToLoad when the fetch fails;
        /// this one requests nothing, so that handler is never called.
        /// </summary>
        public void LoadAd(AdRequest request) { }
        public void Show() { }
        public void Hide() { }
        public void Destroy() { }
        public void SetPosition(int x, int y) { }
        // The view's size at one pixel per unit (never loaded, but sized).
        public float GetWidthInPixels() => size.Width;
        public float GetHeightInPixels() => size.Height;
    }

    public class InterstitialAd
    {
        public event EventHandler<EventArgs> OnAdClosed;
        public event EventHandler<EventArgs> OnAdOpening;
        public InterstitialAd(string adUnitId) { }
        public void LoadAd(AdRequest request) { }
        /// <summary>
        /// In the real SDK IsLoaded turns true once a LoadAd request has loaded an ad; here it
        /// stays false whatever was loaded or shown.
        /// </summary>
        public bool IsLoaded() => false;
        public void Show() { }
        public void Destroy() { }
    }

    public class RewardBasedVideoAd
    {
        private static RewardBasedVideoAd instance;
        public static RewardBasedVideoAd Instance => instance ?? (instance = new RewardBasedVideoAd());
        public event EventHandler<Reward> OnAdRewarded;
        public event EventHandler<EventArgs> OnAdClosed;
        public event EventHandler<EventArgs> OnAdOpening;
        public void LoadAd(AdRequest request, string adUnitId) { }
        public bool IsLoaded() => false;
        public void Show() { }
        internal static void ResetStandIn() { instance = null; }
    }
}
