/*
 * Drives the mission loading dialog. showLoadingMission(true) pauses audio, shows an ad, fills the
 * stat texts from PlayerPrefs and Config, and enables this component. Update then animates the
 * loading dots and, after about 3.8 seconds (or at once when Config.NOADS is set), swaps the
 * loading button for the go button and disables itself. showLoadingMission(false) resumes audio,
 * hides the ad and may show an interstitial through ShowInt, which reads and advances the shared
 * Config.nbMissionJouer counter.
 */
using UnityEngine.SceneManagement;
using UnityEngine;
using UnityEngine.UI;

public class LoadingMissionGui : MonoBehaviour {

	public Text textBestTime, textBestCP, textCoins, textRespawn, textLeaderboard;
	public Text txtInOneGO, txtWorldRank, txtTips, Loading;
	public GameObject BtGo, BtLoading;

	/// <summary>
	/// Time since the dialog opened; it is compared against 3.8 to decide when to show the go
	/// button.
	/// </summary>
	float countLoading;
	/// <summary>
	/// Resets every 0.2 seconds, so the loading label changes five times a second.
	/// </summary>
	float countLoading2;
	/// <summary>
	/// Cycles 0 to 5, so the dots grow to three and shrink back; a full cycle takes 1.2 seconds.
	/// </summary>
	int StepLoading;
	AdmobController admobController;

	void Awake() {
		// May be null; every use below checks it first.
		admobController = Config.MyAdmob;
	}

	void Update() {
		countLoading += Time.deltaTime;
		countLoading2 += Time.deltaTime;

		if (countLoading2 > 0.2f) {
			countLoading2 = 0;
			if (StepLoading==0) {
				Loading.text ="加载中";
			} else if (StepLoading==1) {
				Loading.text ="加载中.";
			} else if (StepLoading==2) {
				Loading.text ="加载中..";
			} else if (StepLoading==3) {
				Loading.text ="加载中...";
			} else if (StepLoading==4) {
				Loading.text ="加载中..";
			} else if (StepLoading==5) {
				Loading.text ="加载中.";
			}
			StepLoading ++;
			if (StepLoading > 5) {
				StepLoading = 0;
			}
		}

		// Disabling the component stops Update until showLoadingMission(true) enables it again;
		// with NOADS this happens on the first frame.
		if (countLoading >= 3.8 || Config.NOADS) {
			enabled = false;
			BtGo.SetActive (true);
			BtLoading.SetActive (false);

		}
	}

	public void showLoadingMission(bool yes) {

		GetComponentInParent<ManageDialog> ().showLoadingMission (yes);
		AudioListener.pause = yes;

		if (yes) {

            if (admobController != null)
            {
				admobController.showAd ();
			}
            
			txtInOneGO.gameObject.SetActive (false);
			txtWorldRank.gameObject.SetActive (false);

			// The tip text only changes when this flag is set; otherwise it keeps its current
			// text.
			if (PlayerPrefs.GetInt ("finished_inonego") == 1) {
				txtTips.text = "<color=lime>恭喜 !</color> <color=white>你完成了这个关卡 <color=orange>没有掉落</color></color>";
			}

			// Zero means no progress, 13 is treated as the finished race, and any other value
			// shows the stored time for that checkpoint.
			int lastCP = PlayerPrefs.GetInt ("bestcp", 0);
			if (lastCP == 0) {

				textBestTime.text = "--:--.<size=35>--</size>";
				textBestCP.text = "0/" + Config.MySmash.TotalNumberCP;

			} else if (lastCP == 13) { //cp finish

				if (PlayerPrefs.GetInt ("finished_inonego") == 1) {
					txtInOneGO.gameObject.SetActive (true);
				}
				if (PlayerPrefs.GetInt ("gps_rank") > 0) {
					txtWorldRank.gameObject.SetActive (true);
					txtWorldRank.text = "等级 #" + PlayerPrefs.GetInt ("gps_rank");
				}

				float timeHS = PlayerPrefs.GetFloat ("gps_highscore",0);
				float submit = PlayerPrefs.GetFloat ("cp" + lastCP + "-time", 0);
				float best;
				// A leaderboard score below 30 is ignored; otherwise the lower time wins, e.g.
				// 95.2 and 97.0 give 95.2, while 0 and 97.0 give 97.0.
				if (timeHS < 30 ) {
					best = submit;
				} else {
					best = Mathf.Min (timeHS, submit);
				}
				textBestTime.text = Utils.FormatSeconds (best, 35);
				textBestCP.text = lastCP + "/" + Config.MySmash.TotalNumberCP;

			} else {
				
				float lastTime = PlayerPrefs.GetFloat ("cp" + lastCP + "-time", 0);
				textBestTime.text = Utils.FormatSeconds (lastTime, 35);
				textBestCP.text = lastCP + "/" + Config.MySmash.TotalNumberCP;
			}

			textCoins.text = Utils.FormatSpaceNumber (Config.COINS);
			if (Config.UNLIMITEDRESPAWN) {
				textRespawn.text = "无限";
			} else {
				textRespawn.text = Utils.FormatSpaceNumber (Config.STARS);
			}
			textLeaderboard.text = "只有 <color=orange>" + Utils.FormatSpaceNumber(Config.MyFinishedLD.finishedLD_Finished) + " / " + Utils.FormatSpaceNumber(Config.MyFinishedLD.finishedLD_Player) + "</color> 玩家\n<size=20>完成了比赛，没有掉落!</size>";

			countLoading = 0;
			// 999 passes the 3.8 threshold on the first Update, so debug skips the wait.
			if (Config.DEBUG) {
				countLoading = 999;
			}
			// Counters are reset before enabling, so each opening starts the dots and the wait
			// from zero.
			countLoading2 = 0;
			StepLoading = 0;
			BtGo.SetActive (false);
			BtLoading.SetActive (true);
			enabled = true;
		} else {

            IAS_Manager.RefreshBanners(0, 1);

			if (admobController != null) {
				admobController.hideAd ();
			}


			ShowInt ();
		}


	}
	/// <summary>
	/// When the counter is a multiple of PubHz, it advances only if the interstitial actually
	/// shows, so a failed attempt is retried on the next close; e.g. with PubHz 3, counter 0 tries,
	/// 1 and 2 just advance, 3 tries again. With no ad controller the counter never moves.
	/// </summary>
	void ShowInt() {

        if (admobController != null)
        {
            if (Config.nbMissionJouer % Config.PubHz == 0)
            {
                if (admobController.showInterstitial())
                {
                    Config.nbMissionJouer++;
                }
            }
            else
            {
                Config.nbMissionJouer++;
            }
        }
	}
}
