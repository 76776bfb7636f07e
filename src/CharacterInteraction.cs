/*
 * Getting into and out of the car. Starting walks the character, without player control, to the
 * spot by the car's door, then asks the animator for the get-in animation; the animation's events
 * play the door sound and seat the character, and the camera then gives the car's controls to the
 * player. Interrupting cancels the walk, or, when seated, starts the get-out animation, whose last
 * event gives the control back to the character on foot.
 */
using UnityEngine;

public class CharacterInteraction : MonoBehaviour
{
	[HideInInspector]
	public Character character;
	public AudioSource audioInteraction;
	public bool haveToSmoothRotate;
	// Set by MissionSmash: walk into the car as soon as the controls come back (step 5).
	public bool ForceGetInCar;
	public float smoothRotateDistance = 1.5f;
	public float arriveDistance = 0.3f;

	// 0 on foot, 1 walking to the door, 2 getting in, 3 seated, 4 getting out.
	public int interactionStep;

	void Update()
	{
		if (ForceGetInCar && Config.Step == 5 && interactionStep == 0)
		{
			StartGoToInteraction();
		}
		if (interactionStep != 1)
		{
			return;
		}
		Vector3 toDoor = DoorPosition() - transform.position;
		toDoor.y = 0f;
		character.moveTarget = DoorPosition();
		haveToSmoothRotate = toDoor.magnitude < smoothRotateDistance;
		if (toDoor.magnitude < arriveDistance)
		{
			interactionStep = 2;
			haveToSmoothRotate = false;
			character.followPhysics = false;
			character.StopCharacter();
			GetComponent<Rigidbody>().velocity = Vector3.zero;
			character.animator.SetTrigger("GetIn");
		}
	}

	Vector3 DoorPosition()
	{
		return Config.MyPlayer.interactionCar.interactionStartCollider.transform.position;
	}

	public void StartGoToInteraction()
	{
		if (interactionStep != 0 || !(ForceGetInCar || Config.MyPlayer.interactionCar.characterInZone))
		{
			return;
		}
		ForceGetInCar = false;
		interactionStep = 1;
		character.canControl = false;
		character.followPhysics = true;
		character.InputReset();
		Config.AllControl.SetActive(false);
		Config.MyManageDialog.GetInOutCarUI(0);
	}

	public void InterruptInteraction()
	{
		if (interactionStep == 1)
		{
			interactionStep = 0;
			haveToSmoothRotate = false;
			character.canControl = true;
			character.StopCharacter();
			Config.AllControl.SetActive(true);
		}
		else if (interactionStep == 3)
		{
			interactionStep = 4;
			Camera.main.GetComponent<CameraMove>().ChangeControlFocus(Config.PlayerControlEnum.Character, false);
			character.animator.SetTrigger("GetOut");
		}
	}

	// Animation events, forwarded by AnimatorEvents.
	public void PlayInteractionAudio()
	{
		audioInteraction.Play();
	}

	public void StartInteraction()
	{
		interactionStep = 3;
		GetComponent<Rigidbody>().isKinematic = true;
		transform.SetParent(Config.MyPlayer.interactionCar.seat, false);
		transform.localPosition = Vector3.zero;
		transform.localRotation = Quaternion.identity;
		Camera.main.GetComponent<CameraMove>().ChangeControlFocus(Config.PlayerControlEnum.Car, true);
		Config.Step = 1;
	}

	public void RetrieveControlToCharacter()
	{
		interactionStep = 0;
		transform.SetParent(character.originalParent);
		transform.position = DoorPosition();
		GetComponent<Rigidbody>().isKinematic = false;
		character.followPhysics = true;
		character.canControl = true;
		Config.AllControl.SetActive(true);
		Config.Step = 5;
	}
}
