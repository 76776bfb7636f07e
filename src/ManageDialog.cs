/*
 * Switches overlay panels (pause, loading, lost, low-FPS pause, buy) under a shared Canvas while
 * hiding the HUD CanvasUI whenever a panel is shown. Each show method turns on Canvas and its own
 * panel for true (off for false), turns off the other panels it lists, and sets CanvasUI to the
 * opposite state. Awake registers the instance as Config.MyManageDialog, which LostGui uses to
 * reach it. Closing the buy panel calls back into LostGui.onHideBuy, and GetInOutCarUI remembers
 * the last prompt status so repeated calls do nothing.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class ManageDialog : MonoBehaviour {

	public GameObject Canvas;
	public GameObject CanvasUI;
	public GameObject PauseUI;
	public GameObject LostUI;
	public GameObject LoadingMission;
	public GameObject PauseLowFpsUI;
    public GameObject BuyUI;

    public BuyGui myBuyGui;
    public LostGui myLostGui;
    public LoadingMissionGui myLoadingGui;

    public bool activeAchievement;

    public Text SpeedText;

    public PauseGui pauseMenu;
    public bool isBuyDialogDisplayed;

    public GameObject GetInCar;
    public GameObject GetOutCar;

    /// <summary>
    /// -1 matches no status, so the first GetInOutCarUI call always applies;
    /// ResetStatusInterractCar restores it.
    /// </summary>
    int currentStatusInterrractCar;

    private Dictionary<string, string> dict = new Dictionary<string, string>();
    public ManageDialog()
    {
        currentStatusInterrractCar = -1;

        dict.Add("CP", "关卡");
        dict.Add("BEST RECORD","最佳纪录");
        dict.Add("IN ONE GO", "一口气");
        dict.Add("RANK #10", "等级 #10");
        dict.Add("TIME", "时间");
        dict.Add("SMASH CAR HIT", "非一般的感觉");
        dict.Add("LOADING...", "加载中...");
        dict.Add("GO", "开始");
        dict.Add("ABORT", "取消");
        dict.Add("AIR CONTROL : in mid-air, use the <color=orange>brake pedal</color> to slow down the car", "空中控制 : 在半空中，使用 <color=orange>制动踏板</color> 使车辆减速");
    }
    void Awake () {
		Config.MyManageDialog = this;
        CanvasUI.SetActive(true);
        // Status 0 hides both car prompts; it takes effect because the stored status is still -1.
        GetInOutCarUI(0);
        // Only exact dict matches are replaced, without LostGui's "CP" substring rule.
        SetText(LoadingMission.transform);
	}
    void Update()
    {
        // F0 rounds to a whole number, e.g. 23.6 becomes "24".
        SpeedText.text = (Config.MyPlayer.Speed * Config.SpeedAdjust).ToString("F0") + "\n<size=24>km/h</size>";
    }
	public void showPause(bool yes){
		if(yes){
			Canvas.SetActive(true);
			PauseUI.SetActive(true);
		}else{
			Canvas.SetActive(false);
			PauseUI.SetActive(false);
		}
		LostUI.SetActive(false);
        LoadingMission.SetActive(false);
		PauseLowFpsUI.SetActive(false);
        BuyUI.SetActive(false);
		CanvasUI.SetActive(!yes);
	}
	public void showLoadingMission(bool yes){
		if(yes){
			Canvas.SetActive(true);
            LoadingMission.SetActive(true);
		}else{
			Canvas.SetActive(false);
            LoadingMission.SetActive(false);
        }
		LostUI.SetActive(false);
		PauseUI.SetActive(false);
		PauseLowFpsUI.SetActive(false);
        BuyUI.SetActive(false);
		CanvasUI.SetActive(!yes);
	}
	public void showLost(bool yes){
		if(yes){
			Canvas.SetActive(true);
			LostUI.SetActive(true);
		}else{
			Canvas.SetActive(false);
			LostUI.SetActive(false);
		}
        LoadingMission.SetActive(false);
		PauseUI.SetActive(false);
		PauseLowFpsUI.SetActive(false);
        BuyUI.SetActive(false);
		CanvasUI.SetActive(!yes);
	}

	public void showPauseLowFps(bool yes){
		if(yes){
			Canvas.SetActive(true);
			PauseLowFpsUI.SetActive(true);
		}else{
			Canvas.SetActive(false);
			PauseLowFpsUI.SetActive(false);
		}
		LoadingMission.SetActive(false);
		PauseUI.SetActive(false);
		LostUI.SetActive(false);
		// Unlike the other show methods, BuyUI is left as it is.
		CanvasUI.SetActive(!yes);
	}



    /// <summary>
    /// Closing the buy panel calls LostGui.onHideBuy, which re-enables respawn when stars are
    /// available.
    /// </summary>
    public void OnClickShowBuy(bool yes)
    {
        Config.MyAudioClic.Play();
        BuyUI.SetActive(yes);
        isBuyDialogDisplayed = yes;
        if (yes)
        {
            myBuyGui.showBuy();
        }
        else
            myLostGui.onHideBuy();
    }

    public void showAchievement()
    {
        // The "Achievement" resource is instantiated 3 s later; activeAchievement stays true until
        // hideAchievment is called.
        Invoke("ShowAchievmentNow", 3f);
    }
    void ShowAchievmentNow() {
        activeAchievement = true;
        GameObject g = Instantiate(Resources.Load("Achievement")) as GameObject;

    }

    public void hideAchievment()
    {
        activeAchievement = false;
    }

	public void OnCickPauseBT(){
		pauseMenu.askForPause();
	}
    public void OnCickGarageBT()
    {
		SceneManager.LoadScene("Garage");
    }

    /// <summary>
    /// 1 shows the get-in prompt, 2 the get-out prompt, and any other value hides both; an
    /// unchanged status returns early.
    /// </summary>
    public void GetInOutCarUI(int status)
    {
        if (currentStatusInterrractCar == status)
            return;

        currentStatusInterrractCar = status;
        if(status == 1)
        {
            GetInCar.SetActive(true);
        } else
        {
            GetInCar.SetActive(false);
        }
        if (status == 2)
        {
            GetOutCar.SetActive(true);
        }
        else
        {
            GetOutCar.SetActive(false);
        }
    }

    public void OnClickGetInCar()
    {
        Config.MyCharacter.InputInteraction(true);
        GetInOutCarUI(0);
        Config.AllControl.SetActive(false);
    }
    public void OnClickGetOutCar()
    {
        // Car mode hides the shared controls and any other mode shows them before the interaction
        // input is sent.
        if (Config.PlayerControl == Config.PlayerControlEnum.Car)
        {
        Config.AllControl.SetActive(false);
    }
    else
    {
        Config.AllControl.SetActive(true);
    }
        Config.MyCharacter.InputInteraction(false);
        GetInOutCarUI(0);
    }

    public void ResetStatusInterractCar()
    {
        currentStatusInterrractCar = -1;
    }

    void SetText(Transform tf)
    {
        Text[] texts = tf.GetComponentsInChildren<Text>();
        foreach (Text t in texts)
        {
            if (dict.ContainsKey(t.text))
                t.text = dict[t.text];
        }
    }
}
