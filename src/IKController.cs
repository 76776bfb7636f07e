/*
 * On the character's animator, enabled only while the player controls the character: points the
 * head along the character's heading.
 */
using UnityEngine;

public class IKController : MonoBehaviour
{
	[HideInInspector]
	public Character character;
	public Transform head;

	void LateUpdate()
	{
		if (head && character.horizontalForward.sqrMagnitude > 0.0001f)
		{
			head.rotation = Quaternion.LookRotation(character.horizontalForward);
		}
	}
}
