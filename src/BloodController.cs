/*
 * Plays a hurt cry once when the character dies, then impact sounds with blood for ragdoll hits.
 * It registers itself globally and stays disabled until GoDeath, so Update only counts down the
 * hit-sound cooldown after death.
 */
using UnityEngine;

public class BloodController : MonoBehaviour {

	public AudioClip[] audioHurtM;
	public AudioClip[] audioHurtF;
	public AudioClip[] audioHit;
	public GameObject effectBlood;

	public bool isMale = true;
	AudioSource myAudio;
	bool isDead;
	// Use this for initialization
	void Awake () 
	{
		Config.MyBlood = this;
		myAudio = GetComponent<AudioSource>();
		enabled = false;
	}

	float waitNextSound;
	void Update () 
	{
		if(waitNextSound > 0)
		{
			waitNextSound -= Time.deltaTime;
		}
	}

	public void GoDeath()
	{
		// Repeated death calls are ignored, so the hurt cry plays once.
		if(isDead){return;}
		enabled = true;
		isDead = true;
		PlayHurt ();
	}



	void PlayHurt()
	{
		if(isMale)
		{
			myAudio.clip = audioHurtM[Utils.nbRandom(audioHurtM.Length)];
		}else
		{
			myAudio.clip = audioHurtF[Utils.nbRandom(audioHurtF.Length)];
		}
		myAudio.Play ();
	}

	void PlayHit()
	{
		myAudio.clip = audioHit[Utils.nbRandom(audioHit.Length)];
		myAudio.Play ();
	}

	public void GetColisionFromPart(Vector3 pos, float velocity)
	{
		// Hits count only after death, at least 0.3 s apart, at relative speed 4 or more; e.g. a
		// 3.5 impact is ignored.
		if(!isDead || waitNextSound > 0 || velocity < 4){return;}
		waitNextSound = 0.3F;
		PlayHit ();
		Instantiate (effectBlood,pos+Vector3.up*0.3F,Quaternion.identity);
	}
}
