/*
 * Lists license plates and previews the clicked one on the garage car. It then either equips the
 * plate or offers to unlock it for coins. Each time the menu is enabled, every plate's price
 * display is refreshed and both purchase buttons are hidden.
 */
using UnityEngine;

public class PlateMenu : MonoBehaviour {

    public PlateOne[] allPlates;
    public GameObject UnlockBT;
    public GameObject BuyBT;
    public int SelectedPlate;

    void OnEnable()
    {
        RefreshUI();
    }

    void RefreshUI()
    {
        foreach (PlateOne p in allPlates)
        {
            p.RefreshUI();
        }
        UnlockBT.SetActive(false);
        BuyBT.SetActive(false);
    }

    /// <summary>
    /// The clicked plate is always previewed. Only an available plate is saved; otherwise the
    /// purchase buttons are shown.
    /// </summary>
    public void OnClickPlate(int i)
    {
        SelectedPlate = i;
        Config.MyGarage.audioClic.Play();
        if (allPlates[i].isAvailable())
        {
            UnlockBT.SetActive(false);
            BuyBT.SetActive(false);
            Config.MyGarage.ChangePlate(allPlates[SelectedPlate].ID);
            SavePlate();
        }
        else
        {
            UnlockBT.SetActive(true);
            BuyBT.SetActive(true);
            Config.MyGarage.ChangePlate(allPlates[SelectedPlate].ID);
        }
    }

    /// <summary>
    /// Coins are deducted and saved, the plate is flagged under iap-plate{ID}, and it is then saved
    /// as the selection. With 500 coins and a price of 300, 200 remain; with too few coins, only a
    /// message appears.
    /// </summary>
    public void OnClickUnlockBT()
    {
        Config.MyGarage.audioClic.Play();
        int price = allPlates[SelectedPlate].CoinNeeded;
        if (Config.COINS >= price)
        {
            Config.COINS -= price;
            Config.MyGarage.RefreshCoins();
            PlayerPrefs.SetInt("coins", Config.COINS);
            allPlates[SelectedPlate].RefreshUI();
            PlayerPrefs.SetInt("iap-plate" + allPlates[SelectedPlate].ID.ToString(), 1);
            PlayerPrefs.Save();
            UnlockBT.SetActive(false);
            BuyBT.SetActive(false);
            RefreshUI();
            SavePlate();
            Config.MyGarage.showToast("License plate unlocked !");
        }
        else {
            Config.MyGarage.showToast("You have not enough Coins");
        }

    }

    /// <summary>
    /// Stores the index into allPlates, not the plate's ID.
    /// </summary>
    void SavePlate()
    {
        PlayerPrefs.SetInt("plate", SelectedPlate);
        PlayerPrefs.Save();
    }


}
