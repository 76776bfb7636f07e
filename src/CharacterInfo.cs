/*
 * One character of the character menu: its id, its body material and its price.
 */
using System;
using UnityEngine;

[Serializable]
public class CharacterInfo
{
	public int ID;
	public Material BodyTexture;
	public int PriceToUnlock;
}
