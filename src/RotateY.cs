/*
 * Spins the object about its local Y at 500 degrees per second, because Start overwrites any
 * inspector value of rotationSpeedInit.
 */
using UnityEngine;

public class RotateY : MonoBehaviour
{
	private Transform thisTransform;

	private Vector3 rotation;

	public float rotationSpeedInit = 400f;

	private void Start()
	{
		rotationSpeedInit = 500f;
		rotation = new Vector3(0f, rotationSpeedInit, 0f);
		thisTransform = transform;
	}

	private void Update()
	{
		thisTransform.Rotate(rotation * Time.deltaTime);
	}
}
