/*
 * Serializable root that holds the ad slot records; a null argument still leaves an empty list.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class AdJsonFileData
{
	public List<AdSlotData> slotInts = new List<AdSlotData>();

	public AdJsonFileData(List<AdSlotData> newSlotIntsData = null)
	{
		slotInts = ((newSlotIntsData != null) ? newSlotIntsData : new List<AdSlotData>());
	}
}
