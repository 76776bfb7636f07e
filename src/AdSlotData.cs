/*
 * Serializable record for one ad slot: its number, which defaults to -1, lastSlotId and its ad
 * entries, with the list never null after construction.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class AdSlotData
{
	public int slotInt;

	public int lastSlotId;

	public List<AdData> advert = new List<AdData>();

	public AdSlotData(int newSlotInt = -1, List<AdData> newAdvert = null)
	{
		slotInt = newSlotInt;
		advert = ((newAdvert != null) ? newAdvert : new List<AdData>());
	}
}
