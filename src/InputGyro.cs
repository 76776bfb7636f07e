/*
 * Turns the accelerometer into steering values: roll has a stored neutral subtracted and is
 * wrapped into -180 to 180. Pitch and roll are clamped to ±35 and ±20 degrees and scaled to -1..1,
 * so a pitch of 17.5 gives 0.5. While Config.Step is 5, each frame takes the current roll as the
 * neutral.
 */
using UnityEngine;

public class InputGyro : MonoBehaviour
{
    public float defaultRoll = 0.0f;

    public float pitch;
    public float roll;
    float pitchReal;
    float rollReal;

    float maxPitch = 35.0f;
    float maxRoll = 20.0f;

    public void StartMe ()
    {
    }

    public void UpdateMe ()
    {
        getNormalizeGyroValue ();

        if (Config.Step == 5) {
            ResetRoll ();
        }

        roll = rollReal - defaultRoll;

        if (roll > 180) {
            roll = -360 + roll;
        } else if (roll < -180) {
            roll = 360 + roll;
        }

        pitch = pitchReal;

        pitch = Mathf.Clamp (pitch, -maxPitch, maxPitch);
        roll = Mathf.Clamp (roll, -maxRoll, maxRoll);

        pitch /= maxPitch;
        roll /= maxRoll;
    }

    void getNormalizeGyroValue ()
    {
        // Scaling by 90 turns 1 g along an axis into 90 degrees. When z is positive the roll is
        // mirrored past 90, so 60 becomes 120.
        Vector3 accelerometer = Input.acceleration * 90;

        pitchReal = accelerometer.x;
        rollReal = -accelerometer.y;

        if ((rollReal > 0.0f) && (accelerometer.z > 0.0f)) {
            rollReal = 180.0f - rollReal;
        } else if ((rollReal < 0.0f) && (accelerometer.z > 0.0f)) {
            rollReal = -180.0f - rollReal;
        }
    }

    public void ResetRoll ()
    {
        defaultRoll = rollReal;
    }
}
