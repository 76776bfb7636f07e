// Stand-in for the analytics library (GoogleAnalytics) the game calls.
// It is a stand-in written from the game's calls: not the game's logic and not the real library.
// Each call only writes one readable line through UnityEngine.Debug.Log.
using UnityEngine;

public class GoogleAnalytics
{
    private static GoogleAnalytics instance;
    public static GoogleAnalytics Instance => instance ?? (instance = new GoogleAnalytics());

    public void LogEvent(string category, string action, string label, long value)
        => Debug.Log("GoogleAnalytics event: category=\"" + category + "\" action=\"" + action + "\" label=\"" + label + "\" value=" + value);

    public void LogScreen(string screen) => Debug.Log("GoogleAnalytics screen: \"" + screen + "\"");

    internal static void ResetStandIn() { instance = null; }
}
