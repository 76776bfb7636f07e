/*
 * Sends each collision's first contact point and impact speed to the blood controller.
 */
using UnityEngine;

public class BloodPart : MonoBehaviour {
	void OnCollisionEnter(Collision collision)
	{
		Config.MyBlood.GetColisionFromPart(collision.contacts[0].point, collision.relativeVelocity.magnitude);
	}
}
