/*
 * Calls CarPhysics.FailedWater when a layer 8 collider tagged TopWater enters, only at Config.Step
 * 1 or 5 and unless the child WaterExcept is set.
 */
using UnityEngine;

public class WaterTop : MonoBehaviour
{
	private WaterExcept myTunnel;

	private void Awake()
	{
		myTunnel = GetComponentInChildren<WaterExcept>();
	}

	private void OnTriggerEnter(Collider check)
	{
		if (Config.Step != 1 && Config.Step != 5)
		{
			return;
		}
		if (myTunnel && myTunnel.exceptWater)
		{
			return;
		}
		if (check.gameObject.layer == 8 && check.CompareTag("TopWater"))
		{
			Config.MyPlayer.GetComponent<CarPhysics>().FailedWater();
		}
	}
}
