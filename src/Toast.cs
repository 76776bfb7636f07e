/*
 * Registers as Config.myToast; showToast shows a message for four seconds, Update hides it, and a
 * new call restarts the timer.
 */
using UnityEngine;
using UnityEngine.UI;

public class Toast : MonoBehaviour {

	private Text toastText;
	private float count;

	void Awake() {
		toastText = GetComponentInChildren<Text> ();
		Config.myToast = this;
		gameObject.SetActive (false);
		count = 0;
	}
	void Update() {
		if (count > 0) {
			count -= Time.deltaTime;
			if (count <= 0) {
				count = 0;
				gameObject.SetActive (false);
			}
		}
	}

	public void showToast(string msg) {
		count = 4;
		toastText.text = msg;
		gameObject.SetActive (true);
	}
}
