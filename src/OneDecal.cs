/*
 * On click, passes its ID to the PaintMenu on the object named PAINT.
 */
using UnityEngine;
using UnityEngine.UI;

public class OneDecal : MonoBehaviour {
	public int ID;
	public Image imgDecal;

	public OneDecal() {
	}
	public void OnClickDecal() {
		GameObject.Find ("PAINT").GetComponent<PaintMenu>().SetCurrentDecal(ID);
	}
}
