/*
 * The in-one-go board: how many players finished the race without falling, out of how many
 * players. This player is counted in once, when finishing in one go the first time (saved as
 * finished_inonego).
 */
using UnityEngine;

public class FinishedLD : MonoBehaviour
{
	public int finishedLD_Finished;
	public int finishedLD_Player;

	void Awake()
	{
		Config.MyFinishedLD = this;
		finishedLD_Player++;
		if (PlayerPrefs.GetInt("finished_inonego", 0) == 1)
		{
			finishedLD_Finished++;
		}
	}

	public void SetNewFinished()
	{
		if (PlayerPrefs.GetInt("finished_inonego", 0) == 1)
		{
			return;
		}
		PlayerPrefs.SetInt("finished_inonego", 1);
		PlayerPrefs.Save();
		finishedLD_Finished++;
	}
}
