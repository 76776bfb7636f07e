/*
 * Each scene's Awake goes through this code, but the device setup runs only once per process. That
 * setup fixes display options, classifies the screen by its long side in inches, derives layout
 * ratios against the fictive Config resolution, and copies saved PlayerPrefs values into static
 * Config fields. Afterwards every scene records its Scene in Config, the ORIGINAL scene can spawn
 * the saved car as "Player", and the low-fps check flag is reread.
 */
using System;
using UnityEngine;

public class StartUp : MonoBehaviour
{
	public Config.SceneEnum Scene;
	public bool initCAR;

	private void Awake()
	{
		// Set true at the end of this block, so later scene loads skip straight to the per-scene
		// steps.
		if (!Config.isInitailzed)
		{
			Config.DEBUG = true;
			Screen.sleepTimeout = -1;
			QualitySettings.SetQualityLevel(1, true);
			Application.targetFrameRate = 45;
			int longSide = Mathf.Max(Screen.width, Screen.height);
			int shortSide = Mathf.Min(Screen.width, Screen.height);
			if (Application.platform == RuntimePlatform.WindowsEditor)
			{
				Config.screenDPI = 149f;
			}
			else
			{
				Config.screenDPI = Screen.dpi;
			}
			// Long side divided by DPI gives inches: 1920 px at 320 dpi is 6 in, which is
			// Tablette; at 420 dpi it is about 4.6 in, which is MiniTablette. A zero DPI leaves
			// every size flag false.
			if (longSide >= 1280 && Config.screenDPI != 0f)
			{
				float inches = longSide / Config.screenDPI;
				if (inches > 5.5f)
				{
					Config.Tablette = true;
				}
				else if (inches >= 4f)
				{
					Config.MiniTablette = true;
				}
			}
			else if (longSide < 700)
			{
				Config.Mini = true;
			}
			if (Config.DEBUG)
			{
				Utils.Log("Mini : " + Config.Mini + " - Tablette : " + Config.Tablette + " - MiniTablette : " + Config.MiniTablette + " - DPI : " + Screen.dpi + "(" + Screen.width + ")");
			}
			float aspect = (float)longSide / shortSide;
			// Uses FictifWidth before the next step may stretch it.
			Config.WidthRealRatio = longSide / Config.FictifWidth;
			// Wider than 1.82:1 keeps the fictive height and widens the width; otherwise the width
			// is kept and the height is derived.
			if (aspect > 1.82f)
			{
				Config.FictifWidth = Config.FictifHeight * longSide / shortSide;
			}
			else
			{
				Config.FictifHeight = Config.FictifWidth * shortSide / longSide;
			}
			Config.WidthRatio = longSide / Config.FictifWidth;
			Config.HeightRatio = shortSide / Config.FictifHeight;
			Config.HeightRealRatio = shortSide / 480f;
			Config.COINS = PlayerPrefs.GetInt("coins", 0);
			Config.STARS = PlayerPrefs.GetInt("stars", 3);
			if (PlayerPrefs.GetInt("unlimitedrespawn", 0) == 1)
			{
				Config.UNLIMITEDRESPAWN = true;
			}
			else
			{
				Config.UNLIMITEDRESPAWN = false;
			}
			if (PlayerPrefs.GetInt("unlockall", 0) == 1)
			{
				Config.UNLOCKALL = true;
				Config.UNLIMITEDRESPAWN = true;
			}
			else
			{
				Config.UNLOCKALL = false;
			}
			if (PlayerPrefs.GetInt("lefthand", 1) == 0)
			{
				Config.leftHand = false;
			}
			else
			{
				Config.leftHand = true;
			}
			// Green blood is forced on and saved on every first launch.
			PlayerPrefs.SetInt("greenblood", 1);
			Config.greenBlood = true;
			Config.AdUnpersonalised = PlayerPrefs.GetInt("adunpersonalised", -1);
			Config.PadMode = PlayerPrefs.GetInt("pad", 1);
			Config.Quality = PlayerPrefs.GetInt("quality", 0);
			if (PlayerPrefs.GetInt("muteall", 0) == 0)
			{
				Config.muteAll = false;
				AudioListener.pause = false;
			}
			else
			{
				Config.muteAll = true;
				AudioListener.pause = true;
			}
			if (PlayerPrefs.GetInt("mutemusic", 0) == 0)
			{
				Config.muteMusic = false;
			}
			else
			{
				Config.muteMusic = true;
			}
			LoadPub();
			CosSinFast.InitTab();
			GameObject clicButton = (GameObject)Instantiate(Resources.Load("ClicButton"));
			clicButton.name = "ClicButton";
			DontDestroyOnLoad(clicButton);
			GameObject thirdParty = (GameObject)Instantiate(Resources.Load("ThirdParty"));
			thirdParty.name = "ThirdParty";
			DontDestroyOnLoad(thirdParty);
			Config.isInitailzed = true;
		}
		Config.SCENE = Scene;
		if (Scene == Config.SceneEnum.ORIGINAL && initCAR)
		{
			Vector3 position = new Vector3(-319f, 41f, -985f);
			int carId = PlayerPrefs.GetInt("car-id", 0);
			// A stored id of 12 loads SmashCar9; a negative id loads SmashCar0.
			carId = Mathf.Clamp(carId, 0, 9);
			((GameObject)Instantiate(Resources.Load("car/SmashCar" + carId), position, Quaternion.identity)).name = "Player";
		}
		// A missing key reads as 0, which enables the check.
		if (PlayerPrefs.GetInt("checklowfps", 0) <= 1)
		{
			Config.checkLowFps = true;
		}
		else
		{
			Config.checkLowFps = false;
		}
	}

	private void LoadPub()
	{
		Config.PubProvider = PlayerPrefs.GetInt("pubprovider", 0);
	}
}
