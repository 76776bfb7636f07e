/*
 * Turns the object about its local X axis at a constant 60 degrees per second, scaled by frame
 * time.
 */
using UnityEngine;

public class RotationWheel : MonoBehaviour
{
	private Transform thisTransform;

	private Vector3 direction = new Vector3(1f, 0f, 0f);

	private float speed = 60f;

	private void Awake()
	{
		thisTransform = transform;
	}

	private void Update()
	{
		thisTransform.Rotate(direction, speed * Time.deltaTime);
	}
}
