/*
 * Scrolls this renderer's own material copy horizontally by Speed.x per second and wraps the
 * offset to zero past 1. A positive frameSkip updates it only every frameSkip frames.
 */
using UnityEngine;

public class TextureAnimator : MonoBehaviour
{
	public Vector2 Speed;

	public int frameSkip;

	private int frameCounter;

	private Vector2 curPos = Vector2.zero;

	private Material _material;

	private void Start()
	{
		// The shared offset is reset before the per-object copy is made, so the copy starts at
		// zero.
		GetComponent<Renderer>().sharedMaterial.mainTextureOffset = Vector2.zero;
		_material = GetComponent<Renderer>().material;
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
		curPos.x += Time.deltaTime * Speed.x;
		if (curPos.x > 1f)
		{
			curPos.x = 0f;
		}
		_material.mainTextureOffset = curPos;
	}
}
