/*
 * Animates a shared water material's wave offset, in edit mode too. It scales WaveSpeed by
 * _WaveScale and by time divided by 20, then wraps each component into 0 to 1.
 */
using UnityEngine;

namespace UnityStandardAssets.Water
{
	[ExecuteInEditMode]
	public class WaterBasic : MonoBehaviour
	{
		private void Update()
		{
			Renderer rend = GetComponent<Renderer>();
			if (!rend)
			{
				return;
			}
			Material sharedMaterial = rend.sharedMaterial;
			if (!sharedMaterial)
			{
				return;
			}
			Vector4 waveSpeed = sharedMaterial.GetVector("WaveSpeed");
			float waveScale = sharedMaterial.GetFloat("_WaveScale");
			float t = Time.time / 20f;
			Vector4 offset = waveSpeed * (t * waveScale);
			// Example: speed 2, scale 1 and time 50 give 5, which Repeat wraps to 0.
			Vector4 wrappedOffset = new Vector4(Mathf.Repeat(offset.x, 1f), Mathf.Repeat(offset.y, 1f), Mathf.Repeat(offset.z, 1f), Mathf.Repeat(offset.w, 1f));
			sharedMaterial.SetVector("_WaveOffset", wrappedOffset);
		}
	}
}
