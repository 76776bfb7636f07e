/*
 * The garage's daily bonus panel, shown when the last bonus day saved is before today.
 */
using System;
using UnityEngine;

public class DailyBonus : MonoBehaviour
{
	public void HaveToShowDailyBonus()
	{
		int today = (int)(DateTime.UtcNow - new DateTime(2015, 1, 1)).TotalDays;
		if (PlayerPrefs.GetInt("dailybonus-day", 0) < today)
		{
			gameObject.SetActive(true);
		}
	}
}
