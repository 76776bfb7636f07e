/*
 * Static game state shared by every scene: settings read at start-up (StartUp), the player's
 * money and unlocks, the current control and race steps, and the objects that register
 * themselves in their Awake so that other scripts can reach them.
 */
using UnityEngine;

public static class Config
{
	public enum PlayerControlEnum { Car, Character, Ragdoll, None }
	public enum SceneEnum { ORIGINAL, CHAPTER1 }
	public enum MoneyEnum { Coin, Respawn, UnlimitedRespawn, UnlockAll }

	public const float TwoPi = Mathf.PI * 2f;
	// Speeds are kept in m/s; multiplying by 3.6 gives km/h.
	public const float SpeedAdjust = 3.6f;
	// An interstitial is offered every 3 missions.
	public const int PubHz = 3;
	// Fewer than 20 frames in a second counts as a slow second.
	public const int constLowFps = 20;

	public static bool isInitailzed;
	public static bool DEBUG;
	public static SceneEnum SCENE;

	// Screen class and layout ratios against the fictive 800x480 resolution.
	public static float FictifWidth = 800f;
	public static float FictifHeight = 480f;
	public static float WidthRatio = 1f;
	public static float HeightRatio = 1f;
	public static float WidthRealRatio = 1f;
	public static float HeightRealRatio = 1f;
	public static float screenDPI;
	public static bool Mini;
	public static bool MiniTablette;
	public static bool Tablette;

	// Saved player data and settings.
	public static int COINS;
	public static int STARS;
	public static bool UNLIMITEDRESPAWN;
	public static bool UNLOCKALL;
	public static bool NOADS;
	public static bool leftHand;
	public static bool greenBlood;
	public static int AdUnpersonalised;
	public static int PubProvider;
	public static int PadMode;
	public static int Quality;
	public static bool muteAll;
	public static bool muteMusic;
	public static float AudioTime;
	public static bool checkLowFps;
	public static int nbMissionJouer;
	public static int nbMissionMenu;

	// Control and race steps: Step 1 drives, 3 pauses, 5 walks, 6 falls after a loss, 7 waits,
	// 8 shows the lost dialog, 9 shows the win dialog, 33 shows the low frame rate dialog.
	public static PlayerControlEnum PlayerControl;
	public static int Step;
	public static int LastStep;
	public static int MissionStep;
	public static bool LostDirectShow;
	public static bool PauseBecauseInterstitial;

	// Objects that register themselves.
	public static GarageSmash MyGarage;
	public static AdmobController MyAdmob;
	public static IAPManager MyIAP;
	public static GPSController MyGPSController;
	public static FinishedLD MyFinishedLD;
	public static AudioSource MyAudioClic;
	public static CarPhysics MyPlayer;
	public static Character MyCharacter;
	public static GameObject MyCharacterGO;
	public static ManageGUI MyGUI;
	public static GameObject AllControl;
	public static ManageDialog MyManageDialog;
	public static ManageMission myMissionManager;
	public static MissionSmash MySmash;
	public static BloodController MyBlood;
	public static Toast myToast;
	public static ControlSettings MyControlSetting;
}
