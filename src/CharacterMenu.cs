/*
 * Drives a character picker: on enable it restores the saved choice, lights the matching dot and
 * applies that character's material, then slider clicks step through allChars behind a timed door
 * animation. Scheduled Invoke calls swap the material, re-enable input and refresh the lock panel
 * once the door has closed. okChar follows the last unlocked character shown, and SetNewCharacter
 * writes only that index back to PlayerPrefs.
 */
using System.Collections.Generic;
using UnityEngine;

public class CharacterMenu : MonoBehaviour {
	public List<UnityEngine.UI.Image> allPoints;
	public Sprite pointOn;
	public Sprite pointOff;
	public int currentChar = 0;
	/// <summary>
	/// Index of the most recent unlocked character shown; locked characters never replace it, so
	/// SetNewCharacter cannot save a locked one.
	/// </summary>
	public int okChar = 0;

	public CharacterInfo[] allChars;

	/// <summary>
	/// Nonzero while a slide transition runs; OnClickSliderChar ignores clicks until ChangeStepBack
	/// resets it.
	/// </summary>
	public int carStep = 0;
	public Renderer myCharR;
	public Animator animDoor;
	public AudioSource audioDoor;
	public Transform doorL;
	public Transform doorR;
	public Renderer buttonElevator;
	public Color colorRed;
	public Color colorGreen;

	public float changeMatTime = 1.0F;
	public float changeSliderTime = 1.0F;

	public GameObject CanvasCharLockedPrice;
	public UnityEngine.UI.Text textPrice;

	void OnEnable() {
		audioDoor.Play ();
		ButtonRed ();
		Invoke ("ButtonGreen", 0.9f);
		currentChar = PlayerPrefs.GetInt("char-id", 0);
		currentChar = Mathf.Clamp(currentChar, 0, 4);
		// Reset before UpdateInfoChar, so if the saved character is locked, 0 stays as the index
		// to save.
		okChar = 0;

		for ( int i = 0; i < allChars.Length; i++) {
			if ( currentChar == i ) {
				allPoints[i].sprite = pointOn;
			} else {
				allPoints[i].sprite = pointOff;
			}
		}
		UpdateInfoChar ();
		ChangeMat ();
	}

	public void SetNewCharacter() {
		PlayerPrefs.SetInt("char-id", okChar);
		PlayerPrefs.Save();
	}

	void ButtonGreen() {
		buttonElevator.material.SetColor ("_TintColor", colorGreen);
	}
	void ButtonRed() {
		buttonElevator.material.SetColor ("_TintColor", colorRed);
	}

	public void OnClickSliderChar(int sens) {
		if (carStep != 0) {
			return;
		}
		Config.MyGarage.audioClic.Play ();
		currentChar += sens;
		// Out-of-range steps are undone and return with no animation: at 0 with sens -1,
		// currentChar becomes -1, is reset to 0, and nothing else runs.
		if (currentChar < 0) {
			currentChar = 0;
			return;
		} else if (currentChar >= allChars.Length) {
			currentChar = (allChars.Length - 1);
			return;
		} else {
			if (allChars [currentChar] != null) {
				carStep = 1;
				allPoints [currentChar].sprite = pointOn;
				// The dot switched off is currentChar - sens, the one just left: with sens +1
				// moving from 2 to 3, dot 2 goes off.
				allPoints [currentChar - sens].sprite = pointOff;

				animDoor.SetTrigger ("Active");
				audioDoor.Play ();
				ButtonRed ();

				// Invoke finds methods by name, so renaming them means updating these strings; the
				// lock panel is hidden now and re-evaluated after 0.8 s.
				Invoke ("ButtonGreen", 0.9f);
				Invoke ("ChangeMat", changeMatTime);
				Invoke ("ChangeStepBack", changeSliderTime);
				DisableLockUI ();
				Invoke ("UpdateInfoChar", 0.8f);

			}
		}
	}

	void ChangeMat() {
		myCharR.material = allChars [currentChar].BodyTexture;
	}

	void ChangeStepBack() {
		carStep = 0;
	}

	public void OnClickUnlock() {
		if (Config.COINS >= allChars [currentChar].PriceToUnlock) {
			Config.COINS -=  allChars [currentChar].PriceToUnlock;
			Config.MyGarage.RefreshCoins ();
			PlayerPrefs.SetInt ("char-" + allChars [currentChar].ID, 1);
			PlayerPrefs.SetInt ("coins", Config.COINS);
			PlayerPrefs.Save ();
			Config.MyGarage.showToast ("Character unlocked !");
			Config.MyGarage.audioIAP.Play ();
			UpdateInfoChar ();
		} else {
			Config.MyGarage.audioClic.Play ();
			Config.MyGarage.showToast ("You have not enough Coins");
		}
	}

	void UpdateInfoChar() {
		int val = PlayerPrefs.GetInt ("char-" + allChars [currentChar].ID, 0);
		if (allChars [currentChar].PriceToUnlock == 0 || val == 1 || Config.UNLOCKALL) {
			CanvasCharLockedPrice.SetActive (false);
			okChar = currentChar;
		} else {
			CanvasCharLockedPrice.SetActive (true);
			textPrice.text = allChars [currentChar].PriceToUnlock.ToString();
		}
	}
	void DisableLockUI() {
		CanvasCharLockedPrice.SetActive (false);
	}
}
