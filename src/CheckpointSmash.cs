/*
 * One checkpoint of the race: its number (1-based), where the car respawns, its speed limit
 * (0 keeps the default), whether nitro is forbidden up to it and the coins it gives. The car
 * (layer 8) entering its trigger while it is the current checkpoint of a running race scores it.
 */
using UnityEngine;

public class CheckpointSmash : MonoBehaviour
{
	public int CP;
	public Transform Spawn;
	public float MaxSpeed;
	public bool NoNos;
	public int Coins;
	public GameObject Gate;
	public GameObject[] HideObjects;
	public GameObject[] HideObjectsPersistOneMoreCP;

	public void SetActive(bool yes)
	{
		Gate.SetActive(yes);
	}

	public void ActiveHideObject(bool yes)
	{
		foreach (GameObject item in HideObjects)
		{
			item.SetActive(yes);
		}
	}

	public void ActiveHideObjectPersistOneMoreCP(bool yes)
	{
		foreach (GameObject item in HideObjectsPersistOneMoreCP)
		{
			item.SetActive(yes);
		}
	}

	void OnTriggerEnter(Collider check)
	{
		if (check.gameObject.layer == 8 && Config.MySmash.CurrentCheck == this && Config.MissionStep == 1)
		{
			Config.MySmash.GetCheckpoint(this);
		}
	}
}
