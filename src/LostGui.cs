/*
 * Runs the end-of-run result panel for both a loss (Type 0) and a win (any other Type). showLost
 * stores the type and, after a delay set by Invoke, calls ShowLostDialog, which has ManageDialog
 * show the panel and fills its texts from Config.MySmash. On a win it also counts finished runs in
 * PlayerPrefs, may show a special reward and may submit the time through Config.MyGPSController.
 * Update then polls that controller's message and login flag each frame to drive the leaderboard
 * label and buttons. The Type field is shared state: showLost writes it, and ShowLostDialog and
 * Update read it. Start swaps label text on child Text components, using exact matches from dict
 * or a "CP" substring replacement.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class LostGui : MonoBehaviour {
	
	public Text textTime;
	public Text textCP;
	public Text textRespawnCP;
	public Text textLeaderboard;
	public Text textNBRespawn;
	public Text textNBRespawnWatch;
	public Text textLeaderboardMsg;
	public GameObject goNewRecordTime;
	public GameObject goNewRecordCP;
	public GameObject goWin;
	public GameObject goLost;
	public GameObject goBuy;
    public GameObject goWinReward;
    public GameObject goTitleWin;
    public GameObject goTitleLost;
    public GameObject goInOneGo;
	public GameObject goLeaderboardHighScore;
    public GameObject goImageAdd;

	public AudioSource audioWin;
	public AudioSource audioLost;
	public AudioSource audioCoins;

    public GameObject animCoins;
    public GameObject animRespawnCoins;

    public Image imgLeaderboardHighscore;
    public Button btLeaderboardHighscore;
    public Button btLeaderboardShow;
    public Button btAchivementShow;
    public Button btRespawn;
    
    public GameObject goSpecialReward;
    public GameObject goSpecialCar;
    public GameObject goSpecialTexture;
    public Text specialTextNext;

    AdmobController admobController;

    /// <summary>
    /// Colors written as 0–255 channels divided by 255, so alpha 210 gives about 0.82. The color of
    /// imgLeaderboardHighscore doubles as state, because Update compares it with colorBlue to
    /// decide whether the highscore button may be enabled.
    /// </summary>
    Color colorGris;
    Color colorBlue;
    
	/// <summary>
	/// 0 selects the loss branch in ShowLostDialog and any other value the win branch, but Update
	/// treats only 1 as a win.
	/// </summary>
	private int Type;
	public AudioSource audioClic;
	/// <summary>
	/// Keys must equal a label's whole text, because SetText looks up t.text as is; Add throws on a
	/// duplicate key, so each key here must stay distinct.
	/// </summary>
	private Dictionary<string, string> dict = new Dictionary<string, string>();
	public LostGui(){
		colorGris = new Color (58f/255f, 58f/255f, 58f/255f, 210f/255f);
		colorBlue = new Color (33f/255f, 126f/255f, 221f/255f, 210f/255f);

		dict.Add("WATCH TO GET", "观看获取");
		dict.Add("BUY", "购买");
		dict.Add("New Highscore !","新纪录！");
		dict.Add("Click here to submit score", "点击此处提交分数");
		dict.Add("PARKING", "车库");
		dict.Add("ARE YOU SURE?", "你确定吗？");
		dict.Add("RETRY", "重试");
		dict.Add("RESPAWN", "复活");
		dict.Add("NEW RECORD", "新纪录！");
	}
	void Start () {
		btLeaderboardShow.gameObject.SetActive (false);
            // Every path below is resolved from the topmost transform, so the hierarchy must
            // contain CanvasMenu/WinLost with these children; Find returns null for a missing path
            // and the chained call then throws.
            Transform root =  goTitleLost.transform.root;
            goTitleLost.transform.Find("TitleText").GetComponent<Text>().text = "你输了";
            goTitleWin.transform.Find("TitleText").GetComponent<Text>().text = "你赢了";
            root.Find("CanvasMenu/WinLost/IASAdvert").gameObject.SetActive(false);
            root.Find("CanvasMenu/WinLost/LeaderboardTitle").gameObject.SetActive(false);
            root.Find("CanvasMenu/WinLost/Cp/Text").GetComponent<Text>().text = "关卡";
            root.Find("CanvasMenu/WinLost/Time/Text").GetComponent<Text>().text = "时间";
            root.Find("CanvasMenu/WinLost/ContentWin/btMenu/Text").GetComponent<Text>().text = "车库";
            root.Find("CanvasMenu/WinLost/ContentWin/btRetry/Text").GetComponent<Text>().text = "重试";
            Text retryCpText = root.Find("CanvasMenu/WinLost/ContentWin/btRetry/Text/Cp (1)").GetComponent<Text>();
            // Replace keeps the rest of the label and swaps only each "CP" occurrence.
            retryCpText.text = retryCpText.text.Replace("CP", "关卡");

            // GetComponentsInChildren without includeInactive skips inactive objects, so text
            // under children inactive at Start is left unchanged.
            SetText(goBuy.transform);
            SetText(goImageAdd.transform);
            SetText(goInOneGo.transform);
            SetText(goLeaderboardHighScore.transform);
            SetText(goLost.transform);
            SetText(goNewRecordCP.transform);
            SetText(goNewRecordTime.transform);
            // Both objects are later cloned by Instantiate, so converting their text here makes
            // the clones carry the new text.
            SetText(animCoins.transform);
            SetText(animRespawnCoins.transform);
	}
	/// <summary>
	/// With yes false the panel is hidden at once, though Type is still overwritten. On a loss the
	/// panel waits 3 s unless Config.LostDirectShow is set; the flag is cleared, so only the next
	/// loss skips the delay. On a win the panel waits 3 s and the coin animation starts one second
	/// later.
	/// </summary>
	public void showLost(bool yes, int type){
		Type = type;
		if(!yes){
			GetComponentInParent<ManageDialog>().showLost(false);
			return;
		}
		if(type == 0){
			audioLost.Play();
			float wait = 3f;
			if(Config.LostDirectShow){
				Config.LostDirectShow = false;
				wait = 0f;
			}
			// Invoke looks the method up by its name string, so renaming ShowLostDialog breaks
			// this call without a compile error.
			Invoke("ShowLostDialog", wait);
		}else{
			Invoke("ShowLostDialog", 3f);
			Invoke ("AddCoins", 4f);
		}
	}
	private void ShowLostDialog(){
        ADHelper.Instance.ShowBanner("");
        GetComponentInParent<ManageDialog> ().showLost (true);
		// Win-only content is hidden first so it does not carry over into a later loss.
		goInOneGo.SetActive (false);
        goSpecialReward.SetActive(false);
		if(Type == 0){ //LOST
			GoogleAnalytics.Instance.LogEvent ("Course Failed", "CP " + Config.MySmash.CurrentCheck.CP, string.Empty, 0);
			// Past checkpoint 1 the loss layout is shown; at CP 1 or below the win layout goWin is
			// shown instead, while the lost title stays.
			if(Config.MySmash.CurrentCheck.CP > 1){
	            goLost.SetActive(true);
	            goWin.SetActive(false);
	        }else{
	            goLost.SetActive(false);
	            goWin.SetActive(true);
	        }
			goWinReward.SetActive(false);
			goBuy.SetActive(false);
			btRespawn.interactable = true;
            goTitleWin.SetActive(false);
            goTitleLost.SetActive(true);
			textRespawnCP.text = "关卡 " + Config.MySmash.CurrentCheck.CP;
			if(Config.UNLIMITEDRESPAWN){
				textNBRespawn.text = "无限";
			}else{
				textNBRespawn.text = Config.STARS.ToString();
			}
			textNBRespawnWatch.text = "x" + Config.MySmash.WatchGetReswpawn;
			// Shows progress, e.g. "3/10" for checkpoint 3 of 10.
			textCP.text = Config.MySmash.CurrentCheck.CP + "/" + Config.MySmash.TotalNumberCP;
			goLeaderboardHighScore.SetActive(false);
		}
		else{ //WIN
            audioWin.Play();
            if (Config.MySmash.InOneGO){
                Config.MyFinishedLD.SetNewFinished();
				goInOneGo.SetActive(true);
				GoogleAnalytics.Instance.LogEvent ("Course Won", "In one go", string.Empty, 0);
			}else{
				GoogleAnalytics.Instance.LogEvent ("Course Won", "With retry" , string.Empty, 0);
			}
			// The persisted counter rises by one per win shown. Values 1 and 3 show the car
			// reward, 2 and 4 the texture reward, and from 5 on no special reward appears because
			// goSpecialReward was hidden above.
			int totalFinished = PlayerPrefs.GetInt("finishedrun",0);
			totalFinished ++;
			PlayerPrefs.SetInt("finishedrun",totalFinished);

			// Both reward objects are cleared before the branch, so at most one of them is
			// visible.
			goSpecialCar.SetActive(false);
			goSpecialTexture.SetActive(false);
			specialTextNext.text = string.Empty;

			if(totalFinished == 1){
				goSpecialReward.SetActive(true);
				goSpecialCar.SetActive(true);
				specialTextNext.text = "下一个奖励 : 纹理";
			}else if(totalFinished == 2){
				goSpecialReward.SetActive(true);
				goSpecialTexture.SetActive(true);
				specialTextNext.text = "下一个奖励 : che";
			}else if(totalFinished == 3){
				goSpecialReward.SetActive(true);
				goSpecialCar.SetActive(true);
				specialTextNext.text = "下一个奖励 : 纹理";
			}else if(totalFinished == 4){
				goSpecialReward.SetActive(true);
				goSpecialTexture.SetActive(true);
			}

            goWin.SetActive(true);
            goLost.SetActive(false);
            goTitleWin.SetActive(true);
            goTitleLost.SetActive(false);
			goWinReward.SetActive(true);
			goBuy.SetActive(false);
			btRespawn.interactable = true;
            textCP.text = Config.MySmash.CurrentCheck.CP + "/" + Config.MySmash.TotalNumberCP;
            goLeaderboardHighScore.SetActive(false);
            // Clearing the message makes Update show the default prompt until the controller posts
            // a submission result.
            Config.MyGPSController.GPS_Msg = string.Empty;
			// A new best time shows the highscore section; in both branches the button is greyed
			// out and currentTime is submitted.
			if(Config.MySmash.bestTime){
				goLeaderboardHighScore.SetActive(true);
                if (Config.MyGPSController.GPS_IsLogin()){
                    ActiveHighscoreBT(false);
                    Config.MyGPSController.GPS_LoginAndSubmitScore(Config.MySmash.currentTime);
                }
                else{
                    ActiveHighscoreBT(false);
                    Config.MyGPSController.GPS_LoginAndSubmitScore(Config.MySmash.currentTime);
                }
            }
        }
		textTime.text = Utils.FormatSeconds(Config.MySmash.currentTime, 35);
        // Record badges follow the bestCp and bestTime flags for both outcomes.
        goNewRecordCP.SetActive(Config.MySmash.bestCp);
        goNewRecordTime.SetActive(Config.MySmash.bestTime);
        textLeaderboard.text = "只有 <color=orange>" + Utils.FormatSpaceNumber(Config.MyFinishedLD.finishedLD_Finished) + " / " + Utils.FormatSpaceNumber(Config.MyFinishedLD.finishedLD_Player) + "</color> 玩家\n<size=22>完成了比赛，没有掉落!</size>";
        // Flushes the incremented finishedrun count to storage.
        PlayerPrefs.Save();
	}
    /// <summary>
    /// True makes the button blue and clickable, shows goImageAdd and clears GPS_Msg 2 s later
    /// through ResetLDMsg; false greys it out and disables it. Update reads the colour set here.
    /// </summary>
    void ActiveHighscoreBT(bool yes)
    {
        if (yes)
        {
            Invoke("ResetLDMsg", 2f);
            goImageAdd.SetActive(true);
            imgLeaderboardHighscore.color = colorBlue;
        btLeaderboardHighscore.interactable = true;
    }
    else
    {
            goImageAdd.SetActive(false);
            imgLeaderboardHighscore.color = colorGris;
        btLeaderboardHighscore.interactable = false;
    }
    }
    void ResetLDMsg()
    {
            Config.MyGPSController.GPS_Msg = string.Empty;
    }
    /// <summary>
    /// On a win the label mirrors GPS_Msg. The two error strings must match exactly to re-enable
    /// the button, and they stay shown until ResetLDMsg clears them, after which the default prompt
    /// returns.
    /// </summary>
    void Update()
    {
        if (Type == 1)
        { //WIN
            if (Config.MyGPSController.GPS_Msg != string.Empty)
            {
                textLeaderboardMsg.text = Config.MyGPSController.GPS_Msg;
                if (Config.MyGPSController.GPS_Msg == "Submission Error" || Config.MyGPSController.GPS_Msg == "Authentication Failed")
                {
                    ActiveHighscoreBT(true);
                }
            }
            else
            {
                textLeaderboardMsg.text = "点击这里提交成绩";
            }
        }
        // Only a blue (enabled) highscore button is toggled by the login flag; a grey one stays
        // disabled.
        if (imgLeaderboardHighscore.color == colorBlue)
        {
            btLeaderboardHighscore.interactable = !Config.MyGPSController.GPS_IsLoging;
        }
        btLeaderboardShow.interactable = !Config.MyGPSController.GPS_IsLoging;
        btAchivementShow.interactable = !Config.MyGPSController.GPS_IsLoging;
    }
	public void onClick_Home () {
		SceneManager.LoadScene ("Garage");
	}

	public void onClick_Retry () {
		Config.MyAudioClic.Play();
		// Hides the panel and restarts with 1, whereas onClick_UseRespawn passes the current
		// checkpoint.
		showLost(false,0);
		Config.myMissionManager.RetryMission(1);
	}
	public void onClick_WatchVideo () {
        // The buy panel is hidden and respawn re-enabled right away, before the video callback
        // runs.
        Config.MyAdmob.showRewardVideo(CallbackRewardFinish);
        goBuy.SetActive(false);
        btRespawn.interactable = true;
	}
	/// <summary>
	/// Adds WatchGetReswpawn to the stars and saves them under "stars"; e.g. 2 stars plus 3 gives
	/// 5.
	/// </summary>
	public void CallbackRewardFinish () {
		AddRespawnCoins();
        Config.STARS += Config.MySmash.WatchGetReswpawn;
        PlayerPrefs.SetInt("stars", Config.STARS);
        PlayerPrefs.Save();
        if (Config.UNLIMITEDRESPAWN){
            textNBRespawn.text = " 无限";
        }else{
            textNBRespawn.text = Config.STARS.ToString();
        }
		if(Config.myToast){
			Config.myToast.showToast("你获得 <color=orange>" + Config.MySmash.WatchGetReswpawn + " 复活 </color>!");
		}
	}
	public void onClick_UseRespawn () {
		Config.MyAudioClic.Play();
		Config.myMissionManager.RetryMission(Config.MySmash.CurrentCheck.CP);
	}
    public void OnClickBuy()
    {
        Config.MyAudioClic.Play();
        Config.MyManageDialog.OnClickShowBuy(true);
    }

    public void onClick_Leaderboard()
    {
        Config.MyAudioClic.Play();
        // Cancels a pending ResetLDMsg so an earlier timer cannot wipe the message produced by
        // this call.
        CancelInvoke("ResetLDMsg");
        Config.MyGPSController.GPS_ShowLD();
    }
	public void onClick_Achivement() {
        Config.MyAudioClic.Play();
        CancelInvoke("ResetLDMsg");
        Config.MyGPSController.GPS_ShowAchivement();
    }
	public void onClick_HisgscoreBT() {
        Config.MyAudioClic.Play();
        ActiveHighscoreBT(false);
        CancelInvoke("ResetLDMsg");
        Config.MyGPSController.GPS_LoginAndSubmitScore(Config.MySmash.currentTime);
    }
	/// <summary>
	/// Called when ManageDialog closes the buy panel; respawn is re-enabled only if stars remain or
	/// respawns are unlimited.
	/// </summary>
	public void onHideBuy (){ 
		if(Config.STARS > 0 || Config.UNLIMITEDRESPAWN){
			AddRespawnCoins();
			goBuy.SetActive(false);
			btRespawn.interactable = true;
			if(Config.UNLIMITEDRESPAWN){
				textNBRespawn.text = "无限";
			}else{
				textNBRespawn.text = Config.STARS.ToString();
			}			
		}
	}
	void ShowInt(){
		
	}
    /// <summary>
    /// Spawns three coin clones at 0, 0.4 and 0.8 s, each parented to ManageDialog's LostUI.
    /// </summary>
    void AddCoins()
    {
        audioCoins.Play();
        Invoke("LaunchCoinAnim", 0f);
        Invoke("LaunchCoinAnim", 0.4f);
        Invoke("LaunchCoinAnim", 0.8f);
    }
    void LaunchCoinAnim()
    {
        Instantiate(animCoins, Config.MyManageDialog.LostUI.transform);
    }
    /// <summary>
    /// Two clones at 0 and 0.6 s.
    /// </summary>
    void AddRespawnCoins()
    {
        audioCoins.Play();
        Invoke("LaunchRespawnCoinAnim", 0f);
        Invoke("LaunchRespawnCoinAnim", 0.6f);
    }
    void LaunchRespawnCoinAnim()
    {
        Instantiate(animRespawnCoins, Config.MyManageDialog.LostUI.transform);
    }
    /// <summary>
    /// An exact dict match wins; otherwise "CP" inside the text is replaced, e.g. a label "CP 3"
    /// keeps its number.
    /// </summary>
    void SetText(Transform tf)
    {
        Text[] texts = tf.GetComponentsInChildren<Text>();
        foreach (Text t in texts)
        {
            if (dict.ContainsKey(t.text))
                t.text = dict[t.text];
            else
            {
                if (t.text.Contains("CP"))
                    t.text = t.text.Replace("CP", "关卡");
            }
        }
    }
}
