/*
 * Debug bar for choosing and restarting a mission number, wiping saved prefs and lowering the star
 * count; it is drawn only when Config.DEBUG is set.
 */
using UnityEngine;

public class DebugMission : MonoBehaviour {

    void Start () {
        nbmission = 1;
        // A disabled MonoBehaviour gets no OnGUI calls, so the bar disappears outside debug
        // builds.
        enabled = Config.DEBUG;
    }

    void OnGUI()
    {
        GUI.depth = 2;
        // Buttons are laid out in slot units from a third of the screen width, e.g. at width 1000
        // the slot is 100 and buttons are 100 × 30 starting at x 333.
        float slot = Screen.width * 0.1f;
        if (GUI.Button(new Rect(Screen.width / 3,0, slot, slot * 0.3f), "--"))
        {
            nbmission--;
        }
        
        if (GUI.Button(new Rect(Screen.width / 3 + slot * 1.1f, 0, slot, slot * 0.3f), "++"))
        {
            nbmission++;
        }
        
        GUI.Label(new Rect(Screen.width / 3 + slot * 2.2f, 0, slot, slot * 0.3f), nbmission.ToString());
        if (GUI.Button(new Rect(Screen.width / 3 + slot * 3f, 0, slot, slot * 0.3f), "GO"))
        {
            Config.myMissionManager.RetryMission(nbmission);
        }

        if (GUI.Button(new Rect(Screen.width / 3 + slot * 4.2f, 0, slot, slot * 0.3f), "Reset"))
        {
             // Erases every saved preference, including car and tyre choices and stars.
             PlayerPrefs.DeleteAll();
        }

        if (GUI.Button(new Rect(Screen.width / 3 + slot * 5f, 0, slot, slot * 0.3f), Config.STARS.ToString() + " respwan"))
        {
            // No lower bound is applied, so the count can go negative.
            Config.STARS--;
            PlayerPrefs.SetInt("stars", Config.STARS);
            PlayerPrefs.Save();
        }
    }

    int nbmission;
}
