/*
 * Scrolls this renderer's own material copy vertically at Speed.x per second and wraps the offset
 * to zero past 1.
 */
using UnityEngine;

public class TextureAnimatorCascade : MonoBehaviour
{
	public Vector2 Speed;

	public int frameSkip;

	private int frameCounter;

	private Vector2 curPos = Vector2.zero;

	private Material _material;

	private void Start()
	{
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
		// Only this frame's deltaTime is added after skipping, so a frameSkip of 3 scrolls at
		// roughly a third of Speed.x.
		curPos.y += Time.deltaTime * Speed.x;
		if (curPos.y > 1f)
		{
			curPos.y = 0f;
		}
		_material.mainTextureOffset = curPos;
	}
}
