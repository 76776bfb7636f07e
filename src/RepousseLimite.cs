/*
 * Pushes the object named Player while a layer 8 collider stays inside this trigger, as an
 * acceleration of X and Z scaled by force.
 */
using UnityEngine;

public class RepousseLimite : MonoBehaviour
{
	public int X;

	public int Z;

	public float force;

	public bool activeRepousse;

	private Rigidbody myPlayer;

	private void Start()
	{
		myPlayer = GameObject.Find("Player").GetComponent<Rigidbody>();
	}

	private void FixedUpdate()
	{
		if (activeRepousse)
		{
			myPlayer.GetComponent<Rigidbody>().AddForce(X * force, 0f, Z * force, ForceMode.Acceleration);
			// Clearing the flag means a later step pushes only if OnTriggerStay sets it again.
			activeRepousse = false;
		}
	}

	private void OnTriggerStay(Collider other)
	{
		if (other.gameObject.layer == 8)
		{
			activeRepousse = true;
		}
	}
}
