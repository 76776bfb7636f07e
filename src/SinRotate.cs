/*
 * Sways the local Y angle around the starting world Y by DistX degrees times CosSinFast.Sine of a
 * phase that advances by HzX each second.
 */
using UnityEngine;

public class SinRotate : MonoBehaviour
{
	private Transform thisTransform;

	public float HzX = 1f;

	public float DistX = 45f;

	private float timeX;

	private float Init;

	private void Start()
	{
		thisTransform = transform;
		Init = transform.eulerAngles.y;
	}

	private void Update()
	{
		timeX += Time.deltaTime * HzX;
		if (timeX > Config.TwoPi)
		{
			// Subtracting TwoPi instead of zeroing keeps the leftover phase.
			timeX -= Config.TwoPi;
		}
		float y = CosSinFast.Sine(timeX) * DistX + Init;
		Vector3 localEulerAngles = thisTransform.localEulerAngles;
		localEulerAngles.y = y;
		thisTransform.localEulerAngles = localEulerAngles;
	}
}
