/*
 * Tests how a race is lost, paused and resumed, building on RaceWorld. They kill the driver with a
 * dead zone, terrain, water or the K key, then check Config.Step, the dialogs held by ManageDialog
 * and the saved PlayerPrefs. In these assertions Step 1 is driving, 3 paused, 6 dying, 7 getting
 * into the car, 8 the lost dialog, 9 the win dialog and 33 the low-frame-rate dialog. Stars pay
 * for respawns; the store, a video or the unlimited purchase refill them or make them unnecessary.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class LoseTests : RaceWorld
{
	/// <summary>
	/// Both are properties, so they read Config again on each use and follow a reloaded scene.
	/// </summary>
	ManageDialog Dialogs => Config.MyManageDialog;
	PauseGui Pause => Dialogs.pauseMenu;

	static Collider Terrain()
	{
		Collider terrain = null;
		// Builds a box collider tagged Terrain inside Engine.Build and returns it through the
		// captured local, so tests can send collision messages with it.
		Engine.Build(() => (terrain = Scenes.Go("Terrain").AddComponent<BoxCollider>()).tag = "Terrain");
		return terrain;
	}

	void Lost(int cp)
	{
		// The lost dialog appears about three seconds after death, so the wait allows 3.1 s. cp is
		// the checkpoint reached, shown out of 13.
		Assert.True(Until(() => Config.Step == 8, 3.1f));
		Assert.True(Dialogs.LostUI.activeSelf && Dialogs.Canvas.activeSelf);
		Assert.Equal(cp + "/13", lost.textCP.text);
	}

	[Fact]
	public void ADeadZoneKillsTheDriverAndTheRespawnRestartsAtTheCheckpointForAStar()
	{
		Drive();
		StartRace();
		Cross(1);
		Character character = Config.MyCharacter;
		Transform hips = character.ragdoll.Hips;
		// Placing the car at z = 150 kills the driver within one frame: the step is dying, the
		// controls are hidden, the character becomes a ragdoll detached from the seat, and it
		// cries.
		Config.MyPlayer.transform.position = new Vector3(0f, 0f, 150f);
		Engine.Frame();
		Assert.Equal(6, Config.Step);
		Assert.False(Config.AllControl.activeSelf);
		Assert.Equal(Config.PlayerControlEnum.Ragdoll, Config.PlayerControl);
		Assert.False(character.animator.enabled);
		Assert.Same(character.originalParent, character.transform.parent);
		AudioSource voice = character.GetComponent<AudioSource>();
		Assert.True(voice.isPlaying && voice.clip.name == "cry");
		// At 2.9 s the dialog is still hidden and the camera target sits on the ragdoll's hips.
		Engine.Run(2.9f);
		Assert.Equal(6, Config.Step);
		Assert.False(Dialogs.Canvas.activeSelf);
		Assert.True(Vector3.Distance(Camera.main.GetComponent<CameraMove>().targetPosition, hips.position) < 0.01f);
		Assert.Null(GameObject.Find("Blood"));
		// A terrain hit on the hips swaps the cry for the hit sound and spawns Blood.
		hips.SendMessage("OnCollisionEnter", new Collision(Terrain(), hips.position, Vector3.up * 5f));
		Assert.Equal("hit", voice.clip.name);
		Assert.NotNull(GameObject.Find("Blood"));

		// After crossing checkpoint 1 the race is lost at 2. The default three stars show as
		// respawns, and retry would restart at checkpoint 1.
		Lost(2);
		Assert.True(lost.goTitleLost.activeSelf && lost.goLost.activeSelf && lost.btRespawn.interactable);
		Assert.False(lost.goTitleWin.activeSelf || lost.goWin.activeSelf || lost.goBuy.activeSelf);
		Assert.Equal("你输了", lost.goTitleLost.GetComponentInChildren<Text>().text);
		Assert.Equal("关卡 2", lost.textRespawnCP.text);
		Assert.Equal("3", lost.textNBRespawn.text);
		Transform box = Dialogs.LostUI.transform;
		Assert.Equal("重试", box.Find("ContentWin/btRetry/Text").GetComponent<Text>().text);
		Assert.Equal("关卡 1", box.Find("ContentWin/btRetry/Text/Cp (1)").GetComponent<Text>().text);

		// A respawn costs one star, 3 to 2, and the new count is saved. It pauses audio behind the
		// loading screen and moves the car to checkpoint 2 at z = 200. Go then counts a second
		// mission play and returns control to the car.
		Config.nbMissionJouer = 1;
		lost.onClick_UseRespawn();
		Assert.Equal(2, Config.STARS);
		Assert.Equal(2, PlayerPrefs.GetInt("stars"));
		Assert.True(Dialogs.LoadingMission.activeSelf && AudioListener.pause);
		Assert.Equal(new Vector3(0f, 0f, 200f), Config.MyPlayer.transform.position);
		Assert.Equal(2, race.CurrentCheck.CP);
		Assert.True(Until(() => Dialogs.myLoadingGui.BtGo.activeSelf, 0.1f));
		PressGo();
		Assert.False(Dialogs.LoadingMission.activeSelf || AudioListener.pause);
		Assert.Equal(2, Config.nbMissionJouer);
		Assert.Equal(Config.PlayerControlEnum.Car, Config.PlayerControl);
		Assert.Equal(1, Config.MissionStep);
	}

	[Fact]
	public void TerrainAndWaterLoseOnlyWhileDrivingAndRetryRestartsAtTheFirstCheckpoint()
	{
		Load();
		Collider terrain = Terrain();
		// While the character is still getting in (Step 7), terrain contact does not lose, and the
		// getting-in step still ends in driving.
		Config.MyPlayer.SendMessage("OnCollisionEnter", new Collision(terrain, Vector3.zero, Vector3.up));
		Assert.Equal(7, Config.Step);
		Assert.True(Until(() => Config.Step == 1));
		StartRace();
		// Once the race has started the same contact loses at checkpoint 1, where the dialog shows
		// only the retry side and hides the respawn part.
		Config.MyPlayer.SendMessage("OnCollisionEnter", new Collision(terrain, Vector3.zero, Vector3.up));
		Lost(1);
		Assert.True(lost.goWin.activeSelf);
		Assert.False(lost.goLost.activeSelf);

		// Retry spends no star, resets the mission step, shows the start collider again and puts
		// the car back at the origin.
		lost.onClick_Retry();
		Assert.Equal(3, Config.STARS);
		Assert.Equal(0, Config.MissionStep);
		Assert.True(race.colisionStart.activeSelf);
		Assert.Equal(Vector3.zero, Config.MyPlayer.transform.position);
		PressGo();
		WaterTop water = null;
		Engine.Build(() => water = Scenes.Go("Water").AddComponent<WaterTop>());
		// The roof collider entering water kills the driver and turns off the car's gravity.
		water.SendMessage("OnTriggerEnter", Config.MyPlayer.transform.Find("Roof").GetComponent<Collider>());
		Assert.Equal(6, Config.Step);
		Assert.False(Config.MyPlayer.GetComponent<Rigidbody>().useGravity);
		Lost(1);
	}

	[Fact]
	public void WithoutAStarTheRespawnOffersTheStoreUntilStarsComeFromAPurchaseOrAVideoUnlessUnlimited()
	{
		// With zero stars, respawn shows the buy panel and disables the respawn button instead of
		// loading.
		PlayerPrefs.SetInt("stars", 0);
		Drive();
		StartRace();
		Cross(1);
		Press(KeyCode.K);
		Lost(2);
		Assert.Equal("0", lost.textNBRespawn.text);
		lost.onClick_UseRespawn();
		Assert.True(lost.goBuy.activeSelf);
		Assert.False(lost.btRespawn.interactable || Dialogs.LoadingMission.activeSelf);
		lost.OnClickBuy();
		Assert.True(Dialogs.BuyUI.activeSelf);
		// Closing the store without buying leaves the button disabled.
		Dialogs.OnClickShowBuy(false);
		Assert.False(lost.btRespawn.interactable);
		lost.OnClickBuy();
		Dialogs.myBuyGui.OnClickBuy("respawn_pack");
		// A paid respawn_pack raises stars from 0 to 10 and re-enables respawn once the store
		// closes.
		Config.MyIAP.OnPaySuccess("respawn_pack");
		Dialogs.OnClickShowBuy(false);
		Assert.True(lost.btRespawn.interactable);
		Assert.False(lost.goBuy.activeSelf);
		Assert.Equal("10", lost.textNBRespawn.text);

		// Watching a video adds three stars, 10 + 3 = 13, saves them and shows a toast.
		lost.onClick_WatchVideo();
		Assert.Equal(13, PlayerPrefs.GetInt("stars"));
		Assert.Equal("13", lost.textNBRespawn.text);
		Assert.True(Config.myToast.gameObject.activeInHierarchy);

		// After unlimited_respawn is bought, a respawn leaves stars at 13 and the loading screen
		// shows the unlimited label.
		Config.MyIAP.OnPaySuccess("unlimited_respawn");
		lost.onClick_UseRespawn();
		Assert.Equal(13, Config.STARS);
		Assert.Equal(2, race.CurrentCheck.CP);
		Assert.True(Dialogs.LoadingMission.activeSelf);
		Assert.Equal("无限", Dialogs.myLoadingGui.textRespawn.text);
	}

	[Fact]
	public void EscapePausesAndResumesAndThePauseMenuSavesTheSettingsAndRetries()
	{
		Drive();
		StartRace();
		Engine.Run(5f);
		// The race clock is read after five driven seconds. It must not move, to one decimal,
		// during a paused second, since the time scale is zero.
		float time = race.currentTime;
		Press(KeyCode.Escape);
		Assert.Equal(3, Config.Step);
		Assert.Equal(0f, Time.timeScale);
		Assert.True(AudioListener.pause && Dialogs.PauseUI.activeSelf);
		Assert.False(Config.AllControl.activeSelf || Dialogs.CanvasUI.activeSelf);
		Assert.Equal("暂停", Dialogs.PauseUI.transform.Find("TitlePause/TitleText").GetComponent<Text>().text);
		Engine.Run(1f);
		Assert.Equal(time, race.currentTime, 1);

		// Each control choice is saved. Wheel stores pad 2 and shows only the steering pad; gyro
		// sets PadMode 0 and hides both pads; buttons store pad 1 and show the right pad.
		Pause.onClick_ControlWheel();
		Assert.Equal(2, PlayerPrefs.GetInt("pad"));
		Assert.True(Config.MyGUI.guiSteerPad.gameObject.activeSelf);
		Assert.False(Config.MyGUI.guiRightPad.gameObject.activeSelf);
		Pause.onClick_ControlGyro();
		Assert.Equal(0, Config.PadMode);
		Assert.False(Config.MyGUI.guiSteerPad.gameObject.activeSelf || Config.MyGUI.guiRightPad.gameObject.activeSelf);
		Pause.onClick_ControlButton();
		Assert.Equal(1, PlayerPrefs.GetInt("pad"));
		Assert.True(Config.MyGUI.guiRightPad.gameObject.activeSelf);
		// With left-hand off the left pad stays in the left half of the screen. Turning it on
		// moves the pad past the middle and saves 1.
		Pause.optLefthand.isOn = false;
		Pause.onClickOptionLefthand();
		Assert.Equal(0, PlayerPrefs.GetInt("lefthand"));
		Assert.True(Config.MyGUI.guiLeftPad.pixelInset.x < Screen.width / 2);
		Pause.optLefthand.isOn = true;
		Pause.onClickOptionLefthand();
		Assert.True(Config.leftHand);
		Assert.Equal(1, PlayerPrefs.GetInt("lefthand"));
		Assert.True(Config.MyGUI.guiLeftPad.pixelInset.x > Screen.width / 2);
		// A slider value of 0.1 gives quality -1, QualitySettings level 0 and the low label; a
		// value of 0.9 gives 1 and level 5.
		Pause.sliderQuality.value = 0.1f;
		Pause.onClick_Quality();
		Assert.Equal(-1, PlayerPrefs.GetInt("quality"));
		Assert.Equal(0, QualitySettings.GetQualityLevel());
		Assert.Equal("画质 : 低", Pause.textQuality.text);
		Pause.sliderQuality.value = 0.9f;
		Pause.onClick_Quality();
		Assert.Equal(1, Config.Quality);
		Assert.Equal(5, QualitySettings.GetQualityLevel());

		// Escape resumes: the time scale is back to 1, the controls and race UI return, and the
		// clock moves again.
		Press(KeyCode.Escape);
		Assert.Equal(1, Config.Step);
		Assert.Equal(1f, Time.timeScale);
		Assert.True(Config.AllControl.activeSelf && Dialogs.CanvasUI.activeSelf);
		Assert.False(AudioListener.pause || Dialogs.PauseUI.activeSelf);
		Assert.True(race.currentTime > time);

		// An application pause message pauses the race just as Escape does. After Resume, the
		// pause button pauses it again.
		GameObject.Find("ControlManager").SendMessage("OnApplicationPause", true);
		Assert.Equal(3, Config.Step);
		Pause.onClick_Resume();
		Dialogs.OnCickPauseBT();
		Assert.Equal(3, Config.Step);
		// Retry from the pause menu restores the time scale, then passes through the dying step
		// and reaches the lost dialog on the next frame.
		Pause.onClick_Retry();
		Assert.Equal(1f, Time.timeScale);
		Assert.Equal(6, Config.Step);
		Engine.Frame();
		Assert.Equal(8, Config.Step);
		Assert.True(Dialogs.LostUI.activeSelf);

		// The pause menu's Garage button leaves the race after one frame.
		Pause.onClick_Garage();
		Engine.Frame();
		Assert.Equal("Garage", SceneManager.GetActiveScene().name);
	}

	[Fact]
	public void NoPauseInTheEndDialogsWhereEscapeLeavesTheLostOne()
	{
		// K kills the driver before the start line. Escape and the pause button are ignored while
		// dying and in the lost dialog, where Escape leads to the garage instead.
		Drive();
		Press(KeyCode.K);
		Press(KeyCode.Escape);
		Dialogs.OnCickPauseBT();
		Assert.Equal(6, Config.Step);
		Assert.True(AudioListener.pause);
		Lost(1);
		Dialogs.OnCickPauseBT();
		Assert.Equal(8, Config.Step);
		Assert.Equal(1f, Time.timeScale);
		Assert.False(Dialogs.PauseUI.activeSelf);
		Press(KeyCode.Escape);
		Assert.Equal("Garage", SceneManager.GetActiveScene().name);
	}

	[Fact]
	public void TheWinDialogCannotBePausedAndTheMenuButtonLeaves()
	{
		Drive();
		StartRace();
		// Crossing all 13 checkpoints reaches the win step 9, which ignores Escape and the pause
		// button; Home leads to the Menu scene.
		for (int cp = 1; cp <= 13; cp++) Cross(cp);
		Press(KeyCode.Escape);
		Dialogs.OnCickPauseBT();
		Assert.Equal(9, Config.Step);
		Assert.Equal(1f, Time.timeScale);
		Pause.onClick_Home();
		Engine.Frame();
		Assert.Equal("Menu", SceneManager.GetActiveScene().name);
	}

	/// <summary>
	/// Runs the given seconds of engine time with 0.2 as the second argument to Engine.Run; the
	/// low-frame-rate tests use it for their slow seconds.
	/// </summary>
	void Slow(float seconds) => Engine.Run(seconds, 0.2f);

	[Fact]
	public void TenSlowSecondsWhileDrivingAskForBetterPerformanceWhichLowersTheQuality()
	{
		Drive();
		// Ten slow seconds are not enough and fourteen are. The dialog at Step 33 stops time,
		// hides the controls and counts one showing in checklowfps.
		Slow(10f);
		Assert.Equal(1, Config.Step);
		Slow(4f);
		Assert.Equal(33, Config.Step);
		Assert.True(Dialogs.PauseLowFpsUI.activeSelf);
		Assert.False(Config.AllControl.activeSelf);
		Assert.Equal(0f, Time.timeScale);
		Assert.Equal(1, PlayerPrefs.GetInt("checklowfps"));
		// Accepting better performance drops quality to -1, QualitySettings level 0, and resumes
		// the race.
		GameObject.Find("Fps").GetComponent<Fps>().onClick_FpsIncreasePerf();
		Assert.Equal(-1, Config.Quality);
		Assert.Equal(0, QualitySettings.GetQualityLevel());
		Assert.False(Dialogs.PauseLowFpsUI.activeSelf);
		Assert.True(Config.AllControl.activeSelf);
		Assert.Equal(1f, Time.timeScale);
	}

	[Fact]
	public void TheLowFrameRateDialogShowsTwiceAcrossLaunchesAtMostAndEscapeResumes()
	{
		// With one showing already counted, this launch shows the dialog a second time and stores
		// 2.
		PlayerPrefs.SetInt("checklowfps", 1);
		Drive();
		StartRace();
		Slow(14f);
		Assert.Equal(33, Config.Step);
		Assert.Equal(2, PlayerPrefs.GetInt("checklowfps"));
		// Escape closes the dialog without changing quality, and the race clock gains one second
		// per second again.
		Press(KeyCode.Escape);
		Assert.False(Dialogs.PauseLowFpsUI.activeSelf);
		Assert.True(Config.AllControl.activeSelf);
		Assert.Equal(1f, Time.timeScale);
		Assert.Equal(0, Config.Quality);
		float time = race.currentTime;
		Engine.Run(1f);
		Assert.Equal(time + 1f, race.currentTime, 1);
		// Dying still works afterwards: the dead zone at z = 150 reaches Step 6 within 0.1 s.
		Config.MyPlayer.transform.position = new Vector3(0f, 0f, 150f);
		Assert.True(Until(() => Config.Step == 6, 0.1f));

		// After a fresh boot, the saved count of 2 suppresses the dialog, so fourteen slow seconds
		// leave the car driving.
		Scenes.Boot(SaveFolder);
		Drive();
		Slow(14f);
		Assert.Equal(1, Config.Step);
		Assert.Equal(2, PlayerPrefs.GetInt("checklowfps"));
	}
}
