/*
 * Destroys its game object 1.8 seconds after Start, so each instance is short-lived.
 */
using UnityEngine;

public class NoFuel : MonoBehaviour
{
	private void Start()
	{
		Destroy(gameObject, 1.8f);
	}
}
