/*
 * One plate entry: shows its texture and a price that is hidden once the plate is available.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlateOne : MonoBehaviour {

    public int ID;
    public int CoinNeeded;
    public GameObject goPrice;
    public Text txtPrice;
    public Image imagePlate;

    private void Start()
    {
        // ID indexes the garage's plate textures.
        imagePlate.sprite = CreateSpriteFromTexture(Config.MyGarage.texturePlates[ID]);
    }

    private Sprite CreateSpriteFromTexture(Texture tex)
    {
        return Sprite.Create((Texture2D)tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f), 100);
    }


    public void RefreshUI()
    {
        if (isAvailable())
        {
            goPrice.SetActive(false);
        }
        else
        {
            goPrice.SetActive(true);
        }
        txtPrice.text = CoinNeeded.ToString();
    }

    /// <summary>
    /// Available when the plate is free, has been bought under iap-plate{ID}, or everything is
    /// unlocked.
    /// </summary>
    public bool isAvailable()
    {
        if (CoinNeeded == 0 || PlayerPrefs.GetInt("iap-plate" + ID.ToString(),0) != 0 || Config.UNLOCKALL)
        {
            return true;
        }
        else return false;
    }
}
