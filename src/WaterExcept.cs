/*
 * Keeps exceptWater true while any layer 8 collider overlaps this trigger, counting entries so
 * that one exit doesn't clear it early.
 */
using UnityEngine;

public class WaterExcept : MonoBehaviour
{
	public bool exceptWater;

	private int nbCol;

	private void OnTriggerEnter(Collider check)
	{
		if (check.gameObject.layer == 8)
		{
			nbCol++;
			exceptWater = true;
		}
	}

	private void OnTriggerExit(Collider check)
	{
		if (check.gameObject.layer == 8)
		{
			nbCol--;
			if (nbCol == 0)
			{
				exceptWater = false;
			}
		}
	}
}
