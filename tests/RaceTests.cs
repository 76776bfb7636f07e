/*
 * Tests the race itself: boarding, countdown and barrier, nitro, checkpoint times and records,
 * coins, the win dialog and the race HUD. RaceWorld loads the FreeFlight scene and keeps the
 * mission, its UI, the car collider and the lost dialog in fields. Its helpers start the race and
 * cross checkpoints by sending trigger messages. Tests seed PlayerPrefs before loading, then
 * compare Config, the UI texts and the saved prefs.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The race scene with its pieces at hand; Drive() loads it and waits until the character sits in the car.</summary>
public abstract class RaceWorld : World
{
	/// <summary>
	/// Load fills these fields from the scene it just loaded, so they only name objects of that
	/// load.
	/// </summary>
	protected MissionSmash race;
	protected SmashUI ui;
	protected Collider car;
	protected LostGui lost;

	/// <summary>
	/// Load does not wait, so the scene is still at the point where the character is getting into
	/// the car.
	/// </summary>
	protected void Load()
	{
		Scenes.Load("FreeFlight");
		race = Config.MySmash;
		ui = race.smashUI;
		car = Config.MyPlayer.GetComponent<Collider>();
		lost = Config.MyManageDialog.myLostGui;
	}

	protected void Drive()
	{
		Load();
		Assert.True(Until(() => Config.Step == 1 && Config.AllControl.activeSelf));
	}

	protected void StartRace() => GameObject.Find("StartLine").SendMessage("OnTriggerEnter", car);
	/// <summary>
	/// cp is one-based while allCheckpoint is zero-based, so Cross(1) hits allCheckpoint[0].
	/// Passing a different collider in by lets tests show that non-car colliders are ignored.
	/// </summary>
	protected void Cross(int cp, Collider by = null) => race.allCheckpoint[cp - 1].SendMessage("OnTriggerEnter", by ?? car);
	protected void PressGo()
	{
		// Clicks Go through the button's own onClick, then waits up to 8 s for driving to resume.
		Config.MyManageDialog.myLoadingGui.BtGo.GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
		Assert.True(Until(() => Config.Step == 1, 8f));
	}

	/// <summary>
	/// Enumerating a Transform yields only its direct children, so nested objects with the same
	/// name are not counted.
	/// </summary>
	protected int Count(Transform under, string name) => under.Cast<Transform>().Count(t => t.name == name);
}

public class RaceTests : RaceWorld
{
	[Fact]
	public void TheCharacterGetsInAndTheRaceStartsOpensTheBarrierBurnsNitroAndScoresACheckpoint()
	{
		// The 500 seeded coins plus the 100 paid at a checkpoint make 600.
		PlayerPrefs.SetInt("coins", 500);
		Load();
		Character character = Config.MyCharacter;
		Assert.Equal(7, Config.Step);
		Assert.False(Config.AllControl.activeSelf);
		Assert.Equal(Config.PlayerControlEnum.Character, Config.PlayerControl);
		// After Load the character stands at the car's start collider with the controls hidden. It
		// is still getting in at 1.9 s and then sits in the seat, handing control to the car.
		Assert.True(Vector3.Distance(character.transform.position, Config.MyPlayer.interactionCar.interactionStartCollider.transform.position) < 0.1f);
		Engine.Run(1.9f);
		Assert.Equal(7, Config.Step);
		Assert.True(Until(() => Config.Step == 1, 6f));
		Assert.True(Config.AllControl.activeSelf);
		Assert.Equal(Config.PlayerControlEnum.Car, Config.PlayerControl);
		Assert.Same(Config.MyPlayer.interactionCar.seat, character.transform.parent);

		// Driving forward reaches the start, where the clock is set to -4 for the countdown. The
		// barrier opens between 2.9 and 3.1 s later.
		Input.SetAxis("Vertical", 1f);
		Assert.True(Until(() => Config.MissionStep == 1, 5f));
		Assert.Equal(-4f, race.currentTime, 1);
		Assert.NotNull(ui.transform.Find("goCountDown"));
		Input.SetAxis("Vertical", -1f);
		Engine.Run(2.9f);
		Assert.True(race.colisionStart.activeSelf);
		Assert.True(Until(() => !race.colisionStart.activeSelf, 0.2f));
		Assert.True(race.animBarrier.GetBool("Open"));

		Input.SetAxis("Vertical", 1f);
		Engine.Frame();
		// Brake acts as nitro here. Half a second of it takes Nos from 1 to about 0.5, with boost
		// 2.5 and top speed 160 * 1.35 = 216; 0.2 s after release, Nos is back near 0.8.
		Input.SetButton("Brake", true);
		Engine.Run(0.5f);
		Assert.InRange(race.Nos, 0.45f, 0.55f);
		Assert.Equal(2.5f, Config.MyPlayer.RCCController.boostInput);
		Assert.Equal(160f * 1.35f, Config.MyPlayer.goalMaxSpeed, 3);
		Input.SetButton("Brake", false);
		Engine.Run(0.2f);
		Assert.InRange(race.Nos, 0.75f, 0.85f);
		Assert.Equal(race.Nos, ui.nosFill.fillAmount);

		// Reaching checkpoint 1 saves bestcp 1 and cp1-time, pays 100 coins, marks a new record
		// and shows the next gate.
		Assert.True(Until(() => race.CurrentCheck.CP == 2, 15f));
		Assert.Equal(1, PlayerPrefs.GetInt("bestcp"));
		Assert.Equal(race.timeEndCP, PlayerPrefs.GetFloat("cp1-time"));
		Assert.True(race.timeEndCP > 0f);
		Assert.Equal(600, Config.COINS);
		Assert.Equal(600, PlayerPrefs.GetInt("coins"));
		CheckpointTime shown = ui.GetComponentInChildren<CheckpointTime>();
		Assert.Equal(Utils.FormatSeconds(race.timeEndCP, 35), shown.textTime.text);
		Assert.Equal("新纪录！", shown.textDelta.text);
		Assert.True(race.allCheckpoint[1].Gate.activeSelf);

		float time = race.currentTime;
		// The time bonus takes 5 s off the clock, and the nitro bonus refills Nos to 1 even while
		// nitro is burning.
		race.GetBonusTime();
		Assert.Equal(time - 5f, race.currentTime, 3);
		Config.MyPlayer.InputNos(true);
		Engine.Run(0.5f);
		race.GetBonusNos();
		Assert.Equal(1f, race.Nos);
	}

	[Fact]
	public void ACheckpointKeepsTheBetterTimeAndTheBestCheckpointAndCountsOnlyTheCarAtTheCurrentOne()
	{
		// The saved records are best checkpoint 5, 2 s to checkpoint 1 and 100 s to checkpoint 2.
		PlayerPrefs.SetInt("bestcp", 5);
		PlayerPrefs.SetFloat("cp1-time", 2f);
		PlayerPrefs.SetFloat("cp2-time", 100f);
		Drive();
		StartRace();
		// 7.5 s after the start line minus the 4 s countdown gives about 3.5 s at checkpoint 1,
		// worse than 2 s. Both records stay, and the delta is 3.5 - 2 = +1.5 s, shown as +00:01 in
		// red.
		Engine.Run(7.5f);
		Cross(1);
		Assert.Equal(2f, PlayerPrefs.GetFloat("cp1-time"));
		Assert.Equal(5, PlayerPrefs.GetInt("bestcp"));
		Assert.False(race.bestTime || race.bestCp);
		Assert.StartsWith("<color=red>+00:01.", ui.GetComponentInChildren<CheckpointTime>().textDelta.text);

		// Crossings out of order, or by the character's collider, are ignored, so the current
		// checkpoint stays 2.
		Cross(3);
		Cross(3, Config.MyCharacter.GetComponent<Collider>());
		Cross(2, Config.MyCharacter.GetComponent<Collider>());
		Assert.Equal(2, race.CurrentCheck.CP);
		// About 3.5 + 3.1 = 6.6 s at checkpoint 2 beats 100 s. The new time is saved and 100 - 6.6
		// = 93.4 s shows as -01:33 in lime.
		Engine.Run(3.1f);
		Cross(2);
		Assert.True(race.bestTime);
		Assert.Equal(race.timeEndCP, PlayerPrefs.GetFloat("cp2-time"));
		Assert.StartsWith("<color=lime>-01:33.", ui.GetComponentInChildren<CheckpointTime>().textDelta.text);
		Assert.Equal(3, race.CurrentCheck.CP);
	}

	[Fact]
	public void TheNextCheckpointSetsItsSpeedLimitAndForbidsNitroUpToANoNitroCheckpoint()
	{
		Drive();
		StartRace();
		Cross(1);
		// Passing checkpoint 2 applies the next stretch's 120 speed limit and shows its notice.
		Cross(2);
		Assert.Equal(120f, Config.MyPlayer.goalMaxSpeed);
		Assert.True(ui.goChangeSpeed.activeSelf);
		// After checkpoint 3, Nos is emptied and nitro input has no effect: boost stays 1. Five
		// seconds later the limit notice is gone and top speed is 160 again.
		Cross(3);
		Assert.Equal(0f, race.Nos);
		Assert.True(ui.goCPNoNos.activeSelf);
		Input.SetAxis("Vertical", 1f);
		Input.SetButton("Brake", true);
		Engine.Run(5f);
		Assert.Equal(0f, race.Nos);
		Assert.Equal(0f, ui.nosFill.fillAmount);
		Assert.Equal(1f, Config.MyPlayer.RCCController.boostInput);
		Assert.False(ui.goChangeSpeed.activeSelf);
		Assert.Equal(160f, Config.MyPlayer.goalMaxSpeed);
		// Checkpoint 4 ends the no-nitro stretch and refills Nos.
		Cross(4);
		Assert.Equal(1f, race.Nos);
		Assert.False(ui.goCPNoNos.activeSelf);
	}

	[Fact]
	public void WinningInOneGoCountsTheRunGivesItsRewardAndSubmitsTheNewBestTime()
	{
		Drive();
		StartRace();
		Engine.Run(6f);
		// Winning in one go adds three stars to the default three, saving 6, and the win dialog
		// opens about 3 s later.
		for (int cp = 1; cp <= 13; cp++) Cross(cp);
		Assert.Equal(6, Config.STARS);
		Assert.Equal(6, PlayerPrefs.GetInt("stars"));
		Assert.Equal(9, Config.Step);
		Assert.Equal(13, race.CurrentCheck.CP);
		Assert.False(Config.AllControl.activeSelf);
		Engine.Run(2.9f);
		Assert.False(Config.MyManageDialog.Canvas.activeSelf);
		Assert.True(Until(() => Config.MyManageDialog.Canvas.activeSelf, 0.2f));
		Assert.True(lost.goTitleWin.activeSelf && lost.goInOneGo.activeSelf && lost.goNewRecordTime.activeSelf);
		// On the first finished run the special car is the reward and the texture is next.
		// finished_inonego puts the player into the 13 of 851 count.
		Assert.Equal(1, PlayerPrefs.GetInt("finishedrun"));
		Assert.True(lost.goSpecialCar.activeSelf);
		Assert.False(lost.goSpecialTexture.activeSelf);
		Assert.Equal("下一个奖励 : 纹理", lost.specialTextNext.text);
		Assert.Equal(1, PlayerPrefs.GetInt("finished_inonego"));
		Assert.Contains("13 / 851", lost.textLeaderboard.text);
		Assert.Equal("13/13", lost.textCP.text);
		Assert.True(lost.goLeaderboardHighScore.activeSelf);
		// The race time is saved as the high score at rank 1, and the submit message appears after
		// one frame.
		Assert.Equal(race.currentTime, PlayerPrefs.GetFloat("gps_highscore"), 2);
		Assert.Equal(1, PlayerPrefs.GetInt("gps_rank"));
		Engine.Frame();
		Assert.Equal("Highscore Submitted !", lost.textLeaderboardMsg.text);
		Transform dialog = Config.MyManageDialog.LostUI.transform;
		// Three animCoins children are added to the dialog between zero and 1.9 s.
		Assert.Equal(0, Count(dialog, "animCoins"));
		Engine.Run(1.9f);
		Assert.Equal(3, Count(dialog, "animCoins"));
	}

	[Fact]
	public void WinningAfterARespawnWithAWorseTimeGivesTheSecondRewardButNoRecord()
	{
		// One run already finished and a saved 1 s time at checkpoint 13 make this run's time a
		// worse one.
		PlayerPrefs.SetInt("finishedrun", 1);
		PlayerPrefs.SetFloat("cp13-time", 1f);
		Drive();
		StartRace();
		Cross(1);
		// Respawning at checkpoint 2 means the run is no longer in one go.
		Config.myMissionManager.RetryMission(2);
		PressGo();
		Engine.Run(3f);
		for (int cp = 2; cp <= 13; cp++) Cross(cp);
		Engine.Run(2.9f);
		Assert.False(Config.MyManageDialog.Canvas.activeSelf);
		Assert.True(Until(() => Config.MyManageDialog.Canvas.activeSelf, 0.2f));
		// The dialog shows no in-one-go badge, no record and no high score. The leaderboard stays
		// at 12 of 851 without this player, and the second finished run gives the texture reward.
		Assert.False(lost.goInOneGo.activeSelf, "a");
		Assert.False(lost.goNewRecordTime.activeSelf, "b" + race.currentTime);
		Assert.False(lost.goLeaderboardHighScore.activeSelf, "c");
		Assert.Equal(0, PlayerPrefs.GetInt("finished_inonego"));
		Assert.Contains("12 / 851", lost.textLeaderboard.text);
		Assert.Equal(2, PlayerPrefs.GetInt("finishedrun"));
		Assert.True(lost.goSpecialTexture.activeSelf);
		Assert.False(lost.goSpecialCar.activeSelf);
		Assert.Equal("下一个奖励 : che", lost.specialTextNext.text);
		Assert.False(PlayerPrefs.HasKey("gps_highscore"));
		Engine.Frame();
		Assert.Equal("点击这里提交成绩", lost.textLeaderboardMsg.text);
	}

	[Fact]
	public void TheRaceScreenShowsTimeCheckpointCoinsMessagesNitroSpeedAndToasts()
	{
		PlayerPrefs.SetInt("coins", 2000);
		Drive();
		Assert.Equal("1/13", ui.textCP.text);
		Assert.Equal("没有\n掉落", ui.goInOneGo.text);
		StartRace();
		Engine.Run(3f);
		// Three seconds after the start the 4 s countdown still holds the clock at zero; at 5.5 s
		// about 1.5 s have run.
		Assert.Equal("00:00.<size=35>00</size>", ui.textTime.text);
		Engine.Run(2.5f);
		Assert.Equal(Utils.FormatSeconds(race.currentTime, 35), ui.textTime.text);
		Assert.InRange(race.currentTime, 1.4f, 1.6f);

		// The 100-coin reward shows as a tag and three goAddCoins animate it. The total reaches 2
		// 100 only after about 5.2 s.
		Cross(1);
		Assert.Equal("2/13", ui.textCP.text);
		Assert.Equal("2 000 <color=yellow><size=24>+100</size></color>", ui.textCoins.text);
		Engine.Run(3.8f);
		Assert.Equal(3, Count(ui.transform, "goAddCoins"));
		Assert.NotEqual("2 100", ui.textCoins.text);
		Engine.Run(1.4f);
		Assert.Equal("2 100", ui.textCoins.text);

		// Both bonuses show, the nitro icon and the green -5 s text, and both hide between 4.9 and
		// 5.1 s.
		race.GetBonusNos();
		race.GetBonusTime();
		Assert.True(ui.goBonusNos.activeSelf);
		Assert.Equal("BONUS\n-5sec", ui.textPenalityTime.text);
		Assert.Equal(Color.green, ui.textPenalityTime.color);
		Engine.Run(4.9f);
		Assert.True(ui.goBonusNos.activeSelf && ui.textPenalityTime.gameObject.activeSelf);
		Engine.Run(0.2f);
		Assert.False(ui.goBonusNos.activeSelf || ui.textPenalityTime.gameObject.activeSelf);

		// A respawn replaces the in-one-go label with RS: 1 and adds a red 3 s penalty.
		Config.myMissionManager.RetryMission(2);
		Assert.Equal("<color=orange><size=20>RS: 1</size></color>", ui.goInOneGo.text);
		Assert.Equal("RESPAWN\n+3sec", ui.textPenalityTime.text);
		Assert.Equal(Color.red, ui.textPenalityTime.color);
		PressGo();
		Input.SetAxis("Vertical", 1f);
		Engine.Run(2f);
		// The speed text is the km/h value over a unit line. Speed * 3.6 converts metres per
		// second to km/h, matched within 2.
		string[] speed = Config.MyManageDialog.SpeedText.text.Split('\n');
		Assert.InRange(float.Parse(speed[0]) - Config.MyPlayer.Speed * 3.6f, -2f, 2f);
		Assert.Equal("<size=24>km/h</size>", speed[1]);
		Assert.True(Config.MyPlayer.Speed > 3f);
		Config.MyPlayer.InputNos(true);
		Engine.Run(0.5f);
		Assert.Equal(race.Nos, ui.nosFill.fillAmount);
		Assert.True(race.Nos < 0.6f);
		// A toast shows its text and hides within about 4.1 s.
		Config.myToast.showToast("hello");
		Assert.True(Config.myToast.gameObject.activeSelf);
		Assert.Equal("hello", Config.myToast.GetComponent<UnityEngine.UI.Text>().text);
		Engine.Run(4.1f);
		Assert.False(Config.myToast.gameObject.activeSelf);
	}
}
