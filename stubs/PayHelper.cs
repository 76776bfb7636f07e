// Stand-in for the payment SDK (PayHelper) that src/IAPManager.cs calls.
// It is a stand-in written from the game's calls: not the game's logic and not the real SDK.
// Every Buy answers unpaid: it sends "OnPayFail" to the receiver object found by name. It never sends OnPaySuccess.
using UnityEngine;

public class PayHelper
{
    private static PayHelper instance;
    public static PayHelper Instance => instance ?? (instance = new PayHelper());

    // Name of the object whose components get the SDK's answer (the game's IAPManager lives on "ThirdParty").
    public string receiver = "ThirdParty";

    public void Buy(string productId)
    {
        GameObject target = GameObject.Find(receiver);
        if (target != null) target.BroadcastMessage("OnPayFail");
        else Debug.Log("PayHelper stand-in: no object named '" + receiver + "' to tell that the payment for '" + productId + "' failed");
    }

    internal static void ResetStandIn() { instance = null; }
}
