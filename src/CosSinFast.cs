/*
 * Sine and cosine read from a table that InitTab fills once, for angles from 0 to 2 pi.
 */
using UnityEngine;

public static class CosSinFast
{
	const int Size = 1024;
	static float[] tabSin;

	public static void InitTab()
	{
		if (tabSin != null)
		{
			return;
		}
		tabSin = new float[Size];
		for (int i = 0; i < Size; i++)
		{
			tabSin[i] = Mathf.Sin(i * Config.TwoPi / Size);
		}
	}

	static float Read(float x)
	{
		int i = Mathf.RoundToInt(x / Config.TwoPi * Size) % Size;
		return tabSin[i < 0 ? i + Size : i];
	}

	public static float Sine(float x)
	{
		return Read(x);
	}

	public static float Cose(float x)
	{
		return Read(x + Mathf.PI / 2f);
	}
}
