/*
 * In-race HUD that other code drives through setter methods. Awake hides the transient items and
 * swaps known English label texts for the values in dict. Update runs timers that hide the
 * penalty, bonus-turbo and speed notices 5 seconds after they are shown, and animates the coin
 * counter toward Config.COINS in two steps started by SetCoinsEarn.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SmashUI : MonoBehaviour {

	public Animator uiItem1, uiItem2, uiItem3;
	public Image nosFill;
	public Text textTime;
	public Text textCP, textCoins;

	public Text textPenalityTime;
	public GameObject goCountDown, goCheckpointTime, goAddCoins, goBonusNos, goCPNoNos;
	public GameObject goChangeSpeed;
	public Text goInOneGo;

	public AudioSource audioCoins;

	/// <summary>
	/// Used first as the 3-second wait timer, then as the lerp factor for the coin count-up.
	/// </summary>
	private float lastCoinsCount;
	private float lastCoins;
	private int StepDrawCoins;
    private float penalityCount, bonusnosCount, changeSpeedCount;

    Dictionary<string, string> dict = new Dictionary<string, string>();

    /// <summary>
    /// Field initializers run before this body, so dict exists when it is filled.
    /// </summary>
    public SmashUI()
    {

        dict.Add("TURBO", "涡轮增压");
        dict.Add("CP WITHOUT TURBO", "本关卡不使用涡轮增压");
        dict.Add("TIME", "时间");
        dict.Add("CP", "关卡");
        dict.Add("BONUS", "奖励");
        dict.Add("New Time!", "新纪录！");

    }

	void Awake() {
		ADHelper.Instance.CloseBanner ();
		uiItem1.gameObject.SetActive (false);
		uiItem2.gameObject.SetActive (false);
		uiItem3.gameObject.SetActive (false);
		textPenalityTime.gameObject.SetActive (false);
		goBonusNos.SetActive (false);
		goChangeSpeed.SetActive (false);

        SetText(uiItem1.transform);
        SetText(uiItem2.transform);
        SetText(uiItem3.transform);
        SetText(goAddCoins.transform);
        SetText(goBonusNos.transform);
        SetText(goCheckpointTime.transform);
        SetText(goCountDown.transform);
        SetText(goCPNoNos.transform);

        // Walks up from audioCoins to the ancestor named CanvasUI and rewrites one Text at a fixed
        // child path, which must exist there.
        foreach (Transform p in audioCoins.GetComponentsInParent<Transform>())
        {
            if (p.name == "CanvasUI")
            {
                p.Find("InGame/Garage/Fill/Cp (2)").GetComponent<Text>().text = "你确定吗？";
            }
        }
	}

	/// <summary>
	/// Step 1 waits 3 seconds; step 2 lerps as the factor grows 0.6 per second, taking about 1.67
	/// seconds, e.g. 130 to 150 at factor 0.3 shows 136.
	/// </summary>
	void Update() {
		if (StepDrawCoins > 0) {
			if (StepDrawCoins == 1) { //wait to see
				lastCoinsCount += Time.deltaTime;
				if (lastCoinsCount > 3) {
					lastCoinsCount = 0;
					StepDrawCoins = 2;
				}
			} else if (StepDrawCoins == 2) {
				if (lastCoins <= Config.COINS) {
					lastCoinsCount += Time.deltaTime * 0.6f;
					float newCoins = Mathf.Lerp (lastCoins, Config.COINS, lastCoinsCount);
					if (lastCoinsCount >= 1) {
						newCoins = Config.COINS;
						StepDrawCoins = 0;
					}
					SetCoins (newCoins);
				}
			}
		}

		if (penalityCount > 0) {
			penalityCount -= Time.deltaTime;
			if (penalityCount <= 0) {
				textPenalityTime.gameObject.SetActive (false);
			}
		}
		if (bonusnosCount > 0) {
			bonusnosCount -= Time.deltaTime;
			if (bonusnosCount <= 0) {
				goBonusNos.SetActive (false);
			}
		}
		if (changeSpeedCount > 0) {
			changeSpeedCount -= Time.deltaTime;
			if (changeSpeedCount <= 0) {
				goChangeSpeed.SetActive (false);
			}
		}

	}
	

	public void SetDisableMission () {
		uiItem1.gameObject.SetActive (false);
		uiItem2.gameObject.SetActive (false);
		uiItem3.gameObject.SetActive (false);
	}

	public void SetEnableMission () {
		// Staggered by 0.1 seconds so the items appear one after another.
		Invoke ("ShowItemUI1", 0);
		Invoke ("ShowItemUI2", 0.1f);
		Invoke ("ShowItemUI3", 0.2f);

		if (GetComponent<AudioSource> ().isActiveAndEnabled) {
			GetComponent<AudioSource> ().Play ();
		}
	}

	public void StartRace() {
		SetEnableMission ();
		Instantiate (goCountDown, transform);
	}

	void ShowItemUI1() {
		uiItem1.gameObject.SetActive (true);
	}

	void ShowItemUI2() {
		uiItem2.gameObject.SetActive (true);
	}

	void ShowItemUI3() {
		uiItem3.gameObject.SetActive (true);
	}

	public void SetNosFill(float p) {
		// Assigns only on change, since Update calls this every frame.
		if (nosFill.fillAmount != p) {
			nosFill.fillAmount = p;
		}
	}

	public void SetTime(float t) {
		// Negative times, such as the -4 countdown start, display as zero.
		if (t < 0) {
			t = 0;
		}
		textTime.text = Utils.FormatSeconds (t, 35);
	}

	public void SetCP(int cp) {
		// Uses a fixed 13 as the denominator, e.g. 5/13.
		textCP.text = cp + "/" + 13;
	}

	public void ShowCheckpointTime(float currentTime, float deltaTime) {
		GameObject go = Instantiate (goCheckpointTime, transform);
		CheckpointTime cp = go.GetComponent<CheckpointTime> ();

		cp.SetCurrentTime (currentTime);
		cp.SetDeltaTime (deltaTime);
	}

	public void AddCoins() {
		
		if (audioCoins.isActiveAndEnabled) {
			audioCoins.Play ();
		}
		// Three coin effects at 0, 0.3 and 0.7 seconds.
		Invoke ("LaunchCoinAnim", 0);
		Invoke ("LaunchCoinAnim", 0.3f);
		Invoke ("LaunchCoinAnim", 0.7f);
	}

	void LaunchCoinAnim() {
		Instantiate (goAddCoins, transform);
	}

	public void SetCoinsEarn(int currentC, int earnC) {
		lastCoinsCount = 0;
		lastCoins = currentC;

		// Shows the old total with the gain appended until step 2 starts counting up.
		textCoins.text = Utils.FormatSpaceNumber( Mathf.FloorToInt(lastCoins) ) + " <color=yellow><size=24>+"+earnC+"</size></color>";
		StepDrawCoins = 1;
	}

	public void SetCoins(float c) {
		textCoins.text = Utils.FormatSpaceNumber( Mathf.FloorToInt(c) );
	}

	public void SetPenality(string msg, Color color) {
		// Each call restarts the 5-second timer, so a newer message stays the full time.
		penalityCount = 5;
		textPenalityTime.color = color;
		textPenalityTime.text = msg;
		textPenalityTime.gameObject.SetActive (true);
	}

	public void SetBonusNos() {
		bonusnosCount = 5;
		goBonusNos.SetActive (true);
	}
	public void SetCPNoNos(bool yes) {
		goCPNoNos.SetActive (yes);
	}
	public void ChangeSpeed() {
		changeSpeedCount = 5;
		goChangeSpeed.SetActive (true);
	}

	public void SetInOneGo(int rs) {
		// Zero shows the no-fall label; otherwise the retry count.
		if (rs == 0) {
			goInOneGo.text = "没有\n掉落";
			return;
		}

		goInOneGo.text = "<color=orange><size=20>RS: " + rs + "</size></color>";

	}

    void SetText(Transform tf)
    {
        // Only texts that exactly match a dict key are replaced; others are left unchanged.
        foreach (Text t in tf.GetComponentsInChildren<Text>())
        {
            if (dict.ContainsKey(t.text))
            {
                t.text = dict[t.text];
            }
        }
    }
}
