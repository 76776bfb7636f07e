/*
 * Serializable state for one ad: slot character, texture id defaulting to -1, file and URL
 * strings, status flags and two long update fields. The constructor sets only the slot character.
 */
using System;
using UnityEngine;

[Serializable]
public class AdData
{
	public char slotChar;

	public int adTextureId = -1;

	public string fileName;

	public bool isTextureFileCached;

	public bool isTextureReady;

	public bool isInstalled;

	public bool isSelf;

	public bool isActive;

	public bool isDownloading;

	public long lastUpdated;

	public long newUpdateTime;

	public string imgUrl;

	public string adUrl;

	public string packageName;

	public AdData(char inSlotChar = '\0')
	{
		slotChar = inSlotChar;
	}
}
