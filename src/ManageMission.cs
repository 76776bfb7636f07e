/*
 * Runs the end and the restart of a race (on the "Missions" object): a loss shows the lost dialog
 * after the fall, a win the win dialog; a retry spends a star to respawn past the first
 * checkpoint unless respawns are unlimited, then restarts the race behind the mission loading
 * dialog.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class ManageMission : MonoBehaviour
{
	void Awake()
	{
		Config.myMissionManager = this;
	}

	public void SpawnCarCP(Transform spawn)
	{
		Transform car = Config.MyPlayer.transform;
		car.position = spawn.position;
		car.rotation = spawn.rotation;
		Rigidbody body = car.GetComponent<Rigidbody>();
		body.velocity = Vector3.zero;
		body.angularVelocity = Vector3.zero;
	}

	bool RaceEnded()
	{
		return Config.Step == 6 || Config.Step == 8 || Config.Step == 9;
	}

	public void LostMission()
	{
		if (RaceEnded())
		{
			return;
		}
		Config.AllControl.SetActive(false);
		Config.Step = 6;
		// LostGui shows the dialog at once after a retry from the pause menu, else after 3 s.
		float wait = Config.LostDirectShow ? 0f : 3f;
		Config.MyManageDialog.myLostGui.showLost(true, 0);
		Invoke("LostDialogShown", wait);
	}

	void LostDialogShown()
	{
		Config.Step = 8;
	}

	public void WinMission()
	{
		if (RaceEnded())
		{
			return;
		}
		Config.AllControl.SetActive(false);
		Config.Step = 9;
		Camera.main.GetComponent<CameraMove>().SetWinningCam();
		Config.MyManageDialog.myLostGui.showLost(true, 1);
	}

	public void RetryMission(int cp)
	{
		LostGui lostGui = Config.MyManageDialog.myLostGui;
		if (cp > 1 && !Config.UNLIMITEDRESPAWN)
		{
			if (Config.STARS <= 0)
			{
				lostGui.goBuy.SetActive(true);
				lostGui.btRespawn.interactable = false;
				return;
			}
			Config.STARS--;
			PlayerPrefs.SetInt("stars", Config.STARS);
			PlayerPrefs.Save();
		}
		CancelInvoke();
		Config.MyManageDialog.myLoadingGui.showLoadingMission(true);
		// A character still seated in the car goes back under its own root, which the restart replaces.
		if (Config.MyCharacter)
		{
			Config.MyCharacter.transform.SetParent(Config.MyCharacter.originalParent);
		}
		Config.MySmash.ResetRace(cp);
		Config.MySmash.RetryStartRace();
	}

	public void OnClickGoMenu()
	{
		SceneManager.LoadScene("Garage");
	}
}
