/*
 * Keeps a particle and sound effect one unit ahead of Config.MyPlayer along its forward axis every
 * frame. Enabling it starts emission and plays the audio, and disabling it stops emission.
 */
using UnityEngine;

public class FollowPlayer : MonoBehaviour
{
	private void OnEnable()
	{
		GetComponent<ParticleSystem>().EnableEmission(true);
		GetComponent<AudioSource>().Play();
	}

	private void OnDisable()
	{
		GetComponent<ParticleSystem>().EnableEmission(false);
	}

	private void Update()
	{
		transform.position = Config.MyPlayer.transform.position + Config.MyPlayer.transform.forward * 1f;
	}
}
