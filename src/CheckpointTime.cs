/*
 * The race screen's checkpoint time: the time at the checkpoint and the gain or loss against the
 * record (with no record the template's "New Time!" stays). It removes itself after 3 seconds.
 */
using UnityEngine;
using UnityEngine.UI;

public class CheckpointTime : MonoBehaviour
{
	public Text textTime;
	public Text textDelta;

	void Start()
	{
		Destroy(gameObject, 3f);
	}

	public void SetCurrentTime(float time)
	{
		textTime.text = Utils.FormatSeconds(time, 35);
	}

	public void SetDeltaTime(float delta)
	{
		if (delta == 0f)
		{
			return;
		}
		textDelta.text = (delta < 0f ? "<color=lime>-" : "<color=red>+") + Utils.FormatSeconds(Mathf.Abs(delta), 35) + "</color>";
	}
}
