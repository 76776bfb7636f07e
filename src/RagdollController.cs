/*
 * On the character's animator: the death. The animator stops, the body parts fall freely, the
 * character leaves the car, the camera follows the hips and the blood controller cries.
 */
using UnityEngine;

public class RagdollController : MonoBehaviour
{
	[HideInInspector]
	public Character character;
	public Transform Hips;

	public void EnableRagdoll()
	{
		GetComponent<Animator>().enabled = false;
		foreach (Rigidbody part in GetComponentsInChildren<Rigidbody>())
		{
			part.isKinematic = false;
		}
		character.followPhysics = false;
		character.canControl = false;
		character.transform.SetParent(character.originalParent);
		Camera.main.GetComponent<CameraMove>().ChangeControlFocus(Config.PlayerControlEnum.Ragdoll, false);
		Config.MyBlood.GoDeath();
	}
}
