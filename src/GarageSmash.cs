/*
 * Drives the garage scene, where the player walks between cars, unlocks them, customizes them,
 * picks a character and starts the race scene. Awake registers this object in Config, spawns the
 * character and puts the panels into their idle state; Start swaps the UI labels for Chinese text
 * through the lookup table. Panel state is held in three strings, Step, StepCustom and
 * StepCharacter, which SelectUI, SelectCustomUI and SelectCharacterUI change; each switch records
 * the camera's current pose and resets countViewMove. LateUpdate then eases the camera toward the
 * pose for the new state and shows the matching canvas when it arrives. Update runs the toast
 * timer, the Escape key, dragging in the paint view, the background load of the race scene and the
 * countdown for time-locked cars.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System;
using System.Collections.Generic;

public class GarageSmash : MonoBehaviour
{
	[Header("CUSTOM")]
	public CarInfoSmash[] allCars;
	/// <summary>
	/// Shared plate material; ChangePlate swaps its main texture, so every object using it shows
	/// the new plate.
	/// </summary>
	public Material materialPlate;
	/// <summary>
	/// Indexed by the saved "plate" value after it is clamped to 0..7, so this array needs at least
	/// eight entries.
	/// </summary>
	public Texture[] texturePlates;
	public Texture[] textureEffects;
	public Texture[] allBodyTextures;

	[Header("DIALOG")]
	public GameObject CanvasInterract;
	public GameObject CanvasCustomize;
	public GameObject CanvasCustomTire;
	public GameObject CanvasCustomPaint;
	public GameObject CanvasCustomPlate;
	public GameObject CanvasCustomMusic;
	public GameObject CanvasLoading;
	public GameObject CanvasCharacter;
	public GameObject CanvasMenu;
	public DailyBonus CanvasDailyBonus;

	[Header("CAMERA")]
	public Transform CustomArmature;
	public Button viewMoveTireBT;
	public Button viewMovePlateBT;
	public Button viewMovePaintBT;
	public Button viewMoveMusicBT;
	public Transform CustumView_Tire;
	public Transform CustumView_TireLook;
	public Transform CustumView_Plate;
	public Transform CustumView_PlateLook;
	public Transform CustumView_Music;
	public Transform CustumView_MusicLook;
	public Vector3 CustumView_Paint = new Vector3(0f, 135f, 0f);
	public AudioSource audioViewMove;
	public Transform CustumView_Character;
	public Transform CustumView_CharacterLook;

	[Header("BUY")]
	public Text textCoins;
	public Text textRespawn;
	public GameObject CanvasBuy;
	public Text textToast;
	public AudioSource audioIAP;

	[Header("CAR PLAY")]
	public GameObject CanvasCarReady;
	public GameObject CanvasCarLockedPrice;
	public GameObject CanvasCarLockedTime;
	public GameObject CanvasCarLockedRun;
	public Text txtTimeUnlock;
	public Text txtCarLockedPrice;
	public Text txtCarLockedRun;

	[Header("DIVERS")]
	public GameObject FPS;
	public PaintMenu myPainter;
	public Button btLeaderboard;

	[Header("LOADING")]
	public GameObject BtGo;
	public GameObject BtLoading;
	public GameObject BtHome;
	public GameObject BtPleasewait;
	public Text txtLoading;
	public Text textLDBestTime;
	public Text textLDBestCP;
	public Text textLDCoins;
	public Text textLDRespawn;
	public Text textLDLeaderboard;
	public Text txtLDInOneGO;
	public Text txtLDWorldRank;
	public Text txtTips;

	[Header("REALTIME")]
	public bool buyActive = false;
	public string Step;
	public string StepCustom;
	public string StepCharacter;
	/// <summary>
	/// Car the player last interacted with. UpdateInfoCar, OnClickUnlock and the tire and paint
	/// steps read it, so it must be set before those run.
	/// </summary>
	public CarInfoSmash currentCar;
	public AudioSource audioClic;
	/// <summary>
	/// Seconds from a fixed epoch to the first launch. It is persisted under "secfirstlaunch", and
	/// time-locked cars count their unlock delay from it.
	/// </summary>
	public double TimeFirstLaunch = 0;

	private Transform thisTransform;
	/// <summary>
	/// Phase of the camera transition in radians, from 0 to π. The start value π means no
	/// transition is running, so LateUpdate leaves the camera alone until a Select method resets it
	/// to 0.
	/// </summary>
	private float countViewMove = Mathf.PI;
	/// <summary>
	/// Radians per second added to countViewMove, so each transition takes π / 4.5 ≈ 0.7 s.
	/// </summary>
	private float SpeedCamMove = 4.5f;
	/// <summary>
	/// Camera pose when the current transition began. It is the start point of every Slerp/Lerp in
	/// LateUpdate.
	/// </summary>
	private Vector3 viewStartPos;
	/// <summary>
	/// Camera pose saved on entering Customize or Character. The "Back" steps fly the camera back
	/// to it.
	/// </summary>
	private Vector3 viewCharPos;
	private Quaternion viewStartRot;
	private Quaternion viewCharRot;
	private Vector3 normalCam;
	private Quaternion currentRotation;
	/// <summary>
	/// Unit offset direction for the paint orbit camera: behind the car and raised 15°. Awake sets
	/// it.
	/// </summary>
	private Vector3 backwardUp;
	private float distanceCustomCar = 4.8f;
	/// <summary>
	/// Euler angles of the paint orbit. x is the pitch, clamped by RotateView, and y is the yaw
	/// accumulated from dragging.
	/// </summary>
	private Vector3 rotateView = new Vector3(0f, 45f, 0f);
	/// <summary>
	/// Pitch limits for the paint orbit: x is the minimum (-10°) and y is the maximum (15°).
	/// </summary>
	private Vector2 minAngle = new Vector2(-10f, 15f);

	float previousX = 0;
	float previousY = 0;
	bool leftClick = false;
	private float TOUCH_SCALE_FACTOR = 0.1f;

	private float countToast = 0;
	private double TimeNow = 0;
	private double TimeLeft = 0;
	private bool CalculUnlockTime = false;
	private float tmpCountSec = 0;
	/// <summary>
	/// Static, so it outlives this component. It is non-null only while the race scene loads with
	/// activation held back; OnClickPlay and OnClickPlayAbort set it back to null.
	/// </summary>
	static AsyncOperation loadingLevel;
	/// <summary>
	/// 0 means idle, 1 means the loading panel waits for the load and the minimum delay, and 2
	/// means GO is shown.
	/// </summary>
	private int StepLoading = 0;
	private float countWait2Sec = 0;
	private int StepLoadingLabel = 0;
	private float countLoadingLabel = 0;

	private AdmobController admobController;
	private Dictionary<string, string> dict = new Dictionary<string, string>();

	/// <summary>
	/// Fills the English-to-Chinese label table used by SetText and SetBuyText. Keys are matched
	/// against the whole label text, and Dictionary.Add throws on a duplicate key, so each new key
	/// must be distinct.
	/// </summary>
	public GarageSmash()
	{
		dict.Add("PARKING", "停车场");
		dict.Add("STORE", "商店");
		dict.Add("ALREADY BOUGHT", "你已经购买");
		dict.Add("Any purchase will remove ads", "任何购买将删除广告");
		dict.Add("PRICE TO UNLOCK", "解锁价格");
		dict.Add("UNLOCK", "解锁");
		dict.Add("3 TIMES", "3 次");
		dict.Add("PLAY", "开始");
		dict.Add("PAINT", "改装");
		dict.Add("$0.99", "0.99元");
		dict.Add("$5.99", "5.99元");
		dict.Add("$29.99", "29.99元");
		dict.Add("TO UNLOCK", "解锁");
		dict.Add("UNLOCKING TIME", "解锁时间");
		dict.Add("CHARACTER", "角色");
		dict.Add("OK", "确定");
		dict.Add("CUSTOMIZATION", "改装");
		dict.Add("CAR RADIO", "车载收音机");
		dict.Add("ON AIR", "广播");
		dict.Add("No Radio", "没有收音机");
		dict.Add("RESET", "重置");
		dict.Add("UNDO", "撤消");
		dict.Add("RENDER", "提供");
		dict.Add("DAILY BONUS", "日常奖励");
		dict.Add("Get one BONUS each day !", "每天获取一份奖励");
		dict.Add("WHEELS", "车轮");
		dict.Add("DAY 1", "第一天");
		dict.Add("DAY 2", "第二天");
		dict.Add("DAY 3", "第三天");
		dict.Add("DAY 4", "第四天");
		dict.Add("DAY 5", "第五天");
		dict.Add("DAY 6", "第六天");
		dict.Add("DAY 7 AND +", "第七天及以后");
		dict.Add("TAKE", "领取");
		dict.Add("FINISHED RUN", "已完成比赛");
		dict.Add("FINISHED RUN : <color=orange>0x</color>", "已完成比赛 : <color=orange>0x</color>");
		dict.Add("FREE TEXTURES", "免费纹理");
		dict.Add("<color=orange>2x : </color>RUNS NEEDED", "<color=orange>2x : </color>需要完成比赛");
		dict.Add("<color=orange>4x : </color>RUNS NEEDED", "<color=orange>4x : </color>需要完成比赛");
		dict.Add("LICENSE PLATE", "出牌");
		dict.Add("BEST RECORD", "最佳记录");
		dict.Add("IN ONE GO", "一口气");
		dict.Add("RANK #10", "等级 #10");
		dict.Add("TIME", "时间");
		dict.Add("SMASH CAR HIT", "飞一般的感觉");
		dict.Add("LOADING...", "加载中...");
		dict.Add("LAUNCHING...", "加载中...");
		dict.Add("GO", "开始");
		dict.Add("ABORT", "取消");
		dict.Add("AIR CONTROL : in mid-air, use the <color=orange>brake pedal</color> to slow down the car", "空中控制 : 在半空中，使用 <color=orange>制动踏板</color> 使车辆减速");
		dict.Add("CP", "关卡");
	}

	void Awake()
	{
		// Other components reach the garage through Config.MyGarage, so this must run before they
		// use it.
		Config.MyGarage = this;
		admobController = Config.MyAdmob;
		FPS.SetActive(Config.DEBUG);
		audioClic = Config.MyAudioClic;

		thisTransform = transform;
		textToast.transform.parent.gameObject.SetActive(false);

		InstanceCharacter();
		// Starts with the camera following the character. The three Select calls below then hide
		// every canvas except the main menu.
		thisTransform.GetComponent<CameraMove>().ChangeControlFocus(Config.PlayerControlEnum.Character, true);
		SelectUI("None");
		SelectCustomUI("None", false);
		SelectCharacterUI("None");
		ChangePlate(PlayerPrefs.GetInt("plate", 0));
		// sin 15° ≈ 0.259, so normalizing (0, 0.259, -1) gives about (0, 0.250, -0.966). At
		// distance 4.8 the camera sits about 1.2 up and 4.6 back before the orbit rotation is
		// applied.
		backwardUp = new Vector3(0, Mathf.Sin(Mathf.Deg2Rad * 15), -1);
		backwardUp.Normalize();

		// SUPERBONUS
		string su = PlayerPrefs.GetString("secfirstlaunch", "0");
		TimeFirstLaunch = double.Parse(su);
		if (TimeFirstLaunch == 0)
		{
			TimeFirstLaunch = (DateTime.UtcNow - new DateTime(2015, 1, 1)).TotalSeconds;
			PlayerPrefs.SetString("secfirstlaunch", TimeFirstLaunch.ToString());
			PlayerPrefs.Save();
		}

		// The painter stays hidden until the paint step calls BeginPaint.
		myPainter.myTexturePainter.gameObject.SetActive(false);

		showAdmobNow = false;
		StepLoading = 0;

		CanvasCharacter.GetComponent<CharacterMenu>().animDoor.SetTrigger("CloseDoor");
		CanvasCharacter.GetComponent<CharacterMenu>().audioDoor.PlayDelayed(0.5f);
	}

	void Start()
	{
		ADHelper.Instance.ShowBanner();
		GoogleAnalytics.Instance.LogScreen ("Garage");

		// Start runs after every Awake in the scene, so Config values set there are ready for the
		// coin display and the label swaps.
		RefreshCoins();
		btLeaderboard.gameObject.SetActive(false);

		// CHINESE
		SetBuyText();

		// SetText replaces only labels whose whole text is a key in dict; other labels are left as
		// they are.
		SetText(CanvasCarLockedPrice.transform);
		SetText(CanvasCarLockedRun.transform);
		SetText(CanvasCarLockedTime.transform);
		SetText(CanvasCarReady.transform);
		SetText(CanvasCharacter.transform);
		SetText(CanvasCustomize.transform);
		SetText(CanvasCustomMusic.transform);
		SetText(CanvasCustomPaint.transform);
		SetText(CanvasCustomPlate.transform);
		SetText(CanvasCustomTire.transform);
		SetText(CanvasDailyBonus.transform);
		SetText(CanvasInterract.transform);
		SetText(CanvasLoading.transform);
		SetText(CanvasMenu.transform);
		SetText(myPainter.transform);
	}

	private void ShowDailyBonus()
	{
		CanvasDailyBonus.HaveToShowDailyBonus();
	}

	void OnEnable()
	{
		AudioListener.pause = false;
		PlayMusicBackground(true);
	}

	void PlayMusicBackground(bool yes)
	{
		if(yes == true)
		{
			// Resumes from the position saved in Config.AudioTime, so the music carries on across
			// scene changes and the music preview. It plays only when it is stopped and music is
			// not muted.
			GetComponent<AudioSource>().time = Config.AudioTime;
			if(GetComponent<AudioSource>().isPlaying == false && Config.muteMusic == false)
			{
				GetComponent<AudioSource>().Play();
			}
		}
		else
		{
			// Stores the position before stopping, so the next call with true resumes from there.
			Config.AudioTime = GetComponent<AudioSource>().time;
			GetComponent<AudioSource>().Stop();
		}
	}

	void OnApplicationPause(bool isPause)
	{
		// On resume, keeps audio paused when everything is muted, because OnEnable unpauses the
		// listener.
		if (!isPause)
		{
			if (Config.muteAll)
			{
				AudioListener.pause = true;
			}
		}
	}

	// CHANGE PLATE
	public void ChangePlate(int plate)
	{
		// Clamping keeps an out-of-range saved value from indexing past texturePlates.
		plate = Mathf.Clamp(plate, 0, 7);
		materialPlate.mainTexture = texturePlates[plate];
	}

	public void RefreshCoins()
	{
		textCoins.text = Utils.FormatSpaceNumber(Config.COINS);
		if(Config.UNLIMITEDRESPAWN == true)
		{
			// Unlimited respawns replace the star count with a fixed label.
			textRespawn.text = "无限";
		}
		else
		{
			textRespawn.text = Utils.FormatSpaceNumber(Config.STARS);
		}
	}

	public void showToast(string msg)
	{
		// Shown for 4 seconds; Update counts this down and hides the toast's parent.
		countToast = 4;
		textToast.text = msg;
		textToast.transform.parent.gameObject.SetActive(true);
	}

	/// <summary>
	/// Replaces the character with a new one built from the saved "char-id", clamped to 0..4 and
	/// loaded from Resources. An existing character hands over its position and yaw before it is
	/// destroyed. On the first spawn the character uses the spawn point of the saved car, clamped
	/// to 0..9, so allCars needs at least ten entries.
	/// </summary>
	private void InstanceCharacter()
	{
		Config.Step = 5;
		Vector3 lastPos;
		float lastAngleY;
		if(Config.MyCharacterGO)
		{
			lastPos = Config.MyCharacter.transform.position;
			lastAngleY = Config.MyCharacter.transform.eulerAngles.y;
			// DestroyImmediate removes the old object at once, so the new one made below is the
			// only "Character" in the scene.
			DestroyImmediate(Config.MyCharacterGO);
		}
		else
		{
			int carID = PlayerPrefs.GetInt("car-id",0);
			carID = Mathf.Clamp(carID, 0, 9);
			lastPos = allCars[carID].Spawn.position;
			lastAngleY = allCars[carID].Spawn.eulerAngles.y;
		}

		int charID = PlayerPrefs.GetInt("char-id",0);
		charID = Mathf.Clamp(charID, 0, 4);
		GameObject charGO = Instantiate(Resources.Load("character/Character" + charID), lastPos, Quaternion.identity) as GameObject;
		charGO.name = "Character";
		charGO.transform.eulerAngles = new Vector3(0, lastAngleY, 0);
	}

	bool showAdmobNow = false;

	void Update()
	{
		if(countToast > 0)
		{
			countToast -= Time.deltaTime;
			if(countToast <= 0)
			{
				countToast = 0;
				textToast.transform.parent.gameObject.SetActive(false);
			}
		}

		if(Input.GetKeyDown(KeyCode.Escape))
		{
			// Escape closes the innermost layer first: the loading panel, then the shop, then the
			// customize or character view, and otherwise it goes back to the menu.
			if(StepLoading != 0)
			{
				OnClickPlayAbort();
			}
			else if(buyActive == true)
			{
				OnClickBuyHide();
			}
			else if(Step == "Customize")
			{
				OnClickBack();
			}
			else if(Step == "Character")
			{
				OnClickBackCharacter();
			}
			else
			{
				OnClickMenu();
			}
		}

		// CUSTOM PAINTER
        if (Step == "Customize" && StepCustom == "Paint")
        {
            // A press is ignored while a UI element is selected, so clicks on the paint controls
            // do not start a camera drag.
            if (Input.GetMouseButtonDown(0) && !EventSystem.current.currentSelectedGameObject)
            {
                previousX = Input.mousePosition.x;
                previousY = Input.mousePosition.y;
                leftClick = true;
            }
            else if (Input.GetMouseButtonUp(0))
            {
                leftClick = false;
            }

            // Dragging rotates the orbit only when the painter is not painting, so strokes on the
            // car do not also turn the view.
            if(leftClick && !myPainter.myTexturePainter.isPainting)
            {
                float rotX = (Input.mousePosition.x - previousX);
                float rotY = (Input.mousePosition.y - previousY);
                if(previousY != 0)
                {
                    // Horizontal motion turns the yaw and vertical motion the pitch. A 100 px drag
                    // to the right adds 10° of yaw; a 100 px drag upward subtracts 5° of pitch.
                    RotateView(-rotY * TOUCH_SCALE_FACTOR * 0.5f, rotX * TOUCH_SCALE_FACTOR);
                }

                previousX = Input.mousePosition.x;
                previousY = Input.mousePosition.y;

            }
        }

		if(StepLoading == 1)
		{
			countWait2Sec += Time.deltaTime;

			countLoadingLabel += Time.deltaTime;
			// Every 0.2 s the dots step through 0, 1, 2, 3, 2, 1 and repeat, so one full cycle
			// takes 1.2 s.
			if(countLoadingLabel > 0.2f)
			{
				countLoadingLabel = 0;
				if(StepLoadingLabel == 0)
				{
					txtLoading.text = "加载中";
				}
				else if(StepLoadingLabel == 1)
				{
					txtLoading.text = "加载中.";
				}
				else if(StepLoadingLabel == 2)
				{
					txtLoading.text = "加载中..";
				}
				else if(StepLoadingLabel == 3)
				{
					txtLoading.text = "加载中...";
				}
				else if(StepLoadingLabel == 4)
				{
					txtLoading.text = "加载中..";
				}
				else if(StepLoadingLabel == 5)
				{
					txtLoading.text = "加载中.";
				}
				StepLoadingLabel++;
				if(StepLoadingLabel > 5)
				{
					StepLoadingLabel = 0;
				}
			}

			// GO appears only after 3.8 s, or at once when ads are off, and only once the load
			// passes 0.8. With allowSceneActivation false, Unity holds progress at 0.9, so this
			// means the scene is loaded and waiting.
			if(countWait2Sec > 3.8f || Config.NOADS == true)
			{
				if(loadingLevel != null)
				{
					if(loadingLevel.progress > 0.8f)
					{
						StepLoading = 2;
						BtGo.SetActive(true);
						BtLoading.SetActive(false);
						countWait2Sec = 0;
					}
				}
			}
		}

		if(CalculUnlockTime == true)
		{
			tmpCountSec += Time.deltaTime;
			// Counts down whole seconds of play time; any leftover fraction carries into the next
			// frame.
			if(tmpCountSec >= 1)
			{
				tmpCountSec = tmpCountSec - 1;
				TimeLeft -= 1;
			}
			if(TimeLeft <= 0)
			{
				// When the countdown reaches zero, UpdateInfoCar finds the elapsed time past the
				// limit and shows the ready panel.
				CalculUnlockTime = false;
				UpdateInfoCar();
			}
			TimeSpan time = TimeSpan.FromSeconds(TimeLeft);
			// Hours are not wrapped at 24. For example, 169200 s left shows "47h 00m 00s".
			txtTimeUnlock.text = string.Format("{0}h {1:D2}m {2:D2}s", (int)time.TotalHours, time.Minutes, time.Seconds);
		}
	}

	public void OnClickLoading()
	{
		SelectUI("Loading");
	}

	public void OnClickPlay()
	{
		Config.AudioTime = GetComponent<AudioSource>().time;
		// Lets the race scene, already loaded by SelectUI("Loading"), activate. Clearing the
		// reference makes a later Escape or abort do nothing.
		loadingLevel.allowSceneActivation = true;
		loadingLevel = null;

		if (admobController != null) admobController.hideAd();
		BtGo.SetActive(false);
		BtHome.SetActive(false);
		BtPleasewait.SetActive(true);
	}

	public void OnClickPlayAbort()
	{
		// A null reference means no load is pending or GO was already pressed, and both cases are
		// ignored.
		if (loadingLevel == null) return; // GO was already pressed: the race scene is activating
		if (admobController != null) admobController.hideAd();
		loadingLevel.allowSceneActivation = true;
		loadingLevel = null;
		// The pending load is allowed to finish before the garage is reloaded from scratch, which
		// resets every panel and the loading state.
		SceneManager.LoadScene("Garage");
	}

	bool ShowInterstitial()
	{
		bool result = false;
		if(admobController != null)
		{
			// Shows an interstitial only when the counter modulo PubHz is 1; the counter moves on
			// either on a successful show or on every other call.
			if(Config.nbMissionMenu % Config.PubHz == 1)
			{
				result = admobController.showInterstitial();
				if(result == true)
				{
					Config.nbMissionMenu++;
				}
			}
			else
			{
				Config.nbMissionMenu++;
			}
		}
		return result;
	}

	public void OnClickMenu()
	{
		Config.AudioTime = GetComponent<AudioSource>().time;
		SceneManager.LoadScene("Menu");
	}

	public void OnClickLeaderboard()
	{
		Config.MyGarage.audioClic.Play();
		Config.MyGPSController.GPS_ShowLD();
		btLeaderboard.interactable = false;
	}

	public void OnClickAchivement()
	{
		Config.MyGarage.audioClic.Play();
		Config.MyGPSController.GPS_ShowAchivement();
	}

	public void OnClickCharacter()
	{
		SelectUI("Character");
	}

	public void InterractWithCar(CarInfoSmash item)
	{
		// Car clicks are ignored while the race scene loads.
		if(StepLoading != 0)
		{
			return;
		}
		// Selecting the same car again does nothing unless the view is back at "None", and
		// selecting nothing twice does nothing. A null item deselects the car and returns to the
		// menu.
		if(currentCar == item)
		{
			if(currentCar == null || Step != "None")
			{
				return;
			}
		}
		currentCar = item;
		if(currentCar)
		{
			// The customize camera orbits and looks at CustomArmature, so it is moved onto the
			// chosen car here.
			CustomArmature.position = currentCar.transform.position;
			CustomArmature.rotation = currentCar.transform.rotation;
			SelectUI("Interract");
		}
		else
		{
			SelectUI("None");
		}
	}

	private void SelectUI(string step)
	{
		// Selecting the step that is already active is ignored, so the camera pose and loading
		// state are not reset.
		if(step == Step)
		{
			return;
		}

		Step = step;
		CanvasInterract.SetActive(false);
		// Leaving any step stops the unlock countdown; the "Interract" branch turns it back on
		// through UpdateInfoCar when needed.
		CalculUnlockTime = false;
		CanvasCustomize.SetActive(false);
		CanvasLoading.SetActive(false);
		CanvasCharacter.SetActive(false);
		CanvasMenu.SetActive(false);

		if(Step == "None")
		{
			CanvasMenu.SetActive(true);
			thisTransform.GetComponent<CameraMove>().ChangeControlFocus(Config.PlayerControlEnum.Character, false);
			Config.AllControl.SetActive(true);
		}
		else if(Step == "Interract")
		{
			CanvasMenu.SetActive(true);
			CanvasInterract.SetActive(true);
			UpdateInfoCar();
		}
		else if (Step == "Customize")
		{
			// The pose saved here is where the "Back" step returns the camera. The customize
			// canvases appear later, when LateUpdate finishes the move into the paint view.
			viewCharPos = thisTransform.position;
			viewCharRot = thisTransform.rotation;
			SelectCustomUI("Paint", false);
			Config.AllControl.SetActive(false);
			Config.MyCharacter.InputReset();
		}
		else if (Step == "Character")
		{
			viewCharPos = thisTransform.position;
			viewCharRot = thisTransform.rotation;
			SelectCharacterUI("Chooser");
			Config.AllControl.SetActive(false);
			Config.MyCharacter.InputReset();
		}
		else if(Step == "Loading")
		{
			CanvasLoading.SetActive(true);
			Config.AllControl.SetActive(false);
			Config.MyCharacter.InputReset();

			int idCar = 0;
			if(currentCar)
			{
				idCar = currentCar.ID;
			}
			// The chosen car is saved so that the race scene and the next garage spawn can read
			// it. With no car selected, car 0 is saved.
			PlayerPrefs.SetInt("car-id", idCar);
			PlayerPrefs.Save();

			showAdmobNow = true;
			StepLoading = 1;
			StepLoadingLabel = 0;
			countWait2Sec = 0;
			countLoadingLabel = 0;

			// STOP MUSIC
			if(GetComponent<AudioSource>().isPlaying)
			{
				// Stores the music position only if it is playing, so a position saved earlier is
				// not overwritten.
				Config.AudioTime = GetComponent<AudioSource>().time;
			}
			GetComponent<AudioSource>().Stop();

			BtGo.SetActive(false);
			BtLoading.SetActive(true);
			BtHome.SetActive(true);
			BtPleasewait.SetActive(false);
			// Starts the race scene in the background with activation held back, so it waits until
			// OnClickPlay.
			loadingLevel = SceneManager.LoadSceneAsync("FreeFlight");
			loadingLevel.allowSceneActivation = false;
			SetLoadingScreen();
		}
	}

	private void SelectCustomUI(string step, bool forceCanvasActivateNow)
	{
		// Before switching, the step being left is settled: tire and plate previews go back to
		// their saved values, the music preview gives way to the background track again, and paint
		// is saved and applied to the car.
		if(step == StepCustom)
		{
			return;
		}

		// LOAD USER PREF
		if (StepCustom == "Tire")
		{
			currentCar.RestoreTire();
		}
		else if (StepCustom == "Plate")
		{
			ChangePlate(PlayerPrefs.GetInt("plate", 0));
		}
		else if(StepCustom == "Music")
		{
			PlayMusicBackground(true);
		}
		else if(StepCustom == "Paint")
		{
			myPainter.BackAndSaveTexture();
			currentCar.SetMainTexture();
		}

		StepCustom = step;
		CanvasCustomPlate.SetActive(false);
		CanvasCustomPaint.SetActive(false);
		CanvasCustomTire.SetActive(false);
		CanvasCustomMusic.SetActive(false);

		viewStartPos = thisTransform.position;
		viewStartRot = thisTransform.rotation;
		// Resetting to 0 starts a new camera transition from the current pose. The view buttons
		// stay disabled until LateUpdate reports that the camera has arrived.
		countViewMove = 0;
		CustomMenuDisableBT(false);

		if(StepCustom != "None")
		{
			audioViewMove.Play ();
			thisTransform.GetComponent<CameraMove>().ChangeControlFocus(Config.PlayerControlEnum.None, true);
		}

		if (StepCustom == "Paint")
		{
			// The orbit's yaw is set relative to the car's heading, so the paint view starts at
			// the same angle around any car.
			rotateView = new Vector3 (CustumView_Paint.x, CustumView_Paint.y + CustomArmature.eulerAngles.y, CustumView_Paint.z);
			// On entry from SelectUI the paint canvas waits until the camera arrives; the paint
			// button shows it at once.
			if(forceCanvasActivateNow == true)
			{
				CanvasCustomPaint.SetActive (true);
			}
			myPainter.BeginPaint ();
		}
		else if(StepCustom == "Tire")
		{
			audioClic.Play ();
			CanvasCustomTire.SetActive (true);
		}
		else if(StepCustom == "Plate")
		{
			audioClic.Play ();
			CanvasCustomPlate.SetActive(true);
		}
		else if(StepCustom == "Music")
		{
			audioClic.Play ();
			PlayMusicBackground (false);
			CanvasCustomMusic.SetActive(true);
		}
		else if(StepCustom == "Back")
		{
			// Only hides the customize panel. LateUpdate then flies the camera back to viewCharPos
			// and calls SelectUI("None").
			CanvasCustomize.SetActive(false);
		}
	}

	private void SelectCharacterUI(string step)
	{
		if(step == StepCharacter)
		{
			return;
		}

		StepCharacter = step;
		viewStartPos = thisTransform.position;
		viewStartRot = thisTransform.rotation;
		countViewMove = 0;

		if(StepCharacter != "None")
		{
			audioViewMove.Play ();
			thisTransform.GetComponent<CameraMove>().ChangeControlFocus(Config.PlayerControlEnum.None, true);
		}

		if(StepCharacter == "Chooser")
		{
			// CanvasCharacter itself is shown by LateUpdate when the camera reaches the character
			// view.
			CanvasCharacter.GetComponent<CharacterMenu>().animDoor.SetTrigger("OpenDoor");
			Instantiate(Resources.Load("Fade"));
		}
		else if(StepCharacter == "Back")
		{
			Instantiate(Resources.Load("Fade"));
			CanvasCharacter.SetActive(false);
			CanvasCharacter.GetComponent<CharacterMenu>().animDoor.SetTrigger("CloseDoor");
		}
	}

	public void OnClickPaint()
	{
		SelectUI("Customize");
	}

	public void OnClickBuyShow()
	{
		buyActive = true;
		audioClic.Play();
		CanvasBuy.SetActive(true);
		CanvasBuy.GetComponent<BuyGui>().showBuy();
		textToast.transform.parent.gameObject.SetActive(false);
		Config.AllControl.SetActive(false);
		Config.MyCharacter.InputReset();
	}

	public void OnClickBuyHide()
	{
		buyActive = false;
		audioClic.Play();
		CanvasBuy.SetActive(false);
		RefreshCoins();
		Config.AllControl.SetActive(true);
	}

	public void OnClickUnlock()
	{
		// Spends coins only when the balance covers the price. The saved "car-<ID>" flag set to 1
		// is what UpdateInfoCar reads as owned.
		if(Config.COINS >= currentCar.PriceToUnlock)
		{
			Config.COINS -= currentCar.PriceToUnlock;
			RefreshCoins();
			PlayerPrefs.SetInt("car-" + currentCar.ID, 1);
			PlayerPrefs.SetInt("coins", Config.COINS);
			PlayerPrefs.Save();
			showToast("汽车已解锁!");
			audioIAP.Play();
			UpdateInfoCar();
		}
		else
		{
			audioClic.Play();
			showToast("你没有足够的金币");
		}
	}

	public void OnClickTire()
	{
		SelectCustomUI("Tire", true);
	}

	public void OnClickPlate()
	{
		SelectCustomUI("Plate", true);
	}

	public void OnClickMusic()
	{
		SelectCustomUI("Music", true);
	}

	public void OnClickPainter()
	{
		SelectCustomUI("Paint", true);
	}

	public void OnClickBack()
	{
		SelectCustomUI("Back", true);
	}

	public void OnClickBackCharacter()
	{
		// The chosen character is committed and respawned in the old one's place before the camera
		// flies back.
		CanvasCharacter.GetComponent<CharacterMenu>().SetNewCharacter();
		InstanceCharacter();
		SelectCharacterUI("Back");
	}

	private void CustomMenuDisableBT(bool yes)
	{
		viewMoveTireBT.interactable = yes;
		viewMovePlateBT.interactable = yes;
		viewMovePaintBT.interactable = yes;
		viewMoveMusicBT.interactable = yes;
	}

	void LateUpdate()
	{
		if(Step == "Character")
		{
			if(StepCharacter == "Chooser")
			{
				if(countViewMove < Mathf.PI)
				{
					// Easing (1 - cos t) / 2 runs from 0 at t = 0 to 1 at t = π, with a slow start
					// and end. At t = π/2 it is 0.5.
					countViewMove += Time.deltaTime * SpeedCamMove;
					if(countViewMove >= Mathf.PI)
					{
						countViewMove = Mathf.PI;
						CanvasCharacter.SetActive(true);
					}

					thisTransform.position = Vector3.Slerp(viewStartPos, CustumView_Character.position, (-Mathf.Cos(countViewMove)+1)/2) ;
					Quaternion quaterDesired = Quaternion.LookRotation(CustumView_CharacterLook.position - CustumView_Character.position);
					thisTransform.rotation = Quaternion.Lerp(viewStartRot, quaterDesired, (-Mathf.Cos(countViewMove)+1)/2);
				}
			}
			else if(StepCharacter == "Back")
			{
				if(countViewMove < Mathf.PI)
				{
					countViewMove += Time.deltaTime * SpeedCamMove;
					if(countViewMove >= Mathf.PI)
					{
						countViewMove = Mathf.PI;
					}

					thisTransform.position = Vector3.Slerp(viewStartPos, viewCharPos, (-Mathf.Cos(countViewMove)+1)/2) ;
					thisTransform.rotation = Quaternion.Lerp(viewStartRot, viewCharRot, (-Mathf.Cos(countViewMove)+1)/2);
				}
				else
				{
					// The move back to the saved pose is done, so the garage returns to free
					// control.
					SelectUI("None");
				}
			}
		}
		else if(Step == "Customize")
		{
			if(StepCustom == "Tire")
			{
				if(countViewMove < Mathf.PI)
				{
					countViewMove += Time.deltaTime * SpeedCamMove;
					if(countViewMove >= Mathf.PI)
					{
						countViewMove = Mathf.PI;
						CustomMenuDisableBT(true);
					}

					thisTransform.position = Vector3.Slerp(viewStartPos, CustumView_Tire.position, (-Mathf.Cos(countViewMove)+1)/2) ;
					Quaternion quaterDesired = Quaternion.LookRotation(CustumView_TireLook.position - CustumView_Tire.position);
					thisTransform.rotation = Quaternion.Lerp(viewStartRot, quaterDesired, (-Mathf.Cos(countViewMove)+1)/2);
				}
			}
			else if(StepCustom == "Plate")
			{
				if(countViewMove < Mathf.PI)
				{
					countViewMove += Time.deltaTime * SpeedCamMove;
					if(countViewMove >= Mathf.PI)
					{
						countViewMove = Mathf.PI;
						CustomMenuDisableBT(true);
					}

					thisTransform.position = Vector3.Slerp(viewStartPos, CustumView_Plate.position, (-Mathf.Cos(countViewMove)+1)/2) ;
					Quaternion quaterDesired = Quaternion.LookRotation(CustumView_PlateLook.position - CustumView_Plate.position);
					thisTransform.rotation = Quaternion.Lerp(viewStartRot, quaterDesired, (-Mathf.Cos(countViewMove)+1)/2);
				}
			}
			else if(StepCustom == "Music")
			{
				if(countViewMove < Mathf.PI)
				{
					countViewMove += Time.deltaTime * SpeedCamMove;
					if(countViewMove >= Mathf.PI)
					{
						countViewMove = Mathf.PI;
						CustomMenuDisableBT(true);
					}

					thisTransform.position = Vector3.Slerp(viewStartPos, CustumView_Music.position, (-Mathf.Cos(countViewMove)+1)/2) ;
					Quaternion quaterDesired = Quaternion.LookRotation(CustumView_MusicLook.position - CustumView_Music.position);
					thisTransform.rotation = Quaternion.Lerp(viewStartRot, quaterDesired, (-Mathf.Cos(countViewMove)+1)/2);
				}
			}
			else if(StepCustom == "Paint")
			{
				// The paint move stops at 0.95π, where the easing is about 0.994, and then jumps
				// to π. From then on the else branch follows the orbit directly, so dragging moves
				// the camera.
				if(countViewMove < Mathf.PI * 0.95f)
				{
					countViewMove += Time.deltaTime * SpeedCamMove;
					if(countViewMove >= Mathf.PI * 0.95f)
					{
						countViewMove = Mathf.PI;
						CustomMenuDisableBT(true);
						CanvasCustomize.SetActive(true);
						CanvasCustomPaint.SetActive(true);
					}

					currentRotation = Quaternion.Euler (rotateView.x, rotateView.y, rotateView.z);
					// The orbit target is recomputed every frame, so a drag during the move still
					// changes where the camera lands.
					normalCam = CustomArmature.position + currentRotation * backwardUp * distanceCustomCar;
					thisTransform.position = Vector3.Slerp(viewStartPos, normalCam, (-Mathf.Cos(countViewMove)+1)/2) ;
					thisTransform.rotation = Quaternion.Lerp(viewStartRot, Quaternion.LookRotation(CustomArmature.position - thisTransform.position), (-Mathf.Cos(countViewMove)+1)/2);
				}
				else
				{
					currentRotation = Quaternion.Euler (rotateView.x, rotateView.y, rotateView.z);
					normalCam = CustomArmature.position + currentRotation * backwardUp * distanceCustomCar;
					thisTransform.position = normalCam;
					thisTransform.LookAt(CustomArmature.position);
				}
			}
			else if(StepCustom == "Back")
			{
				if(countViewMove < Mathf.PI)
				{
					countViewMove += Time.deltaTime * SpeedCamMove;
					if(countViewMove >= Mathf.PI)
					{
						countViewMove = Mathf.PI;
						CustomMenuDisableBT(true);
					}

					thisTransform.position = Vector3.Slerp(viewStartPos, viewCharPos, (-Mathf.Cos(countViewMove)+1)/2) ;
					thisTransform.rotation = Quaternion.Lerp(viewStartRot, viewCharRot, (-Mathf.Cos(countViewMove)+1)/2);
				}
				else
				{
					SelectUI("None");
				}
			}
		}
	}

	private void RotateView(float x, float y)
	{
		// Pitch is clamped to -10..15°; yaw is left unbounded.
		rotateView += new Vector3(x, y, 0);
		rotateView.x = Mathf.Clamp(rotateView.x, minAngle.x, minAngle.y);
	}

	private void UpdateInfoCar()
	{
		CanvasCarReady.SetActive(false);
		CanvasCarLockedPrice.SetActive(false);
		CanvasCarLockedTime.SetActive(false);
		CanvasCarLockedRun.SetActive(false);

		int pref = PlayerPrefs.GetInt("car-" + currentCar.ID, 0);
		int numfinishedrun = PlayerPrefs.GetInt("finishedrun", 0);

		// Unlock rules are checked in order: a time lock, then a required number of finished runs,
		// then price or ownership. A car with a time lock is never checked for runs or price, and
		// UNLOCKALL skips every lock.
		if(currentCar.TimeToUnlockDay > 0 && Config.UNLOCKALL == false)
		{
			TimeNow = (DateTime.UtcNow - new DateTime(2015, 1, 1)).TotalSeconds;
			TimeLeft = TimeNow - TimeFirstLaunch;
			// For example, with TimeToUnlockDay 2 the limit is 172800 s. If 3600 s have passed
			// since the first launch, 169200 s remain.
			if(TimeLeft > currentCar.TimeToUnlockDay * 3600 * 24)
			{
				CanvasCarReady.SetActive(true);
			}
			else
			{
				TimeLeft = currentCar.TimeToUnlockDay * 3600 * 24 - TimeLeft;
				CalculUnlockTime = true;
				tmpCountSec = 0;
				CanvasCarLockedTime.SetActive(true);
			}
		}
		else if(currentCar.FinishedRunUnlock > 0 && Config.UNLOCKALL == false)
		{
			if(numfinishedrun >= currentCar.FinishedRunUnlock)
			{
				CanvasCarReady.SetActive(true);
			}
			else
			{
				txtCarLockedRun.text = currentCar.FinishedRunUnlock + " TIME";
				CanvasCarLockedRun.SetActive(true);
			}
		}
		else if (currentCar.PriceToUnlock == 0 || pref == 1 || Config.UNLOCKALL == true)
		{
			CanvasCarReady.SetActive(true);
		}
		else
		{
			CanvasCarLockedPrice.SetActive(true);
			txtCarLockedPrice.text = currentCar.PriceToUnlock.ToString();
		}
	}

	private void SetLoadingScreen()
	{
		txtLDInOneGO.gameObject.SetActive(false);
		txtLDWorldRank.gameObject.SetActive(false);

		int finishedinonego = PlayerPrefs.GetInt("finished_inonego", 0);
		if(finishedinonego == 1)
		{
			txtTips.text = "<color=lime>恭喜!</color> <color=white>你完成了这次比赛 <color=orange>没有掉落</color></color>";
		}

		int bestCP = PlayerPrefs.GetInt("bestcp", 0);
		int gpsRank = PlayerPrefs.GetInt("gps_rank", 0);
		float gpsTime = PlayerPrefs.GetFloat("gps_highscore", 0);
		// A best checkpoint of 0 means no run yet; 13 is treated as the full course, which also
		// shows the one-go and rank badges.
		if (bestCP == 0)
		{
			textLDBestTime.text = "--:--.<size=35>--</size>";
			textLDBestCP.text = "0/13";
		}
		else if(bestCP == 13)
		{
			if(finishedinonego == 1)
			{
				txtLDInOneGO.gameObject.SetActive(true);
			}
			if(gpsRank > 0)
			{
				txtLDWorldRank.gameObject.SetActive(true);
				txtLDWorldRank.text = "等级 #" + gpsRank;
			}

			float localTime = PlayerPrefs.GetFloat("cp" + bestCP + "-time", 0);
			float gpsTimeHack = Mathf.Min(gpsTime, localTime);
			float bestTime;
			// A stored server time under 30 s, including the default 0, is ignored. Otherwise the
			// lower of the server and local times is shown; for example, server 95.2 and local
			// 97.0 show 95.2.
			if(gpsTime < 30)
			{
				bestTime = localTime;
			}
			else
			{
				bestTime = gpsTimeHack;
			}

			textLDBestTime.text = Utils.FormatSeconds(bestTime, 35);
			textLDBestCP.text = bestCP + "/13";
		}
		else
		{
			float localTimeOther = PlayerPrefs.GetFloat("cp" + bestCP + "-time", 0);
			textLDBestTime.text = Utils.FormatSeconds(localTimeOther, 35);
			textLDBestCP.text = bestCP + "/13";
		}

		textLDCoins.text = Utils.FormatSpaceNumber(Config.COINS);

		if(Config.UNLIMITEDRESPAWN == true)
		{
			textLDRespawn.text = "无限";
		}
		else
		{
			textLDRespawn.text = Utils.FormatSpaceNumber(Config.STARS);
		}

		textLDLeaderboard.text = "只有 <color=orange>" + Utils.FormatSpaceNumber(Config.MyFinishedLD.finishedLD_Finished) + " / " + Utils.FormatSpaceNumber(Config.MyFinishedLD.finishedLD_Player) + "</color> 玩家\n<size=20>完成了比赛，没有掉落!</size>";
	}

	public void OnClickResetPlayerPref()
	{
		// Erases every saved value, including coins, unlocks and the first-launch time.
		PlayerPrefs.DeleteAll();
	}

	private void SetText(Transform tf)
	{
		Text[] texts = tf.GetComponentsInChildren<Text>();
		foreach (Text text in texts)
		{
			if(dict.ContainsKey(text.text))
			{
				text.text = dict[text.text];
			}
		}
	}

	public void SetBuyText()
	{
		Text[] texts = CanvasBuy.GetComponentsInChildren<Text>();
		foreach (Text text in texts)
		{
			// Coin labels have only the word replaced, so the amount stays. The unlock-everything
			// label gets a fixed two-line text, and any other label uses the exact-match table.
			if(text.text.Contains("COINS"))
			{
				text.text = text.text.Replace("COINS", "金币");
			}
			else if(text.text.Contains("UNLOCK EVERYTHING"))
			{
				text.text = "<size=35><color=white>解锁所有内容</color></size>\r\n    车 / 角色 / 所有内容";
			}
			else if(dict.ContainsKey(text.text))
			{
				text.text = dict[text.text];
			}
		}
	}
}
