/*
 * Opens a door once: the first object on layer 8 or 12 to enter plays the door and lever
 * animations and sounds, then deactivates this trigger.
 */
using UnityEngine;

public class OpenDoor : MonoBehaviour {

	public Animator animLever, animDoor;
	public AudioSource audioLever, audioDoor;

    bool isOpen;
	private void OnTriggerEnter(Collider other)
	{

        if (isOpen)
        {
            return;
        }

		if (other.gameObject.layer == 8 || other.gameObject.layer == 12) {
            isOpen = true;
			SetOpenDoor ();
		} 
	}

	void SetOpenDoor() {

        animDoor.SetTrigger("Active");
        animLever.SetTrigger("Active");
        audioLever.Play();
        audioDoor.Play();
		gameObject.SetActive (false);
	}
}
