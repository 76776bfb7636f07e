/*
 * Reads keyboard and mouse input each time UpdateMe is called and forwards it to the given
 * PlayerMove. StartMe must run first so the centre pad's touch zone is available for the drag
 * test. The Horizontal and Vertical axes drive the car or the character depending on
 * Config.PlayerControl. A left-button drag that starts inside the centre pad and not over a UI
 * element rotates the view until release. Brake and the C, K, E and R keys each trigger one
 * PlayerMove action.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class InputClavier : MonoBehaviour
{

    private float TOUCH_SCALE_FACTOR = 0.2f;

    // previous touch point
    private float previousX = 0f;
    private float previousY = 0f;

    private float demiTourOldY;
    private float demiTourOldX;

    private bool leftClick;
    private GuiPad padCenterPad;
    private GuiButton buttonCamera;

    public void StartMe ()
    {
        padCenterPad = Config.MyGUI.padCenterPad;
    }

    public void UpdateMe (PlayerMove playerMove)
    {
        // CAR or CHARACTER
        float inputX = Input.GetAxis ("Horizontal");
        float inputY = Input.GetAxis ("Vertical");

        if (Config.PlayerControl == Config.PlayerControlEnum.Car) {
            playerMove.CAR_Forward (inputY);
            playerMove.CAR_Turn (inputX);
        } else {
            playerMove.CHAR_Forward (inputY);
            playerMove.CHAR_Turn (inputX);
        }

        // touch on screen
        if (Input.GetMouseButtonDown (0) && padCenterPad.touchZone.Contains (Input.mousePosition) && (!EventSystem.current.IsPointerOverGameObject ())) {
            // The press point becomes the reference for deltas, and ResetView(false) here with
            // ResetView(true) on release brackets the drag.
            demiTourOldX = Input.mousePosition.x;
            demiTourOldY = Input.mousePosition.y;
            previousX = demiTourOldX;
            previousY = demiTourOldY;
            leftClick = true;
            playerMove.ResetView (false);
        } else if (Input.GetMouseButtonUp (0)) {
            leftClick = false;
            playerMove.ResetView (true);
        }
        if (leftClick) {
            float dx = Input.mousePosition.x - previousX;
            float dy = Input.mousePosition.y - previousY;
            // A previous y of exactly 0 skips rotation for that frame. Example: a move of 50
            // pixels right and 20 up sends RotateView(-4, 10).
            if (previousY != 0) {
                playerMove.RotateView (-dy * TOUCH_SCALE_FACTOR, dx * TOUCH_SCALE_FACTOR);
            }
            previousX = Input.mousePosition.x;
            previousY = Input.mousePosition.y;
        }

        // Brakes
        if (Input.GetButtonDown ("Brake")) {
            playerMove.Breaks (true);
        } else if (Input.GetButtonUp ("Brake")) {
            playerMove.Breaks (false);
        }

        // PlayerControl
        if (Input.GetKeyDown (KeyCode.C)) {
            playerMove.ChangePlayerControl ();
        }
        if (Input.GetKeyDown (KeyCode.K)) {
            playerMove.CharacterRagdoll ();
        }
        if (Input.GetKeyDown (KeyCode.E)) {
            playerMove.CharacterCarIn ();
        }
        if (Input.GetKeyDown (KeyCode.R)) {
            playerMove.CharacterCarOut ();
        }

    }

}
