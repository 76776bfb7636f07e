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
		UnityEngine.Object.Destroy(base.gameObject, 8f);
	}
}
