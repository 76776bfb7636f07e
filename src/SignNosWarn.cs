/*
 * Flashes the assigned material between white for 0.4 seconds and a warning color for 0.25
 * seconds, with two methods invoking each other.
 */
using UnityEngine;

public class SignNosWarn : MonoBehaviour {

	public Material mat;
	private Color colorWarn = new Color(1, 0.9607843f, 0);
	// Use this for initialization
	void Start () {
		ChangeColorWhite ();
	}

	void ChangeColorWhite() {
		mat.color = Color.white;
		Invoke ("ChangeColorWarn", 0.4f);
	}

	void ChangeColorWarn() {
		mat.color = colorWarn;
		Invoke ("ChangeColorWhite", 0.25f);
	}
}
