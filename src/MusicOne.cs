/*
 * A music plate counts as available when it is free, when iap-musiccar<ID> is nonzero in
 * PlayerPrefs, or when everything is unlocked; RefreshUI shows either the price or the unlocked
 * marker to match.
 */
using UnityEngine;
using UnityEngine.UI;

public class MusicOne : MonoBehaviour {
	public int ID = 0;
	public int CoinNeeded = 0;
	public GameObject goPrice;
	public GameObject goAir;
	public Text txtPrice;

	public MusicOne() {
	}

	public void RefreshUI() {
		if (isAvailable ()) {
			goPrice.SetActive (false);
			goAir.SetActive (true);
		} else {
			goPrice.SetActive (true);
			goAir.SetActive (false);
		}
		txtPrice.text = CoinNeeded.ToString ();
	}

	public bool isAvailable() {
		if (CoinNeeded == 0 || PlayerPrefs.GetInt ("iap-musiccar" + ID.ToString(), 0) != 0 || Config.UNLOCKALL) {
			return true;
		}
		return false;
		}
}
