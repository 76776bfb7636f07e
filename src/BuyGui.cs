/*
 * The store dialog: the price of each product of IAPManager, in its order, and the buy buttons,
 * which refresh the coins and respawns shown when a purchase is granted and toast the store's
 * answers on the scene's toast.
 */
using UnityEngine;
using UnityEngine.UI;

public class BuyGui : MonoBehaviour
{
	public Text[] textPrices;
	public Text textCoins;
	public Text textRespawn;

	public void showBuy()
	{
		Config.MyIAP.ShowBuy();
		for (int i = 0; i < textPrices.Length && i < Config.MyIAP.allCProducts.Count; i++)
		{
			textPrices[i].text = Config.MyIAP.allCProducts[i].Price;
		}
		RefreshMoney();
	}

	public void OnClickBuy(string productID)
	{
		Config.MyIAP.GoBuy(productID, RefreshMoney, ShowToast);
	}

	void RefreshMoney()
	{
		textCoins.text = Utils.FormatSpaceNumber(Config.COINS);
		textRespawn.text = Config.UNLIMITEDRESPAWN ? "无限" : Utils.FormatSpaceNumber(Config.STARS);
	}

	void ShowToast(string msg)
	{
		if (Config.MyGarage)
		{
			Config.MyGarage.showToast(msg);
		}
		else
		{
			Config.myToast.showToast(msg);
		}
	}
}
