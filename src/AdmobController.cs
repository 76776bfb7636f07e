/*
 * Manages a banner, an interstitial and a rewarded video through the Google Mobile Ads SDK, and
 * registers itself in Config.MyAdmob. Every request is built by one helper that adds the test
 * devices and the npa consent extra. Banner and interstitial loads and shows return early while
 * Config.NOADS is true, which Awake sets, but the rewarded video ignores that flag. Off Android
 * and iOS, ad calls do nothing except that a rewarded-video request runs its callback at once.
 * Open and close events pause and resume time and audio one frame later, and each close starts the
 * next load.
 */
using System;
using System.Collections;
using UnityEngine;
using GoogleMobileAds.Api;
using UnityEngine.UI;

public class AdmobController : MonoBehaviour
{
    [Header ("APP NAME")]
    public string appName = "Hoverdroid";
    [Header ("APP ID")]
    public string appId = "ca-app-pub-0000000000000000~0000000000";

    /// <summary>
    /// Ad unit ids for the banner, interstitial and rewarded video, passed as given to the SDK
    /// calls below.
    /// </summary>
    public string adBannerId = "ca-app-pub-0000000000000000/0000000000";
    public string adIntId = "ca-app-pub-0000000000000000/0000000000";
    public string adRewardVideo = "ca-app-pub-0000000000000000/0000000000";

    [Header ("TEST DEVICE")]
    public string deviceTest1 = "00000000000000000000000000000000";
    public string deviceTest2 = "00000000000000000000000000000000";
    public string deviceTest3 = "00000000000000000000000000000000";

    [Header ("CONFIG")]
    public bool loadInterstitialAtStart = true;
    public bool loadRewardVideoAtStart = true;

    public delegate void RewardCallback ();

    /// <summary>
    /// Starts true so the first reloadAd builds a banner; showAd sets it again so the next hideAd
    /// rebuilds the banner instead of reusing the one just shown.
    /// </summary>
    private bool refreshBanner = true;

    private BannerView bannerView;
    private InterstitialAd interstitial;
    private RewardBasedVideoAd rewardBasedVideo;
    /// <summary>
    /// Held between showRewardVideo and the rewarded event; the close handler clears it, so it runs
    /// only if the reward arrives before the close.
    /// </summary>
    private RewardCallback myRewardCallback;

    /// <summary>
    /// Set by reloadAd when the banner is wider than 62.6% of the screen; showAd then refuses to
    /// show the banner.
    /// </summary>
    private bool isMini;

    /// <summary>
    /// NOADS and DEBUG are set before the loads, so with NOADS true the interstitial load returns
    /// at once while the rewarded video still loads. The rewarded video object is the SDK's shared
    /// instance, so its handlers are attached once here rather than on every load.
    /// </summary>
    void Awake ()
    {
        // Set up
        Config.MyAdmob = this;

        // Default admob state
        Config.NOADS = true;

        Config.DEBUG = false;

        rewardBasedVideo = RewardBasedVideoAd.Instance;
        rewardBasedVideo.OnAdRewarded += HandleRewardBasedVideoRewarded;
        rewardBasedVideo.OnAdClosed += HandleRewardBasedVideoClosed;
        rewardBasedVideo.OnAdOpening += HandleRewardBasedVideoOpening;
        if (loadInterstitialAtStart) {
            loadInterstitial ();
        }
        if (loadRewardVideoAtStart) {
            loadRewardVideo ();
        }
    }

    /// <summary>
    /// Builds the request shared by all three ad types. The npa extra is "0" when
    /// Config.AdUnpersonalised is -1 or 0 and "1" for any other value, and under the npa convention
    /// "1" asks for non-personalised ads. The debug line prints PA YES for the personalised case.
    /// </summary>
    private AdRequest CreateGenericRequest ()
    {

        string consent = "1";
        if ((Config.AdUnpersonalised == -1) || (Config.AdUnpersonalised == 0)) {
            consent = "0";
        }

        if (Config.DEBUG) {
            if (consent == "0") {
                Debug.Log ("Admob : PA YES");
            } else {
                Debug.Log ("Admob : PA NO");
            }
        }

        // Create an empty ad request.
        return new AdRequest.Builder ()
            // Add personal ad setting
            .AddTestDevice (deviceTest1)
            .AddTestDevice (deviceTest2)
            .AddTestDevice (deviceTest3)
            .AddExtra ("npa", consent)
            .AddKeyword ("game")
            .SetGender (Gender.Male)
            .Build ();
    }

    public bool isAdMini ()
    {
        return false;
    }

    /// <summary>
    /// Builds a new banner only when none exists or refreshBanner is set. It destroys the old
    /// banner first, then positions the new one and hides it so it stays invisible until showAd.
    /// </summary>
    private void reloadAd ()
    {

        if (Config.NOADS) {
            return;
        }

        if ((Application.platform == RuntimePlatform.Android) ||
            (Application.platform == RuntimePlatform.IPhonePlayer)) {

            if ((bannerView == null) || (refreshBanner)) {
                refreshBanner = false;

                if (bannerView != null) {
                    bannerView.Destroy ();
                }

                // Create a banner.
                bannerView = new BannerView (adBannerId, AdSize.MediumRectangle, AdPosition.TopLeft);

                // Register for ad events.
                bannerView.OnAdFailedToLoad += HandleOnBannerAdFailed;

                // Load a banner ad.
                bannerView.LoadAd (CreateGenericRequest ());

                float w = bannerView.GetWidthInPixels ();
                float h = bannerView.GetHeightInPixels ();

                // A banner wider than 62.6% of the screen width is flagged mini, and showAd then
                // skips it.
                if ((w / Screen.width) > 0.626f) {
                    isMini = true;
                } else {
                    isMini = false;
                }

                // Ratio of pixel width to the ad size's declared width, used to turn the pixel
                // offsets below into the same units as AdSize.MediumRectangle.Width.
                float wMid = w / AdSize.MediumRectangle.Width;

                // Centres the banner within the left 62.5% of the screen and vertically. Example:
                // screen 1920x1080, banner 600x500 px, declared width 300: wMid = 2, x =
                // 0.625*1920/2 - 300 = 300, y = 540 - 250 = 290, giving 150 and 145 after the
                // division.
                float x = 0.625f * Screen.width / 2 - w / 2;
                float y = Screen.height / 2f - h / 2;
                x /= wMid;
                y /= wMid;

                // Offsets are clamped at zero so a banner larger than its area is pinned to the
                // top-left corner rather than placed off screen.
                if (x < 0.0f) {
                    x = 0.0f;
                }
                if (y < 0.0f) {
                    y = 0.0f;
                }

                bannerView.SetPosition (Mathf.RoundToInt (x), Mathf.RoundToInt (y));
                bannerView.Hide ();
            }
        }

        if (Config.DEBUG) {
            Debug.Log ("Admob : Request Banner");
        }
    }

    /// <summary>
    /// Shows the current banner and marks it for rebuild, so the following hideAd replaces it with
    /// a freshly loaded one.
    /// </summary>
    public void showAd ()
    {

        if (Config.NOADS || isMini) {
            return;
        }

        if ((Application.platform == RuntimePlatform.Android) ||
            (Application.platform == RuntimePlatform.IPhonePlayer)) {

            if (bannerView != null) {
                bannerView.Show ();
                refreshBanner = true;
            }
        }

        if (Config.DEBUG) {
            Debug.Log ("Admob : Show Banner");
        }
    }

    /// <summary>
    /// Hides the banner and then calls reloadAd. On mobile this call creates the first banner and
    /// each replacement after a show.
    /// </summary>
    public void hideAd ()
    {

        if ((Application.platform == RuntimePlatform.Android) ||
            (Application.platform == RuntimePlatform.IPhonePlayer)) {

            if (bannerView != null) {
                bannerView.Hide ();
            }

            reloadAd ();
        }

        if (Config.DEBUG) {
            Debug.Log ("Admob : Destroy and Request Banner");
        }
    }

    // --------------------------------- Interstitial ------------------------------- //

    private void loadInterstitial ()
    {
        // Each load destroys any previous interstitial and builds a new one with its own handlers,
        // so handlers never pile up on one object.
        if (Config.NOADS) {
            return;
        }

        if ((Application.platform == RuntimePlatform.Android) ||
            (Application.platform == RuntimePlatform.IPhonePlayer)) {

            if (interstitial != null) {
                interstitial.Destroy ();
            }

            // Create an interstitial.
            interstitial = new InterstitialAd (adIntId);

            // Registers Ad Close and Ad Open handlers.
            interstitial.OnAdClosed += HandleOnInterstitalAdClosed;
            interstitial.OnAdOpening += HandleOnInterstitalAdOpening;

            // Load an interstitial ad
            interstitial.LoadAd (CreateGenericRequest ());
        }

        if (Config.DEBUG) {
            Debug.Log ("Admob : Request Interstitial");
        }
    }

    /// <summary>
    /// Returns true only when a loaded interstitial was actually shown. Otherwise it starts a new
    /// load and returns false so the caller can carry on without an ad.
    /// </summary>
    public bool showInterstitial ()
    {
        if (Config.NOADS) {
            return false;
        }

        bool show = false;

        if (Config.DEBUG) {
            Debug.Log ("Admob : Show Int");
        }

        // show the interstitial
        if ((Application.platform == RuntimePlatform.Android) ||
            (Application.platform == RuntimePlatform.IPhonePlayer)) {

            // if is loaded, we show
            if (interstitial != null && interstitial.IsLoaded ()) {
                // Needs a LoadingAds asset under Resources. Resources.Load returns null when it is
                // missing, and Instantiate then throws before the ad is shown.
                Instantiate (Resources.Load ("LoadingAds"));

                // Flag for other code only; the actual time and audio pause happens in the opening
                // handler.
                Config.PauseBecauseInterstitial = true;
                interstitial.Show ();
                show = true;

            } else {
                // if is not loaded, we load
                loadInterstitial ();
                show = false;
            }
        }

        return show;
    }

    // --------------------------------- RewardVideo ------------------------------- //

    private void loadRewardVideo ()
    {

        if ((Application.platform == RuntimePlatform.Android) ||
            (Application.platform == RuntimePlatform.IPhonePlayer)) {
            // Uses the shared rewarded video instance with the rewarded unit id. This path does
            // not check Config.NOADS.
            rewardBasedVideo.LoadAd (CreateGenericRequest (), adRewardVideo);
        }

        if (Config.DEBUG) {
            Debug.Log ("Admob : Request RewardVideo");
        }
    }

    /// <summary>
    /// On desktop or editor the callback runs immediately, granting the reward without a video. On
    /// mobile the callback is stored and run from the rewarded event. If no video is loaded, a
    /// toast appears when Config.myToast exists, a new load starts and the callback is dropped.
    /// </summary>
    public void showRewardVideo (RewardCallback callbackFinish)
    {

        if (Config.DEBUG) {
            Debug.Log ("Admob : Show RewardVideo");
        }

        if ((Application.platform != RuntimePlatform.Android) && (Application.platform != RuntimePlatform.IPhonePlayer)) {
            myRewardCallback = callbackFinish;
            if (myRewardCallback != null) {
                myRewardCallback.Invoke ();
            }
            myRewardCallback = null;
        } else {
            if (rewardBasedVideo.IsLoaded ()) {
                myRewardCallback = callbackFinish;
                rewardBasedVideo.Show ();
            } else {
                if (Config.myToast) {
                    Config.myToast.showToast ("Rewarded video <color=red>not yet available</color>");
                }
                loadRewardVideo ();
            }
        }
    }

    #region Interstitial callback handlers

    /// <summary>
    /// Resumes time and audio, then builds and loads the next interstitial so a later
    /// showInterstitial can find one ready.
    /// </summary>
    public void HandleOnInterstitalAdClosed (object sender, EventArgs args)
    {

        StartCoroutine (ResumeGame ());

        // We reload the ad for the next show
        loadInterstitial ();

        if (Config.DEBUG) {
            Debug.Log ("Admob : Closed Interstital");
        }
    }

    public void HandleOnInterstitalAdOpening (object sender, EventArgs args)
    {

        StartCoroutine (PauseGame ());

        if (Config.DEBUG) {
            Debug.Log ("Admob : Opening Interstital");
        }
    }

    /// <summary>
    /// Waits one frame, then stops game time and pauses all audio; ResumeGame undoes both the same
    /// way. Because these are coroutines, the handlers can only start them while this component is
    /// active.
    /// </summary>
    IEnumerator PauseGame ()
    {
        yield return null;
        Time.timeScale = 0f;
        AudioListener.pause = true;
    }

    IEnumerator ResumeGame ()
    {
        yield return null;
        Time.timeScale = 1f;
        AudioListener.pause = false;
    }

    #endregion

    #region Banner callback handlers

    /// <summary>
    /// Only logs the failure message. The banner is not retried here; it is rebuilt only by the
    /// next hideAd after a show.
    /// </summary>
    public void HandleOnBannerAdFailed (object sender, AdFailedToLoadEventArgs args)
    {
        Debug.Log ("Admob : " + args.Message);
    }

    #endregion

    #region RewardVideo callback handlers

    /// <summary>
    /// Runs the stored reward callback, which is null if the close event already cleared it.
    /// </summary>
    public void HandleRewardBasedVideoRewarded (object sender, Reward args)
    {
        if (myRewardCallback != null) {
            myRewardCallback.Invoke ();
        }

        if (Config.DEBUG) {
            Debug.Log ("Admob : RewardVideo rewarded OK");
        }
    }

    /// <summary>
    /// After the callback is cleared here, a reward event that arrives later grants nothing. The
    /// next video load starts at once.
    /// </summary>
    public void HandleRewardBasedVideoClosed (object sender, EventArgs args)
    {
        StartCoroutine (ResumeGame ());

        myRewardCallback = null;
        loadRewardVideo ();

        if (Config.DEBUG) {
            Debug.Log ("Admob : Closed Video");
        }
    }

    public void HandleRewardBasedVideoOpening (object sender, EventArgs args)
    {
        StartCoroutine (PauseGame ());

        if (Config.DEBUG) {
            Debug.Log ("Admob : Opening Video");
        }
    }


    #endregion
}
