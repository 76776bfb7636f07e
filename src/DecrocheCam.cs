/*
 * A trigger that detaches the camera: where it goes, how fast it follows, for how long and whether
 * time slows meanwhile (read by CarPhysics).
 */
using UnityEngine;

public class DecrocheCam : MonoBehaviour
{
	public Transform DecrochePos;
	public float DecrocheSpeed = 10f;
	public float DecrocheTime = 2f;
	public bool SlowMotion;
}
