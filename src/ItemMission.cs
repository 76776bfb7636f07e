/*
 * Drives one mission list entry. SetEnabled unlocks or locks it by toggling the button, the goal
 * texts and the Locked overlay, and SetCurrentMission tints its box green or sets it back to
 * white.
 */
using UnityEngine;
using UnityEngine.UI;

public class ItemMission : MonoBehaviour
{
	public Image star1;

	public Image star2;

	public Image star3;

	public Text nbMission;

	public Text DPGoal;

	public string nbDPGoal;

	public Text DPTile;

	public Image background;

	public Image box;

	public Button bt;

	public GameObject CarDamaged;

	public GameObject Locked;

	public int initMissionId;

	public int spotId;

	public void OnClickBT()
	{
		// A click spawns the Fade resource only while Config.Step is 11, and does nothing
		// otherwise.
		if (Config.Step == 11)
		{
			Instantiate(Resources.Load("Fade"));
		}
	}

	public void SetEnabled(bool yes)
	{
		if (yes)
		{
			bt.interactable = true;
			DPGoal.text = nbDPGoal;
			DPTile.text = "DriftPoint";
			Locked.SetActive(false);
		}
		else
		{
			bt.interactable = false;
			DPGoal.text = string.Empty;
			DPTile.text = string.Empty;
			Locked.SetActive(true);
		}
	}

	public void SetCurrentMission(bool yes)
	{
		if (yes)
		{
			box.color = new Color(0.4f, 1f, 0.4f);
		}
		else
		{
			box.color = Color.white;
		}
	}
}
