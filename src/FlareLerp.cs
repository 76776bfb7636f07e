/*
 * Pulses the LensFlare brightness between col1 and col2, driven by CosSinFast.Sine of a phase that
 * advances by Hz each second.
 */
using UnityEngine;

public class FlareLerp : MonoBehaviour
{
	public float col1;

	public float col2;

	public float Hz;

	private LensFlare flare;

	public float Count;

	private void Start()
	{
		flare = GetComponent<LensFlare>();
	}

	private void Update()
	{
		Count += Time.deltaTime * Hz;
		if (Count > Config.TwoPi)
		{
			Count = 0f;
		}
		flare.brightness = Mathf.Lerp(col1, col2, CosSinFast.Sine(Count));
	}
}
