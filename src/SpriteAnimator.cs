/*
 * Ping-pongs an Image through allSprite, stepping one frame every TimeInterval seconds and
 * restarting at the first frame whenever it is enabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class SpriteAnimator : MonoBehaviour
{
	public Image myImage;

	public Sprite[] allSprite;

	public float TimeInterval;

	private int sprite;

	private float count;

	private int sens = 1;

	private void OnEnable()
	{
		count = 0f;
		sens = 1;
		sprite = 0;
		myImage.sprite = allSprite[sprite];
	}

	private void Update()
	{
		count += Time.deltaTime;
		if (count >= TimeInterval)
		{
			count = 0f;
			sprite += sens;
			if (sprite >= allSprite.Length || sprite < 0)
			{
				sens = -sens;
				// Stepping two after a reversal avoids showing the end frame twice: with 4
				// sprites, index 4 becomes 2.
				sprite += sens * 2;
			}
			myImage.sprite = allSprite[sprite];
		}
	}
}
