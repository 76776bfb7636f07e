/*
 * Lets the player pick background music from a row of MusicOne plates: free or bought plates play
 * and are saved, while locked ones play a preview and show unlock and buy buttons beside them.
 * Unlocking spends coins, records the purchase under the plate's ID and saves the selection.
 */
using UnityEngine;
using UnityEngine.UI;

public class MusicMenu : MonoBehaviour {
	public MusicOne[] allPlates;
	public AudioSource audioMusic;
	public int SelectedPlate = 0;

	public GameObject UnlockBT;
	public GameObject BuyBT;

	void OnEnable() {
		RefreshUI ();
		ChangeMusic (PlayerPrefs.GetInt ("musiccar", 0));
	}

	void RefreshUI() {
		foreach (MusicOne eachP in allPlates) {
			eachP.RefreshUI ();
		}
		UnlockBT.SetActive (false);
		BuyBT.SetActive (false);
	}

	public void OnClickPlate(int i) {
		SelectedPlate = i;
		Config.MyGarage.audioClic.Play ();
		if (allPlates [i].isAvailable ()) {
			UnlockBT.SetActive (false);
			BuyBT.SetActive (false);
			ChangeMusic (allPlates[SelectedPlate].ID);
			SavePlate (); 
		} else {
			// put the unlock button
			UnlockBT.SetActive (true);
			BuyBT.SetActive (true);
			// Both buttons keep their own x and take the clicked plate's y, so they line up with
			// that plate.
			Vector3 _pos = UnlockBT.GetComponent<RectTransform> ().position;
			Vector3 _posp = allPlates[i].GetComponent<RectTransform> ().position;
			_pos.y = _posp.y;
			UnlockBT.GetComponent<RectTransform> ().position = _pos;


			_pos = BuyBT.GetComponent<RectTransform> ().position;
			_pos.y = allPlates[i].GetComponent<RectTransform> ().position.y;
			BuyBT.GetComponent<RectTransform> ().position = _pos;

			// A locked plate still plays, but SavePlate is not called, so the saved choice is
			// unchanged.
			ChangeMusic (allPlates[SelectedPlate].ID);
		}
	}

	public void OnClickUnlockBT() {
		Config.MyGarage.audioClic.Play ();
		int price = allPlates [SelectedPlate].CoinNeeded;
		if (Config.COINS >= price ) {
			Config.COINS -= price;
			Config.MyGarage.RefreshCoins ();
			PlayerPrefs.SetInt("coins", Config.COINS);
			allPlates[SelectedPlate].RefreshUI();
			PlayerPrefs.SetInt ("iap-musiccar" + allPlates[SelectedPlate].ID.ToString(), 1);
			PlayerPrefs.Save ();
			UnlockBT.SetActive (false);
			BuyBT.SetActive (false);
			RefreshUI ();
			SavePlate ();
			Config.MyGarage.showToast ("Music unlocked !");
		} else {
			Config.MyGarage.showToast ("You have not enough Coins");
		}
	}
	void SavePlate() {
		PlayerPrefs.SetInt ("musiccar", SelectedPlate);
		PlayerPrefs.Save ();
	}

	void ChangeMusic(int id) {
		// Ids are clamped to 0 through 5; id 1 stops playback and the others load Resources
		// music/music<id>, so 8 becomes 5 and loads music/music5.
		id = Mathf.Clamp (id, 0, 5);
		if (id != 1) {
			audioMusic.clip = (AudioClip)Resources.Load ("music/music" + id.ToString());
			audioMusic.Play ();
		} else {
			audioMusic.Stop ();
		}
	}
}
