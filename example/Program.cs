/*
 * The example: starts the game in the Garage as the engine would (StartUp first), then plays a
 * short round as a player: walks to car 0, opens the loading screen, presses GO and PLAY, gets
 * into the car in "FreeFlight", drives through the start and the first checkpoint, hits a dead
 * zone and respawns at the checkpoint, printing what the screen shows. Exit code 0 when every step
 * happened, 1 at the first step that did not.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Program
{
	static void Say(string what) => Console.WriteLine("  " + what);

	static void Step(string name, Func<bool> happened, float seconds)
	{
		for (float t = 0f; t < seconds && !happened(); t += 1f / 30f) Engine.Frame(1f / 30f);
		if (!happened()) throw new Exception("this step did not happen: " + name);
		Console.WriteLine("[" + Time.time.ToString("F1") + " s] " + name);
	}

	public static int Main()
	{
		// A fresh install each run: the saves go to a folder of their own, removed at the end.
		string saves = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "example-" + Guid.NewGuid().ToString("N"));
		try
		{
			Play(saves);
			return 0;
		}
		catch (Exception e)
		{
			Console.WriteLine(e.Message);
			return 1;
		}
		finally
		{
			if (System.IO.Directory.Exists(saves)) System.IO.Directory.Delete(saves, true);
		}
	}

	static void Play(string saves)
	{
		Scenes.Boot(saves);
		Scenes.Load("Garage");
		GarageSmash garage = Config.MyGarage;
		Step("Garage: the character stands by car 0", () => Config.MyCharacter, 1f);
		Say("coins " + garage.textCoins.text + ", respawns " + garage.textRespawn.text);

		Engine.Run(2f);
		Input.SetAxis("Vertical", 1f);
		Step("the character walks to car 0, which is ready to play", () => garage.Step == "Interract", 10f);
		Input.SetAxis("Vertical", 0f);
		Say("panel: " + (garage.CanvasCarReady.activeSelf ? "ready" : "locked"));

		garage.OnClickLoading();
		Step("loading screen, GO appears", () => garage.BtGo.activeSelf, 6f);
		Say("best time " + garage.textLDBestTime.text + ", CP " + garage.textLDBestCP.text + ", coins " + garage.textLDCoins.text + ", respawns " + garage.textLDRespawn.text);
		garage.OnClickPlay();
		Step("PLAY: the race scene is loaded", () => SceneManager.GetActiveScene().name == "FreeFlight" && Config.MySmash, 2f);

		MissionSmash race = Config.MySmash;
		Step("the character gets into the car and the controls come back", () => Config.Step == 1 && Config.AllControl.activeSelf, 8f);
		Say("CP " + race.smashUI.textCP.text + ", time " + race.smashUI.textTime.text + ", coins " + race.smashUI.textCoins.text + ", stars " + Config.STARS);

		Input.SetAxis("Vertical", 1f);
		Step("through the start line: the countdown starts", () => Config.MissionStep == 1, 8f);
		Input.SetAxis("Vertical", -1f);
		Step("the car waits for the barrier to open", () => race.colisionStart.activeSelf == false, 5f);
		Input.SetAxis("Vertical", 1f);
		Step("first checkpoint", () => race.CurrentCheck.CP == 2, 15f);
		Say("CP " + race.smashUI.textCP.text + ", time " + race.smashUI.textTime.text + ", coins " + race.smashUI.textCoins.text);

		Step("the car hits a dead zone: the lost dialog", () => Config.Step == 8, 15f);
		Input.SetAxis("Vertical", 0f);
		LostGui lost = Config.MyManageDialog.myLostGui;
		Say(lost.goTitleLost.GetComponentInChildren<Text>().text + ": CP " + lost.textCP.text + ", respawn at " + lost.textRespawnCP.text + ", respawns " + lost.textNBRespawn.text);

		lost.onClick_UseRespawn();
		Step("respawn at the checkpoint: the mission loading dialog, GO", () => Config.MyManageDialog.myLoadingGui.BtGo.activeSelf, 5f);
		Config.MyManageDialog.myLoadingGui.BtGo.GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
		Step("back in the car at checkpoint 2", () => Config.Step == 1, 8f);
		Say("CP " + race.smashUI.textCP.text + ", time " + race.smashUI.textTime.text + ", stars " + Config.STARS + ", " + race.smashUI.goInOneGo.text);
	}
}
