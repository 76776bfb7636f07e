/*
 * Lists tires and previews the clicked tire model on the current car. It then either applies the
 * tire or shows Unlock and Buy buttons beside it. Unlocking spends coins, stores a flag for that
 * tire and applies it; the selection itself is not stored here.
 */
using UnityEngine;

public class TireMenu : MonoBehaviour
{
    public TireOne[] allTires;
    public GameObject UnlockBT;
    public GameObject BuyBT;
    public int SelectedTire;

    void OnEnable()
    {
        RefreshUI();
    }

    void RefreshUI()
    {
        foreach (TireOne p in allTires)
        {
            p.RefreshUI();
        }
        UnlockBT.SetActive(false);
        BuyBT.SetActive(false);
    }

    public void OnClickTire(int i)
    {
        SelectedTire = i;
        Config.MyGarage.audioClic.Play();
        if (allTires[i].isAvailable())
        {
            UnlockBT.SetActive(false);
            BuyBT.SetActive(false);
            Config.MyGarage.currentCar.SetNewTire(allTires[SelectedTire].ID, true);
        }
        else
        {
            // Both buttons keep their x position and take the clicked tire's y, so they line up
            // with that row.
            RectTransform UnlockTf = UnlockBT.GetComponent<RectTransform>();
            Vector3 UnlockPos = UnlockTf.position;
            UnlockPos.y = allTires[i].GetComponent<RectTransform>().position.y;
            UnlockTf.position = UnlockPos;
            UnlockBT.SetActive(true);

            RectTransform BuyTf = BuyBT.GetComponent<RectTransform>();
            Vector3 BuyPos = BuyTf.position;
            BuyPos.y = allTires[i].GetComponent<RectTransform>().position.y;
            BuyTf.position = BuyPos;
            BuyBT.SetActive(true);
            Config.MyGarage.currentCar.ChangeModelTire(allTires[i].ID);
        }
    }

    /// <summary>
    /// Follows the same flow as plate unlocking: with 1000 coins and a price of 400, 600 remain and
    /// iap-tire{ID} is set to 1. With too few coins, only a message appears.
    /// </summary>
    public void OnClickUnlockBT()
    {
        Config.MyGarage.audioClic.Play();
        int price = allTires[SelectedTire].CoinNeeded;
        if (Config.COINS >= price)
        {
            Config.COINS -= price;
            Config.MyGarage.RefreshCoins();
            PlayerPrefs.SetInt("coins", Config.COINS);
            allTires[SelectedTire].RefreshUI();
            PlayerPrefs.SetInt("iap-tire" + allTires[SelectedTire].ID.ToString(), 1);
            PlayerPrefs.Save();
            UnlockBT.SetActive(false);
            BuyBT.SetActive(false);
            RefreshUI();
            Config.MyGarage.currentCar.SetNewTire(allTires[SelectedTire].ID, false);
            Config.MyGarage.showToast("Tire unlocked !");
        }
        else
        {
            Config.MyGarage.showToast("You have not enough Coins");
        }
    }
}
