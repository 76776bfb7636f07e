/*
 * Sets the engine's quality level from 0 (lowest) to 1 (highest); at start it applies the saved
 * Config.Quality (-1 low, 0 medium, 1 high) as the pause menu maps it.
 */
using UnityEngine;

public class ManageQuality : MonoBehaviour
{
	void Start()
	{
		SetQuality((Config.Quality + 1) / 2f);
	}

	public void SetQuality(float quality)
	{
		QualitySettings.SetQualityLevel(Mathf.RoundToInt(quality * (QualitySettings.names.Length - 1)), true);
	}
}
