/*
 * Holds designer-edited response curves for heli, car steering and character movement, and
 * registers itself as Config.MyControlSetting in Awake so other scripts can read them.
 */
using UnityEngine;

public class ControlSettings : MonoBehaviour {
    [Header("HELI")]
    public AnimationCurve FORWARD_CURVE;
    public AnimationCurve TURN_CURVE;
    public AnimationCurve STRAFE_CURVE;
    public AnimationCurve THRUST_CURVE;
    public AnimationCurve GYRO_CURVE;

    [Header("CAR")]
    public AnimationCurve TURN_CURVE_STICK;
    public AnimationCurve TURN_CURVE_WHEEL;
    public AnimationCurve TURN_CURVE_TILT;
    

    [Header("CHARACTER")]
    public AnimationCurve SPEED_ATTENUATION_TURN;
    public AnimationCurve TURN_ATTENUATION;

    void Awake () {
        Config.MyControlSetting = this;
    }
}
