/*
 * Checks start-up by setting the screen and saved preferences, loading the garage, and asserting
 * that Config holds the device class, screen ratios and saved values, then that the persistent
 * objects survive a scene change and the saved car is spawned.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class StartUpTests : World
{
	[Fact]
	public void StartUpReadsTheDeviceAndTheSavedSettingsOnceAndSpawnsTheSavedCar()
	{
		Screen.width = 1920;
		Screen.height = 1080;
		Screen.dpi = 420f;
		PlayerPrefs.SetInt("coins", 1234);
		PlayerPrefs.SetInt("stars", 7);
		PlayerPrefs.SetInt("unlockall", 1);
		PlayerPrefs.SetInt("lefthand", 0);
		PlayerPrefs.SetInt("pad", 2);
		PlayerPrefs.SetInt("muteall", 1);
		PlayerPrefs.SetInt("car-id", 12);
		PlayerPrefs.Save();

		Scenes.Load("Garage");

		// A 1920 × 1080 screen at 420 dpi is expected to be classed as MiniTablette and neither of
		// the other two classes.
		Assert.True(Config.MiniTablette);
		Assert.False(Config.Tablette || Config.Mini);
		// The real ratios are screen size over 800 × 480; both scaled ratios use the width ratio
		// 2.4, and FictifHeight is 1080 / 2.4 = 450.
		Assert.Equal(1920f / 800f, Config.WidthRealRatio, 3);
		Assert.Equal(1080f / 480f, Config.HeightRealRatio, 3);
		Assert.Equal(450f, Config.FictifHeight, 2);
		Assert.Equal(2.4f, Config.WidthRatio, 3);
		Assert.Equal(2.4f, Config.HeightRatio, 3);
		Assert.Equal(1234, Config.COINS);
		Assert.Equal(7, Config.STARS);
		Assert.True(Config.UNLOCKALL && Config.UNLIMITEDRESPAWN);
		Assert.False(Config.leftHand);
		Assert.Equal(2, Config.PadMode);
		Assert.True(Config.muteAll);
		GameObject clic = GameObject.Find("ClicButton"), third = GameObject.Find("ThirdParty");
		AudioSource clicSound = Config.MyAudioClic;
		IAPManager store = Config.MyIAP;

		SceneManager.LoadScene("FreeFlight");
		Engine.Frame();
		Engine.Frame();

		// The click, third-party, sound and store objects are expected to be the same instances
		// after the scene change.
		Assert.Same(clic, GameObject.Find("ClicButton"));
		Assert.Same(third, GameObject.Find("ThirdParty"));
		Assert.Same(clicSound, Config.MyAudioClic);
		Assert.Same(store, Config.MyIAP);
		Assert.Equal(Config.SceneEnum.ORIGINAL, Config.SCENE);
		GameObject player = GameObject.Find("Player");
		Assert.Same(Config.MyPlayer.gameObject, player);
		// Saved car id 12 is expected to dress the body with the SmashCar9 material.
		Assert.Equal("SmashCar9", player.transform.Find("Body").GetComponent<Renderer>().sharedMaterial.name);
	}
}
