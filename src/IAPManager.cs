/*
 * Holds the product catalogue and turns completed purchases into in-game rewards. Products listed
 * in allCProducts are registered with Unity IAP, and their localized prices are copied back once
 * the store initializes. GoBuy stores the caller's success and message callbacks and hands the
 * purchase to PayHelper, whose result arrives through OnPaySuccess or OnPayFail; Unity IAP results
 * arrive through ProcessPurchase or OnPurchaseFailed. Both success paths grant the reward by
 * MoneyType, set the no-ads flag, save PlayerPrefs, log an analytics event and call the stored
 * success callback.
 */
using UnityEngine;
using UnityEngine.Purchasing;
using System;
using System.Linq;
using System.Collections.Generic;

/// <summary>
/// One sellable item: ID and Type are registered with the store, MoneyType and GiveCoins decide the
/// reward, and Price is filled in at initialization.
/// </summary>
[Serializable]
public class CustomProduct {
	[Header ("CONFIG")]
	public string ID;
	public ProductType Type; 
	public Config.MoneyEnum MoneyType;
	public int GiveCoins;

	[Header ("REALTIME")]
	public string Price;
}

public class IAPManager : MonoBehaviour, IStoreListener {
	/// <summary>
	/// Static, so every IAPManager instance shares one initialized store; IsInitialized needs both
	/// this and the extension provider set.
	/// </summary>
	private static IStoreController m_StoreController;
	private static IExtensionProvider m_StoreExtensionProvider;

	public List<CustomProduct> allCProducts;

	public AudioSource audioIAP;

	/// <summary>
	/// Set by the latest GoBuy and kept afterwards, so later purchase successes and messages go to
	/// that caller's callbacks.
	/// </summary>
	private BuyCallback myBuyCallback;
	private ToastCallback myToastCallback;

	void Awake() {
		Config.MyIAP = this;
		InitializePurchasing();
	}

	public delegate void BuyCallback();
	public delegate void ToastCallback(string msg);


	public void ShowBuy() {
		// Only starts store initialization when it has not happened yet; it opens no UI itself.
		if (!IsInitialized()) {
			InitializePurchasing();
			return;
		}
	}
	public void GoBuy(string productID, BuyCallback buycallback, ToastCallback toastcallback) {
		myBuyCallback = buycallback;
		myToastCallback = toastcallback;
		// SingleOrDefault returns null for an unknown ID and throws if two entries share an ID, so
		// IDs in allCProducts must be unique.
		var defProduct = allCProducts.Where(obj => obj.ID == productID).SingleOrDefault();
		if ( defProduct == null) {
			if (Config.DEBUG) {
				Debug.Log ("IAP - Failed config");
			}
			showInfo ("Purchase error");
			return;
		} else {
			PayHelper.Instance.Buy(productID);
			return;
		}

	}

	public void InitializePurchasing() {
		if (IsInitialized()) {
			return;
		}
		// Initialization is asynchronous: the store answers through OnInitialized or
		// OnInitializeFailed on this listener.
		var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

		foreach(CustomProduct defProduct in allCProducts)  {
			builder.AddProduct(defProduct.ID, defProduct.Type);
		}
		UnityPurchasing.Initialize(this, builder);
	}

	private bool IsInitialized()
	{
		return m_StoreController != null && m_StoreExtensionProvider != null;
	}

	private void BuyProductID(string productID)
	{
		if (IsInitialized())
		{
			Product product = m_StoreController.products.WithID(productID);

			if (product != null && product.availableToPurchase)
			{
				
				m_StoreController.InitiatePurchase(product);
				return;
			} else {
				showInfo ("IAP - Product not available");
				return;
			}
		} else {
			return;
		}
	}

	public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
	{
		if (Config.DEBUG) {
			Debug.Log ("IAP - Initialize OK");
		}
		m_StoreController = controller;
		m_StoreExtensionProvider = extensions;
		foreach(CustomProduct defProduct in allCProducts)  {
			Product _prod = m_StoreController.products.WithID(defProduct.ID);
			// Price stays at its serialized value until this runs, so UI reading it earlier does
			// not get the store's localized string.
			defProduct.Price = _prod.metadata.localizedPriceString;
		}
	}

	public void OnInitializeFailed(InitializationFailureReason error)
	{
	}

	public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args) {
		// Unknown products are still reported Complete, so the store treats them as processed.
		var defProduct = allCProducts.Where(obj => obj.ID == args.purchasedProduct.definition.id).SingleOrDefault();
		if ( defProduct == null) {
			if (Config.DEBUG) {
				Debug.Log ("IAP - Failed config");
			}
			showInfo ("Purchase error");
			return PurchaseProcessingResult.Complete;
		}

		// Respawn purchases add GiveCoins to STARS, and UnlockAll also grants unlimited respawns.
		if (defProduct.MoneyType == Config.MoneyEnum.Coin) {
			showInfo ("Congrats, you've got <color=orange>"+Utils.FormatSpaceNumber(defProduct.GiveCoins)+"</color> Coins !");
			Config.COINS += defProduct.GiveCoins;
			PlayerPrefs.SetInt ("coins", Config.COINS);
		}
		else if (defProduct.MoneyType == Config.MoneyEnum.Respawn) {
			showInfo ("Congrats, you've got <color=orange>"+Utils.FormatSpaceNumber(defProduct.GiveCoins)+"</color> Respawns !");
			Config.STARS += defProduct.GiveCoins;
			PlayerPrefs.SetInt ("stars", Config.STARS);
		}
		else if (defProduct.MoneyType == Config.MoneyEnum.UnlimitedRespawn) {
			showInfo ("You've got <color=orange>Unlimited Respawns</color> !");
			Config.UNLIMITEDRESPAWN = true;
			PlayerPrefs.SetInt ("unlimitedrespawn", 1);
		}
		else if (defProduct.MoneyType == Config.MoneyEnum.UnlockAll) {
			showInfo ("You've <color=orange>Unlocked Everything</color> !");
			Config.UNLOCKALL = true;
			PlayerPrefs.SetInt ("unlockall", 1);

			Config.UNLIMITEDRESPAWN = true;
			PlayerPrefs.SetInt ("unlimitedrespawn", 1);
		}
		// Every recognized purchase, whatever its type, also turns on the no-ads flag.
		Config.NOADS = true;
		PlayerPrefs.SetInt ("noads", 1);
		PlayerPrefs.Save ();
		GoogleAnalytics.Instance.LogEvent ("IAP", "IAP product : " + defProduct.ID, "", 0);
		audioIAP.Play ();
		if ( myBuyCallback != null ) {
			myBuyCallback.Invoke ();
		}
		return PurchaseProcessingResult.Complete;
	}

	public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
	{
		showInfo ("Purchase canceled");
		return;
	}
	/// <summary>
	/// Messages go to the toast callback from the last GoBuy; before any GoBuy they appear only in
	/// the debug log, and only when Config.DEBUG is set.
	/// </summary>
	void showInfo(string msg) {
		if ( myToastCallback != null ) {
			myToastCallback.Invoke (msg);
		}
		if (Config.DEBUG) {
			Debug.Log (msg);
		}
	}

	public void RestorePurchases()
	{
		if (!IsInitialized()) {
			showInfo ("IAP - RestorePurchases failed");
			return;
		}
		// Restore is attempted only on iPhone and macOS players; other platforms just log when
		// debugging.
		if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.OSXPlayer)
		{
			if (Config.DEBUG) {
				Debug.Log("RestorePurchases started ...");
			}
			var apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions> ();
			apple.RestoreTransactions ((result) => {
				if (Config.DEBUG) {
					Debug.Log ("RestorePurchases continuing: " + result + ". If no further messages, no purchases available to restore.");
				}
			});
		}
		else
		{
			if (Config.DEBUG) {
				Debug.Log ("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
			}
		}
	}
	/// <summary>
	/// Applies the same rewards, flags, save and analytics as ProcessPurchase for purchases
	/// completed through PayHelper, with its own toast texts.
	/// </summary>
	public void OnPaySuccess(string productID) {
		var defProduct = allCProducts.Where(obj => obj.ID == productID).SingleOrDefault();
		if ( defProduct == null) {
			showInfo ("购买失败");
			return ;
		}

		if (defProduct.MoneyType == Config.MoneyEnum.Coin) {
			showInfo ("恭喜, 你获得了 <color=orange>"+Utils.FormatSpaceNumber(defProduct.GiveCoins)+"</color> 金币 !");
			Config.COINS += defProduct.GiveCoins;
			PlayerPrefs.SetInt ("coins", Config.COINS);
		}
		else if (defProduct.MoneyType == Config.MoneyEnum.Respawn) {
			showInfo ("恭喜, 你获得了 <color=orange>"+Utils.FormatSpaceNumber(defProduct.GiveCoins)+"</color> 复活 !");
			Config.STARS += defProduct.GiveCoins;
			PlayerPrefs.SetInt ("stars", Config.STARS);
		}
		else if (defProduct.MoneyType == Config.MoneyEnum.UnlimitedRespawn) {
			showInfo ("你获得了 <color=orange>无限复活</color> !");
			Config.UNLIMITEDRESPAWN = true;
			PlayerPrefs.SetInt ("unlimitedrespawn", 1);
		}
		else if (defProduct.MoneyType == Config.MoneyEnum.UnlockAll) {
			showInfo ("你已 <color=orange>解锁所有内容</color> !");
			Config.UNLOCKALL = true;
			PlayerPrefs.SetInt ("unlockall", 1);

			Config.UNLIMITEDRESPAWN = true;
			PlayerPrefs.SetInt ("unlimitedrespawn", 1);
		}
		Config.NOADS = true;
		PlayerPrefs.SetInt ("noads", 1);
		PlayerPrefs.Save ();
		GoogleAnalytics.Instance.LogEvent ("IAP", "IAP product : " + defProduct.ID, "", 0);
		audioIAP.Play ();
		if ( myBuyCallback != null ) {
			myBuyCallback.Invoke ();
		}
	}
	/// <summary>
	/// Only shows a failure message; no state changes.
	/// </summary>
	public void OnPayFail() {
		showInfo ("购买失败");
	}
}
