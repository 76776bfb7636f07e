/*
 * Forwards animator events, called by method name, to the character's interaction; character must
 * be set first.
 */
using UnityEngine;

public class AnimatorEvents : MonoBehaviour
{
	[HideInInspector]
	public Character character;
	
	void StartInteraction()
	{
		character.interaction.StartInteraction();
	}
	void RetrieveControlToCharacter()
	{
		character.interaction.RetrieveControlToCharacter();
	}
	void PlayInteractionAudio()
	{
		character.interaction.PlayInteractionAudio();
	}
}
