/*
 * Counts frames in one-second windows of Time.time. When checking is enabled, play is in Step 1
 * and quality is not negative, each slow window adds to a counter. More than 10 slow windows open
 * a dialog that sets Step 33, hides controls, pauses audio and freezes time. The dialog's buttons
 * either drop quality to -1 or simply resume.
 */
using UnityEngine;

public class Fps : MonoBehaviour {

    void Start()
    {
        myQuality = (ManageQuality)GameObject.Find("Fps").GetComponent(typeof(ManageQuality));
        countLowFps = 0;
        lastTime = Time.time;
        nbFPS = 0;
    }

    void Update()
    {
        // Time.time stops while timeScale is 0, so measuring pauses while the dialog is open.
        if(Time.time - lastTime >= 1f)
        {

            // countLowFps is never reset on fast windows, so 11 slow windows in total, not in a
            // row, trigger the dialog.
            if (Config.checkLowFps && currentFPS < Config.constLowFps && Config.Step == 1 && Config.Quality > -1)
            {
                countLowFps++;
                if (countLowFps > 10)
                {
                    // Checking stops for this session, and the "checklowfps" preference counts how
                    // many times the dialog has appeared.
                    Config.checkLowFps = false;
                    int lowFpsCount = PlayerPrefs.GetInt("checklowfps", 0);
                    PlayerPrefs.SetInt("checklowfps", lowFpsCount + 1);
                    PlayerPrefs.Save();
                    ShowCheckFpsDialog();
                }
            }
            lastTime = Time.time;
            nbFPS = currentFPS;
            currentFPS = 0;
        }
        else
        {
            currentFPS++;
        }
    }


    void ShowCheckFpsDialog()
    {
        GameObject.Find("GuiManager").GetComponent<ManageDialog>().showPauseLowFps(true);
        Config.Step = 33;
        Config.AllControl.SetActive(false);
        AudioListener.pause = true;
        Time.timeScale = 0f;
    }

    void HideCheckFpsDialog()
    {
        GameObject.Find("GuiManager").GetComponent<ManageDialog>().showPauseLowFps(false);
        Config.Step = 1;
        Config.AllControl.SetActive(true);
        if (!Config.muteAll)
        {
            AudioListener.pause = false;
        }
        Time.timeScale = 1f;
    }

    public void onClick_FpsIncreasePerf()
    {
        // Quality -1 also turns off the speed trail and part-loss effects in CarPhysics.
        Config.Quality = -1;
        //load the good quality settings
        myQuality.SetQuality(0);
        HideCheckFpsDialog();
    }
    public void onClick_FpsNo()
    {
        HideCheckFpsDialog();
    }



    float lastTime;
    int nbFPS;
    int currentFPS;

    ManageQuality myQuality;
    int countLowFps;
}
