/*
 * Checks the in-game store, ads and leaderboard through their UI entry points, comparing toast
 * text, Config values and saved preferences. The class is its own purchasing listener, so Paid can
 * build real purchase arguments for ProcessPurchase. Platform and sign-in flags are set before
 * each path to choose between the phone and desktop branches. Scenes.Boot with the same save
 * folder restarts the game, showing which values were written to disk.
 */
using System;
using System.Linq;
using System.Reflection;
using GoogleMobileAds.Api;
using GooglePlayGames;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

public class StoreTests : World, IStoreListener
{
	/// <summary>
	/// Holds the controller from purchasing initialization; Paid reads its products.
	/// </summary>
	IStoreController store;
	void IStoreListener.OnInitialized(IStoreController c, IExtensionProvider e) => store = c;
	void IStoreListener.OnInitializeFailed(InitializationFailureReason r) { }
	PurchaseProcessingResult IStoreListener.ProcessPurchase(PurchaseEventArgs a) => PurchaseProcessingResult.Complete;
	void IStoreListener.OnPurchaseFailed(Product p, PurchaseFailureReason r) { }

	/// <summary>A store product as the store library hands it over, for a granted purchase driven by the test.</summary>
	PurchaseEventArgs Paid(string id)
	{
		// The next line reads store, so this relies on OnInitialized having run by the time
		// Initialize returns.
		UnityPurchasing.Initialize(this, ConfigurationBuilder.Instance(StandardPurchasingModule.Instance()).AddProduct(id, ProductType.Consumable));
		return new PurchaseEventArgs(store.products.WithID(id));
	}

	[Fact]
	public void TheStoreOpensFromTheGarageAndTheLostDialogAndEveryPaymentAnswersUnpaid()
	{
		PlayerPrefs.SetInt("coins", 300);
		Scenes.Load("Garage");
		GarageSmash garage = Config.MyGarage;
		BuyGui buy = garage.CanvasBuy.GetComponent<BuyGui>();
		Button rate = garage.CanvasBuy.GetComponent<BuyMenu>().RatePanel;
		garage.OnClickBuyShow();
		Assert.True(garage.CanvasBuy.activeSelf);
		// Prices and coins are expected to be filled in when the store is shown, and rating stays
		// available until already_rate is saved.
		Assert.Equal(new[] { "$0.99", "$5.99", "$9.99", "$29.99" }, buy.textPrices.Select(t => t.text));
		Assert.Equal("300", buy.textCoins.text);
		Assert.True(rate.interactable);
		buy.OnClickBuy("coins_small");
		// A known product that is not paid shows the failure toast, and an unknown id shows
		// Purchase error; coins stay at 300 in both cases.
		Assert.Equal("购买失败", garage.textToast.text);
		Assert.True(garage.textToast.transform.parent.gameObject.activeSelf);
		buy.OnClickBuy("no_such_product");
		Assert.Equal("Purchase error", garage.textToast.text);
		Assert.Equal(300, Config.COINS);
		garage.OnClickBuyHide();
		PlayerPrefs.SetInt("already_rate", 1);
		garage.OnClickBuyShow();
		Assert.False(rate.interactable);

		Scenes.Load("FreeFlight");
		ManageDialog dialog = Config.MyManageDialog;
		dialog.myLostGui.OnClickBuy();
		Assert.True(dialog.BuyUI.activeSelf && dialog.isBuyDialogDisplayed);
		Assert.Equal("$29.99", dialog.myBuyGui.textPrices[3].text);
		dialog.myBuyGui.OnClickBuy("unlock_all");
		Assert.Equal("购买失败", Config.myToast.GetComponent<Text>().text);
		Assert.True(Config.myToast.gameObject.activeSelf);
		Assert.False(Config.UNLOCKALL || Config.UNLIMITEDRESPAWN);
	}

	[Fact]
	public void AGrantedPurchaseGivesEachMoneyTypeTurnsAdsOffSavesAndRefreshesTheStore()
	{
		PlayerPrefs.SetInt("coins", 300);
		PlayerPrefs.SetInt("stars", 2);
		Scenes.Load("Garage");
		IAPManager iap = Config.MyIAP;
		GarageSmash garage = Config.MyGarage;
		BuyGui buy = garage.CanvasBuy.GetComponent<BuyGui>();
		garage.OnClickBuyShow();
		buy.OnClickBuy("coins_small");
		// NOADS is cleared so the next step can show that a coin purchase turns ads off again.
		Config.NOADS = false;

		iap.OnPaySuccess("coins_small");
		// The small coin pack is expected to add 5000 to the 300 and show it with a space as the
		// thousands separator.
		Assert.Equal(5300, Config.COINS);
		Assert.Equal("5 300", buy.textCoins.text);
		Assert.Contains("5 000", garage.textToast.text);
		Assert.True(Config.NOADS && iap.audioIAP.isPlaying);
		iap.ProcessPurchase(Paid("respawn_pack"));
		// The respawn pack raises stars from 2 to 12; unlimited respawn replaces the count with
		// its own label and leaves UNLOCKALL off.
		Assert.Equal(12, Config.STARS);
		Assert.Equal("12", buy.textRespawn.text);
		iap.OnPaySuccess("unlimited_respawn");
		Assert.True(Config.UNLIMITEDRESPAWN && !Config.UNLOCKALL);
		Assert.Equal("无限", buy.textRespawn.text);
		iap.ProcessPurchase(Paid("unlock_all"));
		Assert.True(Config.UNLOCKALL);
		Assert.Contains("Unlocked Everything", garage.textToast.text);
		iap.ProcessPurchase(Paid("no_such_product"));
		Assert.Equal("Purchase error", garage.textToast.text);
		iap.OnPaySuccess("no_such_product");
		Assert.Equal("购买失败", garage.textToast.text);
		// A failed or unknown purchase is expected to leave the star count unchanged.
		Assert.Equal(12, Config.STARS);

		Scenes.Boot(SaveFolder);
		// Reading the keys after a restart from the same folder shows that every grant was saved.
		Assert.Equal(new[] { 5300, 12, 1, 1, 1 }, new[] { "coins", "stars", "unlimitedrespawn", "unlockall", "noads" }.Select(k => PlayerPrefs.GetInt(k)));
	}

	[Fact]
	public void AdsAreOffByDefaultAndAPhoneAsksForAdsWhileTheDesktopRewardsAtOnce()
	{
		Application.platform = RuntimePlatform.Android;
		Scenes.Load("FreeFlight");
		AdmobController ads = Config.MyAdmob;
		LoadingMissionGui loading = Config.MyManageDialog.myLoadingGui;
		LostGui lost = Config.MyManageDialog.myLostGui;
		// Ads are expected to be off by default, so pressing Go shows no interstitial and leaves
		// time running.
		Assert.True(Config.NOADS);
		loading.showLoadingMission(true);
		Engine.Frame();
		Assert.True(loading.BtGo.activeSelf);
		loading.BtGo.GetComponent<Button>().onClick.Invoke();
		Assert.False(ads.showInterstitial());
		Assert.Equal(1f, Time.timeScale);

		Config.NOADS = false;
		Assert.False(ads.showInterstitial());
		// With ads on, showInterstitial still returns false here, yet the private interstitial
		// object is expected to exist.
		Assert.NotNull(typeof(AdmobController).GetField("interstitial", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(ads));
		int stars = Config.STARS;
		lost.onClick_WatchVideo();
		Assert.Equal("Rewarded video <color=red>not yet available</color>", Config.myToast.GetComponent<Text>().text);
		Assert.Equal(stars, Config.STARS);

		// The video library opens and closes a video: the handlers Awake registered pause and resume the game.
		RewardBasedVideoAd video = RewardBasedVideoAd.Instance;
		// Raises one of the video ad's private events by reflection, as the library would.
		void Fire(string e) => ((Delegate)typeof(RewardBasedVideoAd).GetField(e, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(video)).DynamicInvoke(video, EventArgs.Empty);
		Fire("OnAdOpening");
		Engine.Run(0.05f);
		Assert.True(Time.timeScale == 0f && AudioListener.pause);
		Fire("OnAdClosed");
		Engine.Run(0.05f);
		Assert.True(Time.timeScale == 1f && !AudioListener.pause);

		Application.platform = RuntimePlatform.WindowsPlayer;
		// On the desktop platform the reward is expected at once, adding WatchGetReswpawn stars
		// and saving the new count.
		lost.onClick_WatchVideo();
		Assert.Equal(stars + Config.MySmash.WatchGetReswpawn, Config.STARS);
		Assert.Equal(Config.STARS, PlayerPrefs.GetInt("stars"));
	}

	[Fact]
	public void TheLeaderboardSignsInSubmitsTheTimeReadsTheRankBackAndKeepsAutoLogin()
	{
		Scenes.Load("FreeFlight");
		GPSController gps = Config.MyGPSController;
		LostGui lost = Config.MyManageDialog.myLostGui;
		Assert.False(gps.GPS_AutoLogin);
		PlayGamesPlatform.playerAcceptsSignIn = false;
		lost.onClick_Leaderboard();
		// A refused sign-in is expected to set the failure message, stay logged out and save
		// auto-login as 0.
		Assert.Equal("Authentication Failed", gps.GPS_Msg);
		Assert.False(gps.GPS_IsLogin() || gps.GPS_IsLoging || gps.GPS_AutoLogin);
		Assert.Equal(0, PlayerPrefs.GetInt("gps_autologin", -1));

		PlayGamesPlatform.playerAcceptsSignIn = true;
		lost.onClick_Achivement();
		Assert.True(gps.GPS_IsLogin() && gps.GPS_AutoLogin && !gps.GPS_IsLoging);
		Assert.Equal(0, PlayerPrefs.GetInt("gps_rank"));
		Config.MySmash.currentTime = 95.25f;
		// A submitted time of 95.25 is expected to be saved as the highscore and rank 1 to be read
		// back.
		lost.onClick_HisgscoreBT();
		Assert.Equal("Highscore Submitted !", gps.GPS_Msg);
		Assert.Equal(1, PlayerPrefs.GetInt("gps_rank"));
		Assert.Equal(95.25f, PlayerPrefs.GetFloat("gps_highscore"), 3);

		// After a restart, auto-login is expected to still be on, read from the saved setting.
		Scenes.Boot(SaveFolder);
		Scenes.Load("FreeFlight");
		Assert.True(Config.MyGPSController.GPS_AutoLogin);
	}
}
