/*
 * Routes every current touch to the on-screen pads, then turns their state into PlayerMove calls.
 * In car mode the left pad always receives touches, plus the right pad for PadMode 1 or the
 * steering wheel for PadMode 2; PadMode 0 steers with the InputGyro on the same object. Character
 * mode uses the XY pad instead. The centre pad is updated in both modes and drives view rotation.
 * StartMe must run before UpdateMe to fetch the pads from Config.MyGUI and the gyro component.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class InputTactil : MonoBehaviour
{

    private GuiPadVertical padLeftPad;
    private GuiPadHorizontale padRightPad;
    private GuiSteerWheel padSteerPad;
    private GuiPadXY padCharPad;
    private GuiPad padCenterPad;

    private float TOUCH_SCALE_FACTOR = 0.2f;
    private float previousX;
    private float previousY;
    private float demiTourOldY;
    private float demiTourOldX;

    private GuiButton buttonAction;

    private InputGyro inGyro;

    public void StartMe ()
    {
        padCenterPad = Config.MyGUI.padCenterPad;
        padLeftPad = Config.MyGUI.padLeftPad;
        padRightPad = Config.MyGUI.padRightPad;
        padSteerPad = Config.MyGUI.padSteerPad;
        padCharPad = Config.MyGUI.padCharPad;

        inGyro = gameObject.GetComponent<InputGyro> ();
        inGyro.StartMe ();

    }

    public void UpdateMe (PlayerMove playerMove)
    {

        int numTouchCount = Input.touchCount;
        if (numTouchCount > 0) {
            for (int i = 0; i < numTouchCount; i++) {

                // Every touch is passed to each pad of the current mode, so the pads themselves
                // must ignore fingers they do not track, as GuiSteerWheel does by finger id.
                Touch touch = Input.GetTouch (i);

                // gestion des pad
                if (Config.PlayerControl == Config.PlayerControlEnum.Car) {
                    padLeftPad.UpdateMe (touch);
                    if (Config.PadMode == 1) {
                        padRightPad.UpdateMe (touch);
                    } else if (Config.PadMode == 2) {
                        padSteerPad.UpdateMe (touch);
                    }
                } else {
                    padCharPad.UpdateMe (touch);
                }

                padCenterPad.UpdateMe (touch);
            }
        }

        // handling the gyro
        if ((Config.PlayerControl == Config.PlayerControlEnum.Car) && Config.PadMode == 0) {
            inGyro.UpdateMe ();
        }

        // Player Control
        if (Config.PlayerControl == Config.PlayerControlEnum.Car) {
            // handling the left pad
            if (padLeftPad.status != 0) {

                // Status 5 means the finger lifted. Brakes are released and the pad is reset
                // before its position is read, so the forward value sent on release is whatever
                // the reset pad reports.
                if (padLeftPad.status == 5) {
                    playerMove.Breaks (false);
                    padLeftPad.ResetPad ();
                }
                playerMove.CAR_Forward (padLeftPad.position.y);

                // Pushing the left pad to the right applies the brake; any other x releases it.
                if (padLeftPad.position.x > 0.0f) {
                    playerMove.Breaks (true);
                } else {
                    playerMove.Breaks (false);
                }
            }

            // handling the right pad
            if (Config.PadMode == 1) {
                if (padRightPad.status == 5) {
                    padRightPad.ResetPad ();
                }
                // In mode 1 the right pad's x is sent every frame, whether or not it is touched.
                playerMove.CAR_Turn (padRightPad.position.x);
            } else if (Config.PadMode == 2) {
                if (padSteerPad.status != 0) {
                    if (padSteerPad.status == 5) {
                        // ResetPad runs before position is read, so on release the wheel sends a
                        // turn of 0 and the car's steering centres.
                        padSteerPad.ResetPad ();
                    }
                    playerMove.CAR_Turn (padSteerPad.position);
                }
            } else {
                // Gyro mode steers with the normalised pitch, from -1 to 1.
                playerMove.CAR_Turn (inGyro.pitch);
            }
        } else {
            // handling the char pad
            if (padCharPad.status != 0) {

                if (padCharPad.status == 5) {
                    padCharPad.ResetPad ();
                }
                playerMove.CHAR_Forward (padCharPad.position.y);
                playerMove.CHAR_Turn (padCharPad.position.x);
            }
        }

        // handling the center pad
        if ((padCenterPad.status == 1) && (!EventSystem.current.currentSelectedGameObject)) {
            // A fresh centre-pad touch is taken as a drag start only when no UI object is
            // selected. Its position becomes the reference for later deltas.
            demiTourOldX = padCenterPad.position.x;
            demiTourOldY = padCenterPad.position.y;
            previousX = demiTourOldX;
            previousY = demiTourOldY;
            playerMove.ResetView (false);
        } else if (padCenterPad.status == 5) {
            playerMove.ResetView (true);
            padCenterPad.ResetPad ();
        } else if (padCenterPad.status == 2) {
            float dx = padCenterPad.position.x - previousX;
            float dy = padCenterPad.position.y - previousY;
            if (previousY != 0) {
                // Same scaling as the mouse path: each unit of pad movement turns the view by 0.2,
                // with y inverted.
                playerMove.RotateView (-dy * TOUCH_SCALE_FACTOR, dx * TOUCH_SCALE_FACTOR);
            }
            previousX = padCenterPad.position.x;
            previousY = padCenterPad.position.y;
        }

    }
}
