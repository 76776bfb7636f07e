/*
 * Turns off the renderer in Awake, so the object stays active but invisible.
 */
using UnityEngine;

public class HideAwake : MonoBehaviour
{
	private void Awake()
	{
		GetComponent<Renderer>().enabled = false;
	}
}
