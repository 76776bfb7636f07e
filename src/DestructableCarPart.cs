/*
 * A body part that CarPhysics can tear off the car; Repare puts it back where it was, without the
 * body and collider that were added to it.
 */
using UnityEngine;

public class DestructableCarPart : MonoBehaviour
{
	public bool isDestroyed;
	public int OneChanceOn = 1;

	Transform originalParent;
	Vector3 originalPosition;
	Quaternion originalRotation;
	int originalLayer;

	void Awake()
	{
		originalParent = transform.parent;
		originalPosition = transform.localPosition;
		originalRotation = transform.localRotation;
		originalLayer = gameObject.layer;
	}

	public void Repare()
	{
		if (!isDestroyed)
		{
			return;
		}
		DestroyImmediate(GetComponent<Rigidbody>());
		DestroyImmediate(GetComponent<BoxCollider>());
		transform.SetParent(originalParent, false);
		transform.localPosition = originalPosition;
		transform.localRotation = originalRotation;
		gameObject.layer = originalLayer;
		isDestroyed = false;
	}
}
