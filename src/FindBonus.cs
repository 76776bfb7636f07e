/*
 * Destroys its game object eight seconds after Start, so each instance is short-lived.
 */
using UnityEngine;
using UnityEngine.UI;

public class FindBonus : MonoBehaviour
{
	public Text txtText;

	public Text txtText2;

	private void Start()
	{
		Destroy(gameObject, 8f);
	}
}
