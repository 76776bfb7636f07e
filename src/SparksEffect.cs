/*
 * Plays or stops the attached AudioSource when ActiveSparks or DesactiveSparks is called.
 */
using UnityEngine;

public class SparksEffect : MonoBehaviour
{
	private void Awake()
	{
	}

	public void ActiveSparks()
	{
		GetComponent<AudioSource>().Play();
	}

	public void DesactiveSparks()
	{
		GetComponent<AudioSource>().Stop();
	}
}
