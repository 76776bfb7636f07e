/*
 * Registers this object's AudioSource as the shared click sound in Awake, before other scripts'
 * Start runs.
 */
using UnityEngine;

public class AudioClic : MonoBehaviour {

	void Awake () {
		Config.MyAudioClic = GetComponent<AudioSource>();
	}

}
