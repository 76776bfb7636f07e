/*
 * The car's get-in zone: the spot by the door where the character starts getting in, the seat,
 * and whether the character stands in the zone, which shows the get-in button.
 */
using UnityEngine;

public class InteractionCar : MonoBehaviour
{
	public Collider interactionStartCollider;
	public Transform seat;
	public bool characterInZone;

	void OnTriggerEnter(Collider check)
	{
		if (check.GetComponent<Character>())
		{
			characterInZone = true;
			if (Config.PlayerControl == Config.PlayerControlEnum.Character)
			{
				Config.MyManageDialog.GetInOutCarUI(1);
			}
		}
	}

	void OnTriggerExit(Collider check)
	{
		if (check.GetComponent<Character>())
		{
			characterInZone = false;
			Config.MyManageDialog.GetInOutCarUI(0);
		}
	}
}
