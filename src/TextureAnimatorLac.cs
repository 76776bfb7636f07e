/*
 * Sways the shared material's texture offset on both axes with CosSinFast.Cose of two phases that
 * advance at Speed.x and Speed.y, scaled by Amplitude. Because the material is shared, every
 * renderer that uses it moves together.
 */
using UnityEngine;

public class TextureAnimatorLac : MonoBehaviour
{
	public Vector2 Speed;

	public Vector2 Amplitude;

	public int frameSkip;

	private int frameCounter;

	private Vector2 curPos = Vector2.zero;

	private Material _material;

	public Vector2 curCount = Vector2.zero;

	private void Start()
	{
		_material = GetComponent<Renderer>().sharedMaterial;
		_material.mainTextureOffset = Vector2.zero;
	}

	private void Update()
	{
		frameCounter++;
		if (frameSkip > 0)
		{
			if (frameCounter < frameSkip)
			{
				return;
			}
			frameCounter = 0;
		}
		curCount.x += Time.deltaTime * Speed.x;
		if (curCount.x > Config.TwoPi)
		{
			curCount.x = 0f;
		}
		curCount.y += Time.deltaTime * Speed.y;
		if (curCount.y > Config.TwoPi)
		{
			curCount.y = 0f;
		}
		// Each offset is rebuilt from its phase rather than accumulated, so it never drifts.
		curPos.x = CosSinFast.Cose(curCount.x) * Amplitude.x;
		curPos.y = CosSinFast.Cose(curCount.y) * Amplitude.y;
		_material.mainTextureOffset = curPos;
	}
}
