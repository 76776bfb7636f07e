/*
 * Serializable root with two lists of slot records, both null until filled.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class JsonFileData
{
	public List<JsonSlotData> slots;

	public List<JsonSlotData> containers;
}
