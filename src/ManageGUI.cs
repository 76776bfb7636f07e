/*
 * Sizes and places the on-screen touch pads from screen ratios, DPI, device class and handedness,
 * and switches between the car and character control groups. Awake registers the instance and
 * ALL_Control in Config, computes size_Pad and pad_32, then calls SetControlRect. SetControlRect
 * sets each GUITexture's pixelInset and calls its pad's StartMe. UpdateLeftMode reruns the layout
 * after a handedness change.
 */
using UnityEngine;
using UnityEngine.UI;

public class ManageGUI : MonoBehaviour {
	
	[Header("CONFIG")]
	public GameObject ALL_Control;
	public GameObject CAR_Control;
	public GameObject CHAR_Control;

	public GUITexture guiSteerPad;
    public GuiSteerWheel padSteerPad;
	public GUITexture guiLeftPad;
    public GuiPadVertical padLeftPad;
	public GUITexture guiRightPad;
    public GuiPadHorizontale padRightPad;
	public GUITexture guiCharPad;
    public GuiPadXY padCharPad;
	public GUITexture guiCenterPad;
    public GuiPad padCenterPad;

	/// <summary>
	/// Vertical offset added to every side pad's y position.
	/// </summary>
	float rehausseControl = 0;

	[Header("AUTOMATIC")]
	public float size_Pad = 208f;
	public float pad_32 = 32f;
	
	PlayerMove myMove;
	// Use this for initialization
	void Awake () {
		Config.MyGUI = this;
		Config.AllControl = ALL_Control;

        float ratioX = Config.WidthRatio;
		float ratioY = Config.HeightRatio;
        // The base is 198 × WidthRatio. On a tablet, ratio = 1.6 × dpi / 164 and the size is
        // capped at 145 × ratio; e.g. 164 dpi gives 1.6, a 232 cap, so 198 stays. Later branches
        // see the values left by earlier ones.
        size_Pad = 198f * ratioX;
        pad_32 = 32f * ratioX;
        if (Config.Tablette){
            ratioX = 1.6f * Config.screenDPI / 164;
            ratioY = 1.6f * Config.screenDPI / 164;
			size_Pad = Mathf.Min (size_Pad, 145f * ratioX);
            pad_32 = Mathf.Min(pad_32, 32f * ratioX);
        }
        if (Config.MiniTablette){
            ratioX = 1.6f * Config.screenDPI / 306;
            ratioY = 1.6f * Config.screenDPI / 306;
			size_Pad = Mathf.Min (size_Pad, 192f * ratioX);
            pad_32 = Mathf.Min(pad_32, 32f * ratioX);
        }
		// Mini sets fixed sizes, 204 and 20 times the ratio in use at this point.
		if(Config.Mini){
            ratioX *= 1f;
			ratioY *= 1f;
			size_Pad = 204f * ratioX;
			pad_32 = 20f * ratioX;
		}

        Color c = new Color(0.5f, 0.5f, 0.5f, 100f/255);
        guiLeftPad.color = c;
        guiRightPad.color = c;
        guiSteerPad.color = c;
        guiCharPad.color = c;
		
		SetControlRect();
	}
	void SetControlRect(){
		// A quarter-margin extra offset, e.g. pad_32 32 gives dec 8 and a left pad at x 40.
		float dec = pad_32/4f;
		float leftX = pad_32 + dec;
        if (Config.leftHand)
        {
			leftX = Screen.width - size_Pad - (pad_32 + dec);
        }
        guiLeftPad.pixelInset = new Rect (leftX, pad_32 + rehausseControl, size_Pad * 1.1f, size_Pad * 1.2f);
        padLeftPad.StartMe();

		// The gas pad is 1.35 × size wide and half as tall; it sits pad_32 from the right edge, or
		// on the left when leftHand is set.
		float GasX = Screen.width - size_Pad * 1.35f- pad_32;
        if (Config.leftHand)
        {
            GasX = pad_32;
        }
		guiRightPad.pixelInset = new Rect (GasX, pad_32 + rehausseControl+dec, size_Pad * 1.35f, size_Pad * 0.5f);
        padRightPad.StartMe();

        float playerPosX = Screen.width - size_Pad * 1.1f - pad_32;
        if (Config.leftHand) {
            playerPosX = pad_32;
        }
        guiSteerPad.pixelInset = new Rect (playerPosX, pad_32 + rehausseControl, size_Pad * 1.1f, size_Pad * 1.1f);
        padSteerPad.StartMe();

		// The character pad always sits on the right and ignores leftHand.
		playerPosX = Screen.width - size_Pad - pad_32;
		guiCharPad.pixelInset = new Rect (playerPosX, pad_32 + rehausseControl, size_Pad, size_Pad);
        padCharPad.StartMe(size_Pad);
        
        // Fills the gap between side pads, e.g. width 1920, size 198, pad 32: x 331.3, width
        // 1257.4, spanning 35–85% of the height.
        guiCenterPad.pixelInset = new Rect (size_Pad * 1.35f + pad_32*2, Screen.height *0.35f , Screen.width - (size_Pad* 1.35f  + pad_32*2)*2, Screen.height * 0.5f);
        padCenterPad.StartMe();
	}

    public void RefreshSecondBTTexture(bool b)
    {
    }

	/// <summary>
	/// Any mode other than Car or Character hides both groups.
	/// </summary>
	public void ChangeControl () {
		if(Config.PlayerControl == Config.PlayerControlEnum.Car){
			CAR_Control.SetActive(true);
			CHAR_Control.SetActive(false);
		}else if(Config.PlayerControl == Config.PlayerControlEnum.Character){
			CAR_Control.SetActive(false);
			CHAR_Control.SetActive(true);	
		}else{
			CAR_Control.SetActive(false);
			CHAR_Control.SetActive(false);
        }
	}
    public void UpdateLeftMode()
    {
        SetControlRect();
    }
}
