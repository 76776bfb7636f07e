/*
 * Serializable slot record: id string, update time, active flag and two URLs.
 */
using System;

[Serializable]
public class JsonSlotData
{
	public string slotid;

	public long updatetime;

	public bool active;

	public string adurl;

	public string imgurl;
}
