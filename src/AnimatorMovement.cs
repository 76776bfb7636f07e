/*
 * On the character's animator: turns the physics body to the character's heading, flattened.
 */
using UnityEngine;

public class AnimatorMovement : MonoBehaviour
{
	[HideInInspector]
	public Character character;
	[HideInInspector]
	public Rigidbody physicsRigidbody;
	[HideInInspector]
	public Transform physicsTransform;

	public void SetPositionRotation()
	{
		Vector3 heading = character.horizontalForward;
		heading.y = 0f;
		if (heading.sqrMagnitude > 0.0001f)
		{
			physicsTransform.rotation = Quaternion.LookRotation(heading);
		}
	}
}
