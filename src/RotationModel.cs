/*
 * Rotates the object about direction by speed degrees per second in physics steps. setSpeed sets
 * speed to initSpeed plus an offset, so 200 gives 1000, and setSpeedAbs sets it directly.
 */
using UnityEngine;

public class RotationModel : MonoBehaviour
{
	private Transform thisTransform;

	public Vector3 direction = new Vector3(0f, 1f, 0f);

	public float speed = 1f;

	public float initSpeed = 800f;

	private void Awake()
	{
		thisTransform = transform;
	}

	private void FixedUpdate()
	{
		thisTransform.Rotate(direction, speed * Time.fixedDeltaTime);
	}

	public void setSpeed(float s)
	{
		speed = initSpeed + s;
	}

	public void setSpeedAbs(float s)
	{
		speed = s;
	}
}
