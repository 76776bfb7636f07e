/*
 * Tests drive the garage scene end to end. They seed PlayerPrefs, load the Garage scene, move the
 * character into and out of car trigger zones with Zone, and read which panel is up through Panel.
 * Car locks depend on saved coins, finished runs and seconds since the first launch, so tests set
 * those keys before Scenes.Load and reload the scene when a lock must be read again. G is looked
 * up through Config on every use, so after a reload it names the new garage object.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class GarageTests : World
{
	/// <summary>
	/// This is a property, not a cached field, so each access returns the garage that the latest
	/// scene load created. The escape test relies on this to see a different instance after a
	/// reload.
	/// </summary>
	static GarageSmash G => Config.MyGarage;

	// The character's collider comes into (or leaves) car n's trigger zone.
	static string Panel() => G.CanvasCarReady.activeSelf ? "ready" : G.CanvasCarLockedPrice.activeSelf ? "price"
		: G.CanvasCarLockedTime.activeSelf ? "time" : G.CanvasCarLockedRun.activeSelf ? "run" : "none";

	static int SecondsLeft()
	{
		// A text such as 47h59m58s splits on h, m and s into 47, 59, 58 and a trailing empty
		// piece, which is never read. The total is 47*3600 + 59*60 + 58 = 172798 seconds.
		string[] hms = G.txtTimeUnlock.text.Split('h', 'm', 's');
		return int.Parse(hms[0]) * 3600 + int.Parse(hms[1]) * 60 + int.Parse(hms[2]);
	}

	[Fact]
	public void TheCharacterWalksToACarAndUnlocksIt()
	{
		PlayerPrefs.SetInt("coins", 6000);
		Scenes.Load("Garage");
		Transform character = Config.MyCharacter.transform, camera = Camera.main.transform;
		// Two seconds of frames let the scene settle before the start positions are taken as the
		// baseline.
		Engine.Run(2f);
		Vector3 start = character.position, cameraStart = camera.position;

		Input.SetAxis("Vertical", 1f);
		// Holding forward walks the character into car 0's zone, and the test waits up to five
		// seconds for the interact step.
		Assert.True(Until(() => G.Step == "Interract", 5f));
		Input.SetAxis("Vertical", 0f);
		Assert.True(character.position.z > start.z + 1f);
		// The camera must follow the character: both moved the same distance along z, compared to
		// zero decimal places.
		Assert.Equal(character.position.z - start.z, camera.position.z - cameraStart.z, 0);
		Assert.Equal("Car0", G.currentCar.name);
		Assert.Equal("ready", Panel());

		// Car 0's zone is left before car 1's is entered, so only one zone is active at a time.
		Zone(0, false);
		Zone(1);
		Assert.Equal("price", Panel());
		Assert.Equal("5000", G.txtCarLockedPrice.text);
		// Paying the 5000 price out of the 6000 seeded coins leaves 1000. The total is shown with
		// a space as the thousands separator and saved, and car-1 is set to 1 as the unlocked
		// flag.
		G.OnClickUnlock();
		Assert.Equal("ready", Panel());
		Assert.Equal(1000, Config.COINS);
		Assert.Equal("1 000", G.textCoins.text);
		Assert.Equal(1, PlayerPrefs.GetInt("car-1"));
		Assert.Equal(1000, PlayerPrefs.GetInt("coins"));

		// Leaving a zone clears the current car, returns the garage to the None step and hides the
		// interact canvas.
		Zone(1, false);
		Assert.Null(G.currentCar);
		Assert.Equal("None", G.Step);
		Assert.False(G.CanvasInterract.activeSelf);
	}

	[Fact]
	public void CarsLockByDaysSinceFirstLaunchByFinishedRunsAndByPrice()
	{
		// secfirstlaunch is stored as seconds counted from the same fixed UTC epoch as now, so now
		// - 86400 puts the first launch one day ago.
		double now = (DateTime.UtcNow - new DateTime(2015, 1, 1)).TotalSeconds;
		PlayerPrefs.SetString("secfirstlaunch", (now - 86400).ToString());
		PlayerPrefs.SetInt("finishedrun", 1);
		// 4999 is one coin short of car 1's 5000 price.
		PlayerPrefs.SetInt("coins", 4999);
		Scenes.Load("Garage");

		Zone(2);
		Assert.Equal("time", Panel());
		// One frame lets the countdown text update before it is read. With one of three days gone,
		// about 2 * 86400 = 172800 seconds remain, with up to five seconds of drift allowed.
		Engine.Frame();
		int left = SecondsLeft();
		Assert.InRange(left, 2 * 86400 - 5, 2 * 86400);
		// One second of engine time must take exactly one second off the shown countdown.
		Engine.Run(1f);
		Assert.Equal(left - 1, SecondsLeft());
		Zone(2, false);
		// Moving the first launch to three days minus 1.5 s ago leaves 1.5 s on the lock, and the
		// reload makes the garage read the new value.
		PlayerPrefs.SetString("secfirstlaunch", (now - 3 * 86400 + 1.5).ToString());
		Scenes.Load("Garage");
		Zone(2);
		// The lock is measured against wall-clock UTC time, so real time has to pass. The
		// two-second sleep outlasts the 1.5 s left, and the run gives the scene frames to switch
		// the panel to ready.
		System.Threading.Thread.Sleep(2000);
		Engine.Run(2.5f);
		Assert.Equal("ready", Panel());
		Zone(2, false);

		// Car 3 needs two finished runs; with one saved, its panel asks for 2 TIME.
		Zone(3);
		Assert.Equal("run", Panel());
		Assert.Equal("2 TIME", G.txtCarLockedRun.text);
		Zone(3, false);

		Zone(1);
		// With 4999 coins the purchase fails: the panel, the coins and the car-1 flag stay
		// unchanged, and a toast appears whose box hides again within about four seconds.
		G.OnClickUnlock();
		Assert.Equal("price", Panel());
		Assert.Equal(4999, Config.COINS);
		Assert.Equal(0, PlayerPrefs.GetInt("car-1"));
		Assert.Equal("你没有足够的金币", G.textToast.text);
		Assert.True(G.textToast.transform.parent.gameObject.activeSelf);
		Engine.Run(4.1f);
		Assert.False(G.textToast.transform.parent.gameObject.activeSelf);
		Zone(1, false);

		// Once finishedrun reaches 2, car 3 unlocks on its next zone entry without a scene reload.
		PlayerPrefs.SetInt("finishedrun", 2);
		Zone(3);
		Assert.Equal("ready", Panel());
		Zone(3, false);
		// Sixty seconds past the three-day mark, car 2 is ready as soon as the reloaded scene is
		// entered.
		PlayerPrefs.SetString("secfirstlaunch", (now - 3 * 86400 - 60).ToString());
		Scenes.Load("Garage");
		Zone(2);
		Assert.Equal("ready", Panel());

		Zone(2, false);
		PlayerPrefs.SetInt("finishedrun", 0);
		Config.UNLOCKALL = true; // as the store's unlock-all grants it
		// Cars 1 and 3 are still locked by price and runs at this point, so their ready panels
		// come from UNLOCKALL.
		foreach (int car in new[] { 1, 2, 3 })
		{
			Zone(car);
			Assert.Equal("ready", Panel());
			Zone(car, false);
		}
	}

	[Fact]
	public void OnThePhoneTheCharacterPadWalksTheCharacter()
	{
		// With the platform set to Android, movement comes from touches on the character pad
		// instead of the Vertical axis.
		Application.platform = RuntimePlatform.Android;
		Scenes.Load("Garage");
		Engine.Run(2f);
		Rect pad = Config.MyGUI.guiCharPad.pixelInset;
		// A touch centred horizontally at 90% of the pad's height pushes forward. Began followed
		// by Stationary keeps it held across frames.
		Vector2 up = new Vector2(pad.center.x, pad.y + pad.height * 0.9f);
		Input.touches = new[] { new Touch(0, up, TouchPhase.Began) };
		Engine.Frame();
		Input.touches = new[] { new Touch(0, up, TouchPhase.Stationary) };
		Assert.True(Until(() => G.Step == "Interract", 5f));
		Assert.Equal("Car0", G.currentCar.name);
	}

	[Fact]
	public void TheLoadingScreenShowsTheRecordsThenGoAndPlayEnterTheRace()
	{
		// bestcp 5 with a cp5-time of 83.25 s is expected as 01:23 with 25 hundredths in a smaller
		// size, and as 5/13.
		PlayerPrefs.SetInt("bestcp", 5);
		PlayerPrefs.SetFloat("cp5-time", 83.25f);
		PlayerPrefs.SetInt("coins", 12345);
		PlayerPrefs.SetInt("stars", 7);
		PlayerPrefs.SetInt("car-1", 1);
		PlayerPrefs.SetInt("finished_inonego", 1);
		Scenes.Load("Garage");
		Zone(1);
		Assert.Equal("ready", Panel());

		// Opening the loading screen saves the current car as car-id. Go appears only after a
		// delay and replaces the loading button, and the scene stays Garage until Play is clicked.
		G.OnClickLoading();
		Assert.True(G.CanvasLoading.activeSelf);
		Assert.False(G.BtGo.activeSelf);
		Assert.Equal(1, PlayerPrefs.GetInt("car-id"));
		Assert.Equal("01:23.<size=35>25</size>", G.textLDBestTime.text);
		Assert.Equal("5/13", G.textLDBestCP.text);
		Assert.Equal("12 345", G.textLDCoins.text);
		Assert.Equal("7", G.textLDRespawn.text);
		Assert.Contains("13 / 851", G.textLDLeaderboard.text); // this player counted in
		Assert.Contains("没有掉落", G.txtTips.text);
		Assert.True(Until(() => G.BtGo.activeSelf, 5f));
		Assert.False(G.BtLoading.activeSelf);
		Engine.Run(1f);
		Assert.Equal("Garage", SceneManager.GetActiveScene().name);

		G.OnClickPlay();
		Press(KeyCode.Escape); // too late to abort
		Engine.Frame();
		Assert.Equal("FreeFlight", SceneManager.GetActiveScene().name);
		// Car-id 1, chosen in the garage, gives the race car its SmashCar1 body material.
		Assert.Equal("SmashCar1", Config.MyPlayer.transform.Find("Body").GetComponent<Renderer>().sharedMaterial.name);
	}

	[Fact]
	public void EscapeStepsBackFromLoadingStoreCustomisationAndCharacterThenToTheMenu()
	{
		// unlimitedrespawn replaces the respawn count on the loading screen with the unlimited
		// label.
		PlayerPrefs.SetInt("unlimitedrespawn", 1);
		Scenes.Load("Garage");
		GarageSmash first = G;
		Zone(0);
		G.OnClickLoading();
		Assert.Equal("无限", G.textLDRespawn.text);
		// Escape from the loading screen reloads the garage: G now names a new instance, back at
		// the None step.
		Press(KeyCode.Escape);
		Engine.Frame();
		Assert.Equal("Garage", SceneManager.GetActiveScene().name);
		Assert.NotSame(first, G);
		Assert.Equal("None", G.Step);

		// The store hides AllControl while it is open; Escape closes it and shows the controls
		// again.
		G.OnClickBuyShow();
		Assert.False(Config.AllControl.activeSelf);
		Press(KeyCode.Escape);
		Assert.False(G.CanvasBuy.activeSelf);
		Assert.True(Config.AllControl.activeSelf);

		Zone(0);
		G.OnClickPaint();
		Assert.Equal("Customize", G.Step);
		// The customisation and character steps return to None within up to three seconds of
		// Escape, not immediately.
		Press(KeyCode.Escape);
		Assert.True(Until(() => G.Step == "None", 3f));

		G.OnClickCharacter();
		Assert.Equal("Character", G.Step);
		Press(KeyCode.Escape);
		Assert.True(Until(() => G.Step == "None", 3f));

		// Escape from the None step leaves for the Menu scene.
		Press(KeyCode.Escape);
		Assert.Equal("Menu", SceneManager.GetActiveScene().name);
	}
}
