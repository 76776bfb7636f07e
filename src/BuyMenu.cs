/*
 * Each time the menu is enabled, the rate button is clickable only while the saved already_rate
 * value is still 0.
 */
using UnityEngine;
using UnityEngine.UI;

public class BuyMenu : MonoBehaviour
{
    public Button RatePanel;

    void OnEnable ()
    {
        if (PlayerPrefs.GetInt ("already_rate", 0) == 0) {
            RatePanel.interactable = true;
        } else {
            RatePanel.interactable = false;
        }
    }
}
