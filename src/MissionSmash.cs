/*
 * Runs a checkpoint race. Awake registers the component as Config.MySmash and chooses the control
 * mode and music. Start resets to checkpoint 1 (CPSpawnCarPos in debug) and runs the retry flow.
 * ResetRace places the car at a checkpoint. GetCheckpoint saves the best checkpoint, the time and
 * the coins to PlayerPrefs, then either advances CurrentCheck or wins on the last checkpoint.
 * Update accumulates race time and drains or refills turbo only while Config.MissionStep and
 * Config.Step are both 1, and SmashUI displays all of it.
 */
using UnityEngine;
using UnityEngine.UI;

public class MissionSmash : MonoBehaviour {

	public Config.PlayerControlEnum startPlayerControl;

	[Header("CONFIG")]
	public CheckpointSmash[] allCheckpoint;
	/// <summary>
	/// Also indexed by CP - 1; one object is instantiated per active checkpoint.
	/// </summary>
	public GameObject[] allAddCP;
	public SmashUI smashUI;
	public Animator animBarrier;
	public GameObject colisionStart;
	public AudioSource audioBonus;
	public AudioSource audioBackground;

	[Header("BALANCE")]
	public int WatchGetReswpawn = 3;
	public int PenalityRespawn = 3;
	public int BonusTimeTime = 5;
	public float SpeedUseNos = 1;
	public float SpeedRecoveryNos = 1.5f;
	/// <summary>
	/// Turbo gauge as a fraction from 0 to 1, mirrored by SmashUI's fill.
	/// </summary>
	public float Nos = 1;
	public int TotalNumberCP = 20;

	[Header("REALTIME")]
	public CheckpointSmash CurrentCheck;
	public CheckpointSmash LastCheck;
	public GameObject goAdditionalCurrentCheck;
	public float currentTime;
	public bool bestCp;
	public bool bestTime;
	public float timeEndCP;

	/// <summary>
	/// InOneGO stays true only while the run has not respawned past checkpoint 1; RS counts the
	/// retries shown in the UI.
	/// </summary>
	public bool InOneGO = true;
	public int RS = 0;


	[Header("DEBUG")]
	public int CPSpawnCarPos = 1;
	public bool ResetPlayerPref;

	private bool isUsingNos;

	private CameraMove myCameraMove;

    private void Awake()
    {
		InOneGO = true;
		RS = 0;
		Config.MySmash = this;
		if (ResetPlayerPref) {
			PlayerPrefs.DeleteAll ();
		}

		if (Config.DEBUG) {
			Config.PlayerControl = startPlayerControl;
		} else {
			Config.PlayerControl = Config.PlayerControlEnum.Character;
		}

		int music_id = PlayerPrefs.GetInt ("musiccar", 0);
		// Clamped to 0..5; id 1 keeps the clip already assigned, and the others load "music/music"
		// plus the id from Resources.
		music_id = Mathf.Clamp (music_id, 0, 5);
		if (music_id != 1) {
			audioBackground.clip = (AudioClip)Resources.Load ("music/music" + music_id);
		}
    }

	void Start () {
		
		myCameraMove = Camera.main.GetComponent<CameraMove>();
		if (Config.DEBUG) {
			ResetRace (CPSpawnCarPos);
		} else {
			ResetRace (1);
		}
		RetryStartRace ();
	}

	/// <summary>
	/// spawnCP is 1-based, e.g. 4 makes CurrentCheck allCheckpoint[3] and LastCheck
	/// allCheckpoint[2]. All checkpoint objects are hidden first, so only the current and previous
	/// ones end up visible.
	/// </summary>
	public void ResetRace(int spawnCP) {

		for (int i = 0; i < TotalNumberCP; i++) {
			allCheckpoint [i].ActiveHideObject (false);
		}
		for (int i = 0; i < TotalNumberCP; i++) {
			allCheckpoint [i].ActiveHideObjectPersistOneMoreCP (false);
		}

		if (spawnCP > 1) {
			InOneGO = false;
			Config.MissionStep = 1; //run

			// Time carries over with a penalty, e.g. 42.0 with PenalityRespawn 3 becomes 45.0; at
			// checkpoint 1, MissionStep 0 instead lets StartRaceTrigger start the race again.
			currentTime += PenalityRespawn;
			smashUI.SetTime (currentTime);
			smashUI.SetPenality ("RESPAWN\n+" + PenalityRespawn.ToString () + "sec", Color.red);
		} else {
			InOneGO = true;
			CloseBarrier ();
			Config.MissionStep = 0;
		}

		Config.MyPlayer.ResetAndRepare ();

		smashUI.SetDisableMission ();
		smashUI.SetCoins (Config.COINS);
		// Cancelling pending invokes stops a delayed OpenBarrier or AddCoins from the previous
		// attempt firing after the reset.
		smashUI.CancelInvoke();
		CancelInvoke ();
		CurrentCheck = allCheckpoint [spawnCP-1];
		if (spawnCP > 1) {
			LastCheck = allCheckpoint [spawnCP - 2];
		} else {
			LastCheck = null;
		}
		CurrentCheck.SetActive (true);
		CurrentCheck.ActiveHideObject (true);
		CurrentCheck.ActiveHideObjectPersistOneMoreCP(true);
		if (LastCheck) LastCheck.ActiveHideObjectPersistOneMoreCP (true);

		if (goAdditionalCurrentCheck) {
			Destroy (goAdditionalCurrentCheck);
		}
		
		if (Config.DEBUG) {
			// In debug, any scene object already named addCP plus the number is removed before the
			// new one is instantiated.
			if (GameObject.Find ("addCP"+CurrentCheck.CP)) {
				DestroyImmediate (GameObject.Find ("addCP"+CurrentCheck.CP));
			}
		}
		goAdditionalCurrentCheck = Instantiate (allAddCP [CurrentCheck.CP - 1]);

		Config.myMissionManager.SpawnCarCP (CurrentCheck.Spawn);

		// MaxSpeed 0 or less means the default speed; values below 210 also show the speed-change
		// notice.
		if (CurrentCheck.MaxSpeed > 0) {
			Config.MyPlayer.SetCustomMaxspeed (CurrentCheck.MaxSpeed);
			if (CurrentCheck.MaxSpeed < 210) {
				smashUI.ChangeSpeed ();
			}
		} else {
			Config.MyPlayer.SetDefaultMaxspeed ();
		}

		if (CurrentCheck.NoNos) {
			Nos = 0;
			smashUI.SetNosFill (Nos);
		} else {
			Nos = 1;
			smashUI.SetNosFill (Nos);
		}

		smashUI.SetCPNoNos (CurrentCheck.NoNos);
		smashUI.SetCP (CurrentCheck.CP);
		smashUI.SetTime (currentTime);

		// The old character is removed immediately, and the new one is spawned at the car's start
		// interaction collider, turned 35 degrees from the car's yaw.
		if (Config.MyCharacterGO) {
			DestroyImmediate (Config.MyCharacterGO);
		}

		Vector3 pos = Config.MyPlayer.interactionCar.interactionStartCollider.transform.position;

		int character_id = PlayerPrefs.GetInt ("char-id", 0);
		// Clamped to 0..4 and used in the "character/Character" Resources path.
		character_id = Mathf.Clamp (character_id, 0, 4);
		GameObject myCharacter = Instantiate (Resources.Load ("character/Character" + character_id), pos, Quaternion.identity) as GameObject;
		myCharacter.name = "Character";
		myCharacter.transform.eulerAngles = new Vector3 (0, Config.MyPlayer.transform.eulerAngles.y + 35, 0);


	}

	public void StartRace() {
		
		Config.MissionStep = 1; //run
		// Starting at -4 keeps the shown time at 0 (SetTime clamps negatives) through the
		// countdown; the barrier opens after 3 seconds.
		currentTime = -4;
		InOneGO = true;
		RS = 0;

		smashUI.StartRace ();
		Invoke ("OpenBarrier", 3);

		GoogleAnalytics.Instance.LogScreen ("Ingame");

		audioBackground.Play ();
	}

	public void RetryStartRace() {

		// Both branches force the character into the car and hide the controls for 2 seconds; only
		// a respawn past checkpoint 1 bumps RS and replays the music.
		Config.MyManageDialog.ResetStatusInterractCar ();

		if (InOneGO == false) {
			smashUI.SetEnableMission ();
			RS++;
			smashUI.SetInOneGo (RS);
			Config.MyCharacter.interaction.ForceGetInCar = true;
			HideControl ();
			Invoke ("ShowControl", 2);

			audioBackground.Play ();

		} else {
			smashUI.SetInOneGo (0);
			Config.MyCharacter.interaction.ForceGetInCar = true;
			HideControl ();
			Invoke ("ShowControl", 2);
		}
		myCameraMove.ChangeControlFocus (Config.PlayerControlEnum.Character, true);
	}

	void ShowControl() {
		Config.Step = 5;
	}

	void HideControl() {
		Config.AllControl.SetActive (false);
		Config.Step = 7;
	}

    /// <summary>
    /// check is expected to be CurrentCheck: records use CurrentCheck, while the finish test and
    /// the next index use check.CP.
    /// </summary>
    public void GetCheckpoint(CheckpointSmash check)
    {

		bestCp = false;
		bestTime = false;

		int lastCP = PlayerPrefs.GetInt ("bestcp", 0);
		if (CurrentCheck.CP > lastCP)
		{
			bestCp = true;
			PlayerPrefs.SetInt("bestcp", CurrentCheck.CP);
		}

		timeEndCP = currentTime;
		float lastTime = PlayerPrefs.GetFloat("cp" + CurrentCheck.CP + "-time", 0);
		// A stored time of 0 means none yet; e.g. stored 61.5 and now 58.2 writes 58.2.
		if (currentTime < lastTime || lastTime == 0) {
			bestTime = true;
			PlayerPrefs.SetFloat("cp" + CurrentCheck.CP + "-time", currentTime);
		}

		int addCoins = CurrentCheck.Coins;
		Config.COINS += addCoins;
		PlayerPrefs.SetInt("coins", Config.COINS);

        // The last checkpoint awards 3 stars and wins without advancing.
        if (check.CP >= TotalNumberCP)
        {
			Config.STARS += 3;
			PlayerPrefs.SetInt ("stars", Config.STARS);

			audioBackground.Stop ();
            Config.myMissionManager.WinMission();
		
        }
        else
        {

			// Passing the pre-award total lets the UI count up, e.g. COINS 150 after +20 animates
			// from 130; the coin effect plays 3 seconds later.
			smashUI.SetCoinsEarn (Config.COINS-addCoins, addCoins);
			Invoke ("AddCoins", 3);

			float earnTime;
			// Negative means faster than the record; 0 on a first visit.
			if (lastTime == 0) {
				earnTime = 0;
			} else {
				earnTime = currentTime - lastTime;
			}
			smashUI.ShowCheckpointTime (currentTime, earnTime);

			// Leaving a no-turbo checkpoint refills the gauge.
			if (CurrentCheck.NoNos) {
				Nos = 1;
				smashUI.SetNosFill (Nos);
			}

			CurrentCheck.ActiveHideObject(false);
			if (LastCheck) LastCheck.ActiveHideObjectPersistOneMoreCP (false);

			LastCheck = CurrentCheck;
			// Since indices are CP - 1, index check.CP is the next checkpoint.
			CurrentCheck = allCheckpoint [check.CP];

			CurrentCheck.SetActive(true);
			CurrentCheck.ActiveHideObject(true);
			CurrentCheck.ActiveHideObjectPersistOneMoreCP (true);
			smashUI.SetCP(CurrentCheck.CP);

			if(goAdditionalCurrentCheck) {
				Destroy (goAdditionalCurrentCheck);
			}
			goAdditionalCurrentCheck = Instantiate (allAddCP [CurrentCheck.CP - 1]);

			if (CurrentCheck.MaxSpeed > 0) {
				Config.MyPlayer.SetCustomMaxspeed (CurrentCheck.MaxSpeed);
				if (CurrentCheck.MaxSpeed < 210) {
					smashUI.ChangeSpeed ();
				}
			} else {
				Config.MyPlayer.SetDefaultMaxspeed ();
			}

			if (CurrentCheck.NoNos) {
				Nos = 0;
				smashUI.SetNosFill (Nos);
			}
			smashUI.SetCPNoNos (CurrentCheck.NoNos);


		}
        
		PlayerPrefs.Save ();
    }

	void Update() {

		if (Config.MissionStep != 1 || Config.Step != 1) {
			return;
		}

		// Turbo engages only with gas above 0.8, keeps running while the button is held even if
		// gas drops, and stops on release.
		if (Config.MyPlayer.wantToUseNos && Config.MyPlayer.RCCController._gasInput > 0.8f) {
			isUsingNos = true;
		} else if (Config.MyPlayer.wantToUseNos == false) {
			isUsingNos = false;
		}
		if (CurrentCheck.NoNos) {  Nos = 0; }

		if (isUsingNos) {
			// With SpeedUseNos 1 a full gauge lasts 1 second; recovery at 1.5 refills it in about
			// 0.67 seconds, and only on the ground.
			Nos -= Time.deltaTime * SpeedUseNos;
			if (Nos <= 0) {
				Nos = 0;
				Config.MyPlayer.SetNosSpeed (false);
			}
			smashUI.SetNosFill (Nos);
		} else {
			if (Nos < 1 && Config.MyPlayer.isGrounded) {
				Nos += Time.deltaTime * SpeedRecoveryNos;
				if (Nos > 1) {
					Nos = 1;
				}
				smashUI.SetNosFill (CurrentCheck.NoNos ? 0 : Nos);
			}
		}

		// The timer only advances while the gating at the top passes, so it pauses outside a
		// running race.
		currentTime += Time.deltaTime;
		smashUI.SetTime (currentTime);
	}

	void OpenBarrier() {
		animBarrier.SetBool ("Open", true);
		colisionStart.SetActive (false);
	}

	void CloseBarrier() {
		animBarrier.SetBool ("Open", false);
		colisionStart.SetActive (true);
	}

	void AddCoins() {
		smashUI.AddCoins ();
	}

	public void GetBonusTime() {
		audioBonus.Play ();
		// Subtracts from the running time, e.g. 40.0 with BonusTimeTime 5 becomes 35.0.
		currentTime -= BonusTimeTime;
		smashUI.SetPenality ("BONUS\n-" + BonusTimeTime.ToString () + "sec", Color.green);
	}

	public void GetBonusNos() {
		audioBonus.Play ();
		Nos = 1;
		smashUI.SetNosFill (Nos);
		smashUI.SetBonusNos ();
		// A pickup while the button is held re-enables turbo speed at once.
		if (Config.MyPlayer.wantToUseNos) {
			Config.MyPlayer.SetNosSpeed (true);
		}
	}
}
