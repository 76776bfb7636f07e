/*
 * Shows the car's steering on the character's animator while the player drives.
 */
using UnityEngine;

public class CharacterSteer : MonoBehaviour
{
	[HideInInspector]
	public Animator animator;

	void Update()
	{
		if (Config.PlayerControl == Config.PlayerControlEnum.Car && Config.MyPlayer)
		{
			animator.SetFloat("Steer", Config.MyPlayer.InputGetSteer());
		}
	}
}
