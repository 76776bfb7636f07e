/*
 * Spins up to three transforms each frame. transform1 and transform3 turn about local Y at 200
 * degrees per second times CoefPale1, and transform2 turns the negative way about local Z at 300
 * times CoefPale2.
 */
using UnityEngine;

public class RotateHeliMenu : MonoBehaviour
{
	private float rotateDegree1;

	private float rotateDegree2;

	private float rotateDegree3;

	private float RotarSpeed1 = 200f;

	private float RotarSpeed2 = 300f;

	public float CoefPale1 = 1f;

	public float CoefPale2 = 1f;

	private Vector3 OriginalRotate1;

	private Vector3 OriginalRotate2;

	/// <summary>
	/// transform3 is driven from zero angles rather than its own start, so its X and Z become zero.
	/// </summary>
	private Vector3 OriginalRotate3 = Vector3.zero;

	public Transform transform1;

	public Transform transform2;

	public Transform transform3;

	private void Start()
	{
		OriginalRotate1 = transform1.localEulerAngles;
		OriginalRotate2 = transform2.localEulerAngles;
		rotateDegree1 = OriginalRotate1.y;
		rotateDegree3 = OriginalRotate3.y;
	}

	private void Update()
	{
		rotateDegree1 += RotarSpeed1 * Time.deltaTime * CoefPale1;
		// Subtracting 360 keeps each accumulated angle bounded, and Quaternion.Euler accepts any
		// value.
		if (rotateDegree1 > 360f)
		{
			rotateDegree1 -= 360f;
		}
		rotateDegree2 += RotarSpeed2 * Time.deltaTime * CoefPale2;
		if (rotateDegree2 > 360f)
		{
			rotateDegree2 -= 360f;
		}
		rotateDegree3 += RotarSpeed1 * Time.deltaTime * CoefPale1;
		if (rotateDegree3 > 360f)
		{
			rotateDegree3 -= 360f;
		}
		transform1.localRotation = Quaternion.Euler(OriginalRotate1.x, rotateDegree1, OriginalRotate1.z);
		// transform2 keeps its starting X and Y, but its Z is replaced by the negated angle, which
		// starts at zero.
		transform2.localRotation = Quaternion.Euler(OriginalRotate2.x, OriginalRotate2.y, -rotateDegree2);
		// transform3 is optional, and an unassigned one is skipped.
		if (transform3)
		{
			transform3.localRotation = Quaternion.Euler(OriginalRotate3.x, rotateDegree3, OriginalRotate3.z);
		}
	}
}
