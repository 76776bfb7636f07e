/*
 * A MonoBehaviour with no fields or behaviour beyond an empty constructor.
 */
using UnityEngine;
using UnityEngine.UI;

public class IASPerso : MonoBehaviour {

	public IASPerso() {
	}
}
