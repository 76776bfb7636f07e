/*
 * A steering wheel driven by touches that a caller passes in one at a time through UpdateMe.
 * StartMe must run first: it takes the GUITexture's pixel inset as the touch zone, derives the
 * centre in touch and GUI coordinates, and disables the GUITexture so OnGUI draws its texture
 * rotated. A touch that begins in the zone claims the wheel, and its angular motion turns
 * wheelAngle within ±maximumAngle. position reports wheelAngle divided by maximumAngle. The caller
 * reads status (1 began, 2 moving, 5 released) and calls ResetPad; while status is 0, Update
 * springs the drawn wheel back to zero.
 */
using UnityEngine;

public class GuiSteerWheel : MonoBehaviour
{
    public float position;
    public Rect touchZone;
    public int status;
    public float maximumAngle = 200.0f;
    public float wheelFreeSpeed = 800.0f;
    public bool Normalize;

    private bool isActive;
    private Texture wheelTexture;
    private float wheelAngle;
    private Rect wheelPosition;

    private float touchZoneHDiv2;
    private float touchZoneWDiv2;

    private float wheelTempAngle;

    private GUITexture myGui;
    private Vector2 guiCenter;
    private Vector2 wheelCenter;

    private Color colorAlpha;

    // A list of clicked pad
    private int lastFingerId = -1;

    void Awake ()
    {
        colorAlpha = new Color (1.0f, 1.0f, 1.0f, 0.8627451f);
    }

    public void StartMe ()
    {
        isActive = true;

        // the pad
        myGui = (GUITexture)GetComponent (typeof(GUITexture));
        touchZone = myGui.pixelInset;

        touchZoneWDiv2 = touchZone.width / 2.0f;
        touchZoneHDiv2 = touchZone.height / 2.0f;

        // pad centers
        guiCenter = new Vector2 (touchZone.x + touchZoneWDiv2, touchZone.y + touchZoneHDiv2);
        // GUI coordinates start at the top of the screen while touches and pixelInset start at the
        // bottom, so the drawn centre and rectangle have their y flipped.
        wheelCenter = new Vector2 (touchZone.x + touchZoneWDiv2, Screen.height - touchZone.y - touchZoneHDiv2);


        // the wheel
        wheelPosition = touchZone;
        wheelPosition.y = Screen.height - touchZone.y - touchZone.height;
        wheelAngle = 0.0f;
        wheelTexture = myGui.texture;

        myGui.enabled = false;
    }

    public void ResetPad ()
    {
        // Forgets the tracked finger and sets status and position to 0. Status 0 lets Update
        // spring the drawn wheel back.
        lastFingerId = -1;

        status = 0;
        position = 0.0f;
    }

    public void setActive (bool active)
    {
        isActive = active;
        if (!active) {
            ResetPad ();
        }
    }

    public void UpdateMe (Touch touch)
    {
        if (!isActive)
            return;

        // Statuses
        if (touch.phase == TouchPhase.Began && touchZone.Contains (touch.position)) {
            // A new touch inside the zone takes over the wheel even if another finger was tracking
            // it, and its angle becomes the reference for the next move.
            status = 1;
            lastFingerId = touch.fingerId;
            wheelTempAngle = Vector2.Angle (Vector2.up, touch.position - guiCenter);
        } else if (lastFingerId == touch.fingerId) {
            if (touch.phase == TouchPhase.Moved || touch.phase == TouchPhase.Stationary) {
                status = 2;
                // wheel moving
                isMoving (touch.position);
            } else {
                // ended or canceled
                status = 5;
            }
        } else {
            // Touches from other fingers leave status and position unchanged.
            return;
        }

        // Example: wheelAngle 100 with maximumAngle 200 gives position 0.5. The clamp in isMoving
        // keeps position within -1 to 1.
        position = wheelAngle / maximumAngle;
    }

    void Update ()
    {
        // status without contact - quick backto 0,0
        if (status == 0 && !Mathf.Approximately (0.0f, wheelAngle)) {
            // At the default 800 degrees per second and 60 frames per second, the wheel returns
            // about 13.3 degrees a frame and snaps to exactly zero once a step would overshoot.
            float wheelRotation = wheelFreeSpeed * Time.deltaTime;
            if (Mathf.Abs (wheelRotation) > Mathf.Abs (wheelAngle)) {
                wheelAngle = 0.0f;
            } else if (wheelAngle > 0.0f) {
                wheelAngle -= wheelRotation;
            } else {
                wheelAngle += wheelRotation;
            }
        }
    }

    /// <summary>
    /// Vector2.Angle gives an unsigned 0 to 180 angle from straight up, so the side of the centre
    /// decides the sign. On the right, going from 30 to 50 degrees adds 20; on the left, the same
    /// change subtracts 20. Touches within 10% of the zone width from the centre turn nothing, but
    /// the reference angle still updates so the wheel does not jump afterwards.
    /// </summary>
    void isMoving (Vector2 touchPosition)
    {
        float newAngle = Vector2.Angle (Vector2.up, touchPosition - guiCenter);

        if (Vector2.Distance (touchPosition, guiCenter) > touchZone.width * 0.1f) {
            if (touchPosition.x > guiCenter.x) {
                wheelAngle += (newAngle - wheelTempAngle);
            } else {
                wheelAngle -= (newAngle - wheelTempAngle);
            }
        }

        if (wheelAngle > maximumAngle) {
            wheelAngle = maximumAngle;
        } else if (wheelAngle < -maximumAngle) {
            wheelAngle = -maximumAngle;
        }

        wheelTempAngle = newAngle;
    }

    void OnGUI ()
    {
        Matrix4x4 guiOldMatrix = GUI.matrix;
        // The rotation applies to the GUI matrix around the wheel centre for this draw only. The
        // saved matrix is restored afterwards so other OnGUI drawing is not rotated.
        GUIUtility.RotateAroundPivot (wheelAngle, wheelCenter);

        GUI.color = colorAlpha;
        GUI.DrawTexture (wheelPosition, wheelTexture);

        GUI.matrix = guiOldMatrix;
    }
}
