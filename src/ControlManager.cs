/*
 * Per-scene input hub: Awake clears the interstitial pause flag, unpauses audio unless muted and
 * hides the menu canvas. Start picks touch input on Android and keyboard input elsewhere, starts
 * it and PlayerMove, finds the optional PauseGui and hides pads according to Config.PadMode. Each
 * frame, Update feeds PlayerMove to the chosen input while Config.AllControl is active and routes
 * Escape according to Config.Step. OnApplicationPause asks for a pause when the app goes to the
 * background.
 */
using UnityEngine;

public class ControlManager : MonoBehaviour {


	void Awake () {
        Config.PauseBecauseInterstitial = false;
        if (!Config.muteAll)
        {
            AudioListener.pause = false;
        }
        // GameObject.Find returns only active objects, so a menu that is already hidden is left
        // alone.
        if(GameObject.Find("CanvasMenu"))
        {
            GameObject.Find("CanvasMenu").SetActive(false);
        }

    }
	
	void Start () {
        // Only one input component is fetched, so the other field stays null; Update must branch
        // on the same platform test, and it does.
        if (Application.platform == RuntimePlatform.Android)
        {
            inTactil = (InputTactil)gameObject.GetComponent(typeof(InputTactil));
            inTactil.StartMe();
        }
        else
        {
            inClavier = (InputClavier)gameObject.GetComponent(typeof(InputClavier));
            inClavier.StartMe();
        }

        playerMove = (PlayerMove)gameObject.GetComponent(typeof(PlayerMove));
        playerMove.StartMe();

        // The garage has no pause box: there GarageSmash handles Escape itself.
        GameObject pauseBox = GameObject.Find("PauseBox");
        if (pauseBox)
        {
            pauseMenu = (PauseGui)pauseBox.GetComponent(typeof(PauseGui));
        }

        // PadMode 2 hides the right pad, 1 hides the steer pad, and any other value hides both.
        if (Config.PadMode == 2)
        {
            Config.MyGUI.padRightPad.gameObject.SetActive(false);
        }
        else if (Config.PadMode == 1)
        {
            Config.MyGUI.padSteerPad.gameObject.SetActive(false);
        }
        else
        {
            Config.MyGUI.padRightPad.gameObject.SetActive(false);
            Config.MyGUI.padSteerPad.gameObject.SetActive(false);
        }
    }
	
	void Update () {
        if (Application.platform == RuntimePlatform.Android)
        {
            // Input is fed only while AllControl is active; the low-FPS dialog deactivates it.
            if (Config.AllControl.activeSelf)
            {
                inTactil.UpdateMe(playerMove);
            }
            // On Android, Escape is the back key. Without a PauseGui nothing happens here, and an
            // open buy dialog is closed before any step-specific action.
            if (Input.GetKeyDown(KeyCode.Escape) && pauseMenu)
            {
                if (Config.MyManageDialog.isBuyDialogDisplayed)
                {
                    Config.MyManageDialog.OnClickShowBuy(false);
                }
                else
                {
                    // Steps 2, 6 and 9 ignore Escape.
                    if (Config.Step == 2 || Config.Step == 6)
                    {
                    }
                    //escape end mission dialog
                    else if (Config.Step == 8)
                    {
                        Config.myMissionManager.OnClickGoMenu();
                    }
                    else if (Config.Step == 9)
                    {

                    }
                    //escape fps dialog
                    else if (Config.Step == 33)
                    {
                        // Step 33 is set while the low-FPS dialog is shown; Escape answers it with
                        // "no" and resumes play.
                        GameObject.Find("Fps").GetComponent<Fps>().onClick_FpsNo();
                    }
                    else
                    {
                        pauseMenu.askForPause();
                    }
                }
            }
        }
        else
        {
            if (Config.AllControl.activeSelf)
            {
                inClavier.UpdateMe(playerMove);
            }
            if (Input.GetKeyDown(KeyCode.Escape) && pauseMenu)
            {
                if (Config.MyManageDialog.isBuyDialogDisplayed)
                {
                    Config.MyManageDialog.OnClickShowBuy(false);
                }
                else
                {
                    if (Config.Step == 2 || Config.Step == 6)
                    {
                    }
                    //escape end mission dialog
                    else if (Config.Step == 8)
                    {
                        Config.myMissionManager.OnClickGoMenu();
                    }
                    else if (Config.Step == 9)
                    {

                    }
                    //escape fps dialog
                    else if (Config.Step == 33)
                    {
                        GameObject.Find("Fps").GetComponent<Fps>().onClick_FpsNo();
                    }
                    else
                    {
                        pauseMenu.askForPause();
                    }
                }
            }
        }

    }


    void OnApplicationPause(bool isPause)
    {
        // Steps 3 and 33, or a pause caused by an interstitial, do not open the pause menu. The
        // Step 3 branch pauses audio on any pause event, including resume, because it does not
        // check isPause.
        if (isPause && Config.Step != 3 && pauseMenu && !Config.PauseBecauseInterstitial && Config.Step != 33)
        {
            pauseMenu.askForPause();
        }
        else if (Config.Step == 3)
        {
            AudioListener.pause = true;
        }
        // The flag is cleared on every call, so it suppresses only one pause event.
        Config.PauseBecauseInterstitial = false;
    }




InputClavier inClavier;
    InputTactil inTactil;
    PlayerMove playerMove;
    PauseGui pauseMenu;
}
