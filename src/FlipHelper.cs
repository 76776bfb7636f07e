using UnityEngine;

//A very simple script that will just fix turned over cars within  small amount of time
public class FlipHelper : MonoBehaviour
{
	float m_LastTimeUp;
	float MaxFlippedTime = 5f;

	private Transform thisTransform;
	void Start ()
	{
		thisTransform = transform;
	}
	
	// Update is called once per frame
	void Update ()
	{
        if(Config.Step != 1)
        {
            return;
        }
		Vector3 up = thisTransform.up;
		if(up.y > 0)
		{
			m_LastTimeUp = Time.time;
		}
		else if(Time.time - m_LastTimeUp > MaxFlippedTime)
		{
			thisTransform.Translate(Vector3.up*2f, Space.World);
			Vector3 euler = thisTransform.rotation.eulerAngles;
			thisTransform.rotation = Quaternion.Euler(0,euler.y,0);
		}
		
	}
}
