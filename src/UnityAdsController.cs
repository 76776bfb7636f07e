/*
 * Holds only a game ID string, set in the Inspector.
 */
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;


public class UnityAdsController : MonoBehaviour
{
	[Header("APP ID")]
	public string GameID;

}
