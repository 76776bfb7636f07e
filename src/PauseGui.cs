/*
 * Pause menu controller: Awake finds the quality and control managers by scene object name and
 * overrides several label texts, and askForPause toggles pause by swapping Config.Step with 3,
 * freezing time and audio, hiding controls and showing the dialog. While paused, the handlers
 * switch control mode, the left-hand option and quality, each writing Config and PlayerPrefs, or
 * leave for another scene after undoing the freeze.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class PauseGui : MonoBehaviour {
		private ManageGUI myGui;
		private ManageQuality myQuality;
		public Text textQuality;
		public Text textControl;
	
		public GameObject btRetryingMission;
	
		public Image imgCtrlButton;
		public Image imgCtrlWheel;
		public Image imgCtrlGyro;
	
		public Sprite ctrlButton1;
		public Sprite ctrlButton2;
		public Sprite ctrlWheel1;
		public Sprite ctrlWheel2;
		public Sprite ctrlGyro1;
		public Sprite ctrlGyro2;

		public Toggle optLefthand;
		public Slider sliderQuality;
		void Awake() {
				// Both lookups need objects named Fps and ControlManager in the scene; otherwise
				// the chained GetComponent call throws.
				myQuality = (ManageQuality)GameObject.Find ("Fps").GetComponent (typeof(ManageQuality));
				myGui = (ManageGUI)GameObject.Find ("ControlManager").GetComponent (typeof(ManageGUI));
				// Labels are located from the slider's root transform by fixed paths, so renaming
				// any node in that hierarchy breaks these lookups.
				Transform root = sliderQuality.transform.root;
				//Unique text per translation locales
				root.Find("CanvasMenu/Pause/IASAdvert").gameObject.SetActive(false);
				root.Find("CanvasMenu/Pause/btResume/Text").GetComponent<Text>().text = "恢复";
				root.Find("CanvasMenu/Pause/btRetry/Text").GetComponent<Text>().text = "重试/复活";
				root.Find("CanvasMenu/Pause/btHome/Text").GetComponent<Text>().text = "车库";
				root.Find("CanvasMenu/Pause/TitlePause/TitleText").GetComponent<Text>().text = "暂停";
				root.Find("CanvasMenu/Pause/toggleControl/toggleLeft/Text").GetComponent<Text>().text = "左手模式";	
		}
	
		private void InitPauseDiag() {
				// Calling the click handlers reuses their sprite and pad setup, which also writes
				// the same pad value back to PlayerPrefs.
				if (Config.PadMode == 0) {
						onClick_ControlGyro();
				}
				if (Config.PadMode == 1) {
						onClick_ControlButton();
				}
				if (Config.PadMode == 2) {
						onClick_ControlWheel();
				}
				// Config.Quality values -1, 0 and 1 map to slider stops 0, 0.5 and 1; any other
				// value leaves the slider as it is.
				if (Config.Quality == -1) {
						sliderQuality.value = 0f;
						textQuality.text = "画质 : 低";
				}
				if (Config.Quality == 0) {
						sliderQuality.value = 0.5f;
						textQuality.text = "画质 : 中";
				}
				if (Config.Quality == 1) {
						sliderQuality.value = 1f;
						textQuality.text = "画质 : 高";
				}
				if (Config.leftHand) optLefthand.isOn = true;
				else optLefthand.isOn = false;
		}

		public void onClick_ControlButton() {
				imgCtrlButton.sprite = ctrlButton1;
				imgCtrlWheel.sprite = ctrlWheel2;
				imgCtrlGyro.sprite = ctrlGyro2;
				textControl.text = "控制 : 按键";
				Config.PadMode = 1;
				// Button mode shows only the right pad, wheel mode shows only the steer pad, and
				// gyro mode hides both.
				myGui.guiSteerPad.gameObject.SetActive(false);
				myGui.guiRightPad.gameObject.SetActive(true);
				PlayerPrefs.SetInt("pad", Config.PadMode);
				PlayerPrefs.Save();
		}
	
		public void onClick_ControlWheel() {
				imgCtrlButton.sprite = ctrlButton2;
				imgCtrlWheel.sprite = ctrlWheel1;
				imgCtrlGyro.sprite = ctrlGyro2;
				textControl.text = "控制 : 车轮";
				Config.PadMode= 2;
		myGui.guiSteerPad.gameObject.SetActive(true);
				myGui.guiRightPad.gameObject.SetActive(false);
				PlayerPrefs.SetInt("pad", Config.PadMode);
				PlayerPrefs.Save();
		}
	
		public void onClick_ControlGyro(){
				imgCtrlButton.sprite = ctrlButton2;
				imgCtrlWheel.sprite = ctrlWheel2;
				imgCtrlGyro.sprite = ctrlGyro1;
				textControl.text = "控制 : 旋转";
				Config.PadMode = 0;
				myGui.guiSteerPad.gameObject.SetActive(false);
				myGui.guiRightPad.gameObject.SetActive(false);
				PlayerPrefs.SetInt("pad", Config.PadMode);
				PlayerPrefs.Save();
		}
	
		public void onClickOptionLefthand(){
				Config.leftHand = optLefthand.isOn;
				if(Config.leftHand) {
						//				Switch to LEFT
						PlayerPrefs.SetInt("lefthand", 1);
				} else {
						//				Switch to RIGHT
						PlayerPrefs.SetInt("lefthand", 0);
				}
				myGui.UpdateLeftMode();
		}


		public void onClick_Resume() {
				askForPause();
		}
	
		public void onClick_Retry() {
				// Retry first unpauses through askForPause, which restores the saved step, before
				// the mission is marked lost.
				askForPause();
				Config.LostDirectShow = true;
				Config.myMissionManager.LostMission();
		}
	
		public void onClick_Garage() {
				// Leaving for another scene undoes the pause freeze here, since askForPause is not
				// called on this path.
				AudioListener.pause = false;
				Time.timeScale = 1;
				SceneManager.LoadScene("Garage");
		}
	
		public void onClick_Home() {
				AudioListener.pause = false;
				Time.timeScale = 1;
				SceneManager.LoadScene("Menu");
		}
	
		public void onClick_Quality() {
				float F_Quality = sliderQuality.value;
				// The slider's 0..1 range is cut into thirds; e.g. 0.5 falls in the middle band,
				// sets Config.Quality 0 and calls SetQuality(0.5).
				if (F_Quality < 0.33333334f)  {
						Config.Quality = -1;
						myQuality.SetQuality(0);
						PlayerPrefs.SetInt("quality", Config.Quality);
						PlayerPrefs.Save();
						textQuality.text = "画质 : 低";
				} else if (F_Quality > 0.6666667f) {
						Config.Quality = 1;
						myQuality.SetQuality(1);
						PlayerPrefs.SetInt("quality", Config.Quality);
						PlayerPrefs.Save();
						textQuality.text = "画质 : 高";
				} else {
						Config.Quality = 0;
						myQuality.SetQuality(0.5f);
						PlayerPrefs.SetInt("quality", Config.Quality);
						PlayerPrefs.Save();
						textQuality.text = "画质 : 中";
				}
		}
	
		/// <summary>
		/// Steps 2 and 6 only mute audio without entering pause, and steps 8 to 10 ignore the
		/// request.
		/// </summary>
		public void askForPause() {
			// do not allow pause when we are in cinematic mode missionOutCame
		if (Config.Step == 2 || Config.Step == 6)
			{
				// Always mute sound when pausing
				AudioListener.pause = true;
			}
			else if (Config.Step == 8 || Config.Step == 9 || Config.Step ==10)
			{
				return;
			}
			else if (Config.Step != 3)
			{
				// Save last Step and enter pause
				Config.LastStep = Config.Step;
				// Step 3 marks the game as paused, so the next call takes the else branch and
				// resumes.
				Config.Step = 3;
				// Hide Controls
				Config.AllControl.SetActive (false);
				// Freeze
				Time.timeScale = 0;
				AudioListener.pause = true;
				
				InitPauseDiag();
				GetComponentInParent<ManageDialog>().showPause (true);
			} else {

				// UnHide Controls
				Config.AllControl.SetActive (true);
				
				// Unfreeze
				Time.timeScale = 1;
				// With the global mute set, audio stays paused after resuming.
				if (!Config.muteAll)
					AudioListener.pause = false;
				
				// Restore last step
				Config.Step = Config.LastStep;
				// A saved step of 7 resumes as step 0 instead.
				if (Config.Step == 7)
					Config.Step = 0;
				GetComponentInParent<ManageDialog>().showPause (false);
			}
		}
}
