/*
 * Plain text-and-tag pair, both defaulting to empty strings.
 */
using UnityEngine;
using UnityEngine.UI;

public class OneLabel {
	public string Text = "";
	public string Tag = "";

	public OneLabel() {
	}
}
