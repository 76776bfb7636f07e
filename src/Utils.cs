/*
 * Small helpers: logging, random picks, smoothing and the number and time formats of the screens.
 */
using System;
using UnityEngine;

public static class Utils
{
	static readonly System.Random random = new System.Random();

	public static void Log(string message)
	{
		Debug.Log(message);
	}

	// 0 to n-1.
	public static int nbRandom(int n)
	{
		return random.Next(n);
	}

	// -1 or +1.
	public static int nbRandomSens()
	{
		return random.Next(2) == 0 ? -1 : 1;
	}

	public static float SmoothFollow(float current, float target, float t)
	{
		return Mathf.Lerp(current, target, t);
	}

	// 75.5 seconds with size 35 gives "01:15.<size=35>50</size>".
	public static string FormatSeconds(float seconds, int size)
	{
		int hundredths = Mathf.FloorToInt(seconds * 100f);
		return string.Format("{0:00}:{1:00}.<size={2}>{3:00}</size>", hundredths / 6000, hundredths / 100 % 60, size, hundredths % 100);
	}

	// 1234567 gives "1 234 567".
	public static string FormatSpaceNumber(int n)
	{
		return n.ToString("#,0", new System.Globalization.NumberFormatInfo { NumberGroupSeparator = " " });
	}
}
