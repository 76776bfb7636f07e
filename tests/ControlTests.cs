/*
 * Feeds keyboard, mouse, touch and tilt input to the FreeFlight scene and checks what reaches the
 * car controller, the camera's view rotation and the walking character. Drive only loads the scene
 * and waits for control, so the car keeps the scene's heading. Touch and Fingers each replace
 * Input.touches and advance one frame, so every call is one frame of touch state. In places points
 * inside on-screen rects in pixels, and Same compares rects. The phone tests set
 * Application.platform to Android before loading, and their layout assertions depend on it.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

public class ControlTests : World
{
	static RCC_CarControllerV3 Car => Config.MyPlayer.RCCController;
	static CameraMove Cam => Camera.main.GetComponent<CameraMove>();

	static void Drive()
	{
		Scenes.Load("FreeFlight");
		Assert.True(Until(() => Config.Step == 1 && Config.AllControl.activeSelf));
	}

	[Fact]
	public void KeyboardAndMouseDriveWalkTurnTheViewBoostAndSwitch()
	{
		Drive();
		// The linear curve halves the stick value, so Horizontal -0.5 reads as 0.25 in size, the
		// asserted -0.25 with its sign kept.
		Config.MyControlSetting.TURN_CURVE_STICK = AnimationCurve.Linear(0f, 0f, 1f, 0.5f);
		Input.SetAxis("Vertical", 1f);
		Input.SetAxis("Horizontal", -0.5f);
		Engine.Run(1f);
		Assert.Equal(1f, Car.gasInput);
		Assert.Equal(-0.25f, Car.steerInput, 3);
		Assert.True(Config.MyPlayer.Speed > 5f);
		Input.SetAxis("Vertical", 0f);
		Input.SetAxis("Horizontal", 0f);

		// Press inside the centre pad, then drag 50 right and 20 down.
		Input.mousePosition = Config.MyGUI.padCenterPad.touchZone.center;
		Input.SetMouseButton(0, true);
		Engine.Frame();
		Input.mousePosition += new Vector3(50f, -20f, 0f);
		Engine.Run(1f);
		// After 1 s the view rotation is (4, 10, 0): horizontal drag turns about y and vertical
		// drag about x; released, it returns to zero within 2 s.
		Assert.Equal(new Vector3(4f, 10f, 0f), Cam.rotateView);
		Input.SetMouseButton(0, false);
		Engine.Run(2f);
		Assert.Equal(Vector3.zero, Cam.rotateView);

		// Holding Brake sets boost to 2.5 on the next frame, and releasing it restores 1.
		Input.SetButton("Brake", true);
		Engine.Frame();
		Assert.Equal(2.5f, Car.boostInput);
		Input.SetButton("Brake", false);
		Engine.Frame();
		Assert.Equal(1f, Car.boostInput);

		// C swaps control between car and character without getting out, switching the GUI panels
		// with it.
		Press(KeyCode.C);
		Assert.Equal(Config.PlayerControlEnum.Character, Config.PlayerControl);
		Assert.True(Config.MyGUI.CHAR_Control.activeSelf && !Config.MyGUI.CAR_Control.activeSelf);
		Press(KeyCode.C);
		Assert.Equal(Config.PlayerControlEnum.Car, Config.PlayerControl);

		// R makes the character get out, reaching step 5 within 3 s.
		Press(KeyCode.R);
		Assert.True(Until(() => Config.Step == 5 && Config.AllControl.activeSelf, 3f));
		Assert.Equal(Config.PlayerControlEnum.Character, Config.PlayerControl);
		Transform walker = Config.MyCharacter.transform;
		Vector3 from = walker.position;
		Input.SetAxis("Vertical", 1f);
		Engine.Run(0.5f);
		Input.SetAxis("Vertical", 0f);
		Assert.True(Vector3.Distance(from, walker.position) > 0.2f);
		// Moved 8 units away along x, E leaves the controls up and starts nothing; back in place,
		// the get-in button appears within 0.1 s.
		walker.position += new Vector3(8f, 0f, 0f);
		Engine.Frame();
		Press(KeyCode.E);
		Assert.True(Config.AllControl.activeSelf);
		walker.position -= new Vector3(8f, 0f, 0f);
		Assert.True(Until(() => Config.MyManageDialog.GetInCar.activeSelf, 0.1f));

		// E near the car starts getting in: the controls hide until step 1 with car control,
		// within 8 s.
		Press(KeyCode.E);
		Assert.False(Config.AllControl.activeSelf);
		Assert.True(Until(() => Config.Step == 1 && Config.PlayerControl == Config.PlayerControlEnum.Car, 8f));

		// K turns the player into a ragdoll at step 6.
		Press(KeyCode.K);
		Assert.Equal(Config.PlayerControlEnum.Ragdoll, Config.PlayerControl);
		Assert.Equal(6, Config.Step);
	}

	static void Touch(int finger, Vector2 at, TouchPhase phase)
	{
		// The whole touch list is replaced, so any finger not given here is no longer touching.
		Input.touches = new[] { new Touch(finger, at, phase) };
		Engine.Frame();
	}

	/// <summary>
	/// Passes when the position error plus the size error is under 0.01 px; the message shows both
	/// rects.
	/// </summary>
	static void Same(Rect a, Rect b) => Assert.True((a.position - b.position).magnitude + (a.size - b.size).magnitude < 0.01f, a + " " + b);

	/// <summary>
	/// x and y are fractions of width and height from the rect's corner, so (0.5, 0.5) is the
	/// centre.
	/// </summary>
	static Vector2 In(Rect r, float x, float y) => new Vector2(r.x + r.width * x, r.y + r.height * y);

	[Fact]
	public void OnThePhoneThePadsAreLaidOutAndGiveGasBrakeSteerTiltWalkAndView()
	{
		Application.platform = RuntimePlatform.Android;
		Drive();
		ManageGUI gui = Config.MyGUI;
		PauseGui pause = Config.MyManageDialog.pauseMenu;
		// s ≈ 135.80 and p ≈ 29.97 pixels; the layout is checked against a 1280-wide screen.
		float s = 145f * 1.6f * 96f / 164f, p = 32f * 1.6f * 96f / 164f;
		// On Android, Tablette and leftHand are both on; with left hand set, the left pad sits at
		// the right edge (1280 − s − 1.25p) and the right pad at the left.
		Assert.True(Config.Tablette && Config.leftHand);
		Same(new Rect(1280f - s - 1.25f * p, p, 1.1f * s, 1.2f * s), gui.guiLeftPad.pixelInset);
		Same(new Rect(p, 1.25f * p, 1.35f * s, 0.5f * s), gui.guiRightPad.pixelInset);
		// Turning the left-hand option off swaps them: the gas zone goes left and the steer zone
		// goes right.
		pause.optLefthand.isOn = false;
		pause.onClickOptionLefthand();
		Rect gas = gui.padLeftPad.touchZone, steer = gui.padRightPad.touchZone;
		Same(new Rect(1.25f * p, p, 1.1f * s, 1.2f * s), gas);
		Same(new Rect(1280f - 1.35f * s - p, 1.25f * p, 1.35f * s, 0.5f * s), steer);

		// On the gas pad, the top gives gas 1, the bottom gives gas -1 with brake 1, and the
		// top-left gives no gas with boost 2.5; lifting the finger drops boost back to 1.
		Touch(0, In(gas, 0.8f, 0.9f), TouchPhase.Began);
		Assert.Equal(1f, Car.gasInput);
		Touch(0, In(gas, 0.8f, 0.1f), TouchPhase.Moved);
		Assert.Equal(-1f, Car.gasInput);
		Assert.Equal(1f, Car.brakeInput);
		Touch(0, In(gas, 0.2f, 0.9f), TouchPhase.Moved);
		Assert.Equal(0f, Car.gasInput);
		Assert.Equal(2.5f, Car.boostInput);
		Touch(0, In(gas, 0.2f, 0.9f), TouchPhase.Ended);
		Assert.Equal(1f, Car.boostInput);

		// Holding at 0.9 across the steer pad ramps steering to 0.3 to 0.6 after 0.2 s and to 1
		// after 0.7 s; release sets 0 at once.
		Touch(1, In(steer, 0.9f, 0.5f), TouchPhase.Began);
		Touch(1, In(steer, 0.9f, 0.5f), TouchPhase.Stationary);
		Engine.Run(0.2f);
		Assert.InRange(Car.steerInput, 0.3f, 0.6f);
		Engine.Run(0.5f);
		Assert.Equal(1f, Car.steerInput);
		Touch(1, In(steer, 0.9f, 0.5f), TouchPhase.Ended);
		Assert.Equal(0f, Car.steerInput);

		// In wheel mode, a sweep from above the centre to its right is a quarter turn, expected as
		// 90/200 × 0.8 = 0.36. Release sets 0, and a new touch at the top 0.5 s later reads 0, so
		// the wheel restarts from rest.
		pause.onClick_ControlWheel();
		Rect wheel = gui.padSteerPad.touchZone;
		Touch(2, In(wheel, 0.5f, 0.9f), TouchPhase.Began);
		Touch(2, In(wheel, 0.9f, 0.5f), TouchPhase.Moved);
		Assert.Equal(90f / 200f * 0.8f, Car.steerInput, 3);
		Touch(2, In(wheel, 0.9f, 0.5f), TouchPhase.Ended);
		Assert.Equal(0f, Car.steerInput);
		Engine.Run(0.5f);
		Touch(2, In(wheel, 0.5f, 0.9f), TouchPhase.Began);
		Assert.Equal(0f, Car.steerInput);
		Touch(2, In(wheel, 0.5f, 0.9f), TouchPhase.Ended);

		// In tilt mode, x -0.2 is expected as -18/35 ≈ -0.514, and x 0.9 is capped at 1.
		pause.onClick_ControlGyro();
		Input.acceleration = new Vector3(-0.2f, 0f, 0f);
		Engine.Frame();
		Assert.Equal(-18f / 35f, Car.steerInput, 3);
		Input.acceleration = new Vector3(0.9f, 0f, 0f);
		Engine.Frame();
		Assert.Equal(1f, Car.steerInput, 3);

		// A touch dragged 50 right on the centre pad gives (0, 10, 0), the same as the mouse's
		// horizontal part.
		Rect view = gui.padCenterPad.touchZone;
		Touch(3, view.center, TouchPhase.Began);
		Touch(3, view.center + new Vector2(50f, 0f), TouchPhase.Moved);
		Engine.Run(1f);
		Assert.Equal(new Vector3(0f, 10f, 0f), Cam.rotateView);
		Touch(3, view.center, TouchPhase.Ended);
		Engine.Run(2f);
		Assert.Equal(Vector3.zero, Cam.rotateView);

		Config.MyManageDialog.OnClickGetOutCar();
		Assert.True(Until(() => Config.Step == 5, 3f));
		Character walker = Config.MyCharacter;
		// On foot, the character pad held near its top edge gives a walking magnitude of 0.75
		// after 0.5 s, and 0 one frame after release.
		Touch(4, In(gui.padCharPad.touchZone, 0.5f, 0.95f), TouchPhase.Began);
		Touch(4, In(gui.padCharPad.touchZone, 0.5f, 0.95f), TouchPhase.Stationary);
		Engine.Run(0.5f);
		Assert.Equal(0.75f, walker.directionMagnitude, 3);
		Touch(4, In(gui.padCharPad.touchZone, 0.5f, 0.95f), TouchPhase.Ended);
		Engine.Frame();
		Assert.Equal(0f, walker.directionMagnitude);
	}

	[Fact]
	public void TheMouseTurnsTheViewOnlyFromTheCentrePadAndHiddenControlsReadNothing()
	{
		Drive();
		// The first pass presses at (5, 5), outside the centre pad; the second presses on the pad
		// with the pointer marked as over a UI element. Neither turns the view.
		foreach (bool overUI in new[] { false, true })
		{
			EventSystem.current.pointerOverGameObject = overUI;
			Input.mousePosition = overUI ? Config.MyGUI.padCenterPad.touchZone.center : new Vector2(5f, 5f);
			Input.SetMouseButton(0, true);
			Engine.Frame();
			Input.mousePosition += new Vector3(50f, 0f, 0f);
			Engine.Run(0.5f);
			Input.SetMouseButton(0, false);
			Engine.Frame();
			Assert.Equal(Vector3.zero, Cam.rotateView);
		}
		// With AllControl hidden, throttle and Brake are not read: gas stays 0 and boost stays 1.
		Config.AllControl.SetActive(false);
		Input.SetAxis("Vertical", 1f);
		Input.SetButton("Brake", true);
		Engine.Run(0.5f);
		Assert.Equal(0f, Car.gasInput);
		Assert.Equal(1f, Car.boostInput);
	}

	/// <summary>
	/// One frame with finger 1 held near the top-right of the gas pad in gasPhase and finger 2 on
	/// the steer pad at steerX across, in steerPhase.
	/// </summary>
	static void Fingers(TouchPhase steerPhase, float steerX, TouchPhase gasPhase = TouchPhase.Stationary)
	{
		Rect gas = Config.MyGUI.padLeftPad.touchZone, steer = Config.MyGUI.padRightPad.touchZone;
		Input.touches = new[] { new Touch(1, In(gas, 0.8f, 0.9f), gasPhase), new Touch(2, In(steer, steerX, 0.5f), steerPhase) };
		Engine.Frame();
	}

	[Fact]
	public void EachPadFollowsOnlyTheFingerThatBeganOnItAndDropsItOnRelease()
	{
		Application.platform = RuntimePlatform.Android;
		Drive();
		Rect gas = Config.MyGUI.padLeftPad.touchZone;
		// Finger 0 begins 5 px left of the gas zone and then moves inside; gas stays 0, since the
		// pad only takes a finger that began on it.
		Touch(0, new Vector2(gas.x - 5f, gas.y + 5f), TouchPhase.Began);
		Touch(0, In(gas, 0.8f, 0.9f), TouchPhase.Moved);
		Assert.Equal(0f, Car.gasInput);

		// Both fingers begin together; after 12 held frames gas is 1 and steering leans left,
		// between -0.6 and -0.3.
		Fingers(TouchPhase.Began, 0.1f, TouchPhase.Began);
		for (int i = 0; i < 12; i++) Fingers(TouchPhase.Stationary, 0.1f);
		Assert.Equal(1f, Car.gasInput);
		Assert.InRange(Car.steerInput, -0.6f, -0.3f);
		// Moving the steer finger to 0.9 brings steering only to between 0 and 0.1 in one frame,
		// so it ramps.
		Fingers(TouchPhase.Moved, 0.9f);
		Assert.InRange(Car.steerInput, 0f, 0.1f);
		Fingers(TouchPhase.Ended, 0.9f);
		Assert.Equal(0f, Car.steerInput);
		// After finger 2 ends, later frames reporting id 2 as moving leave steering at 0, while
		// the gas finger keeps gas at 1.
		for (int i = 0; i < 12; i++) Fingers(TouchPhase.Moved, 0.9f);
		Assert.Equal(0f, Car.steerInput);
		Assert.Equal(1f, Car.gasInput);

		// Finger 3 is registered as over a UI element, so the centre pad ignores its drag.
		EventSystem.current.fingersOverGameObject.Add(3);
		Rect view = Config.MyGUI.padCenterPad.touchZone;
		Touch(3, view.center, TouchPhase.Began);
		Touch(3, view.center + new Vector2(50f, 0f), TouchPhase.Moved);
		Assert.Equal(Vector3.zero, Cam.rotateView);
	}

	[Theory]
	[InlineData(640, 360, 163.2f, 16f)]
	[InlineData(1920, 1080, 421.647f, 70.2745f)]
	public void SmallPhonesAndMiniTabletsGetTheirOwnPadSizes(int width, int height, float size, float pad)
	{
		// At dpi 420, each screen size gets the expected pad size and margin, placed by the same
		// formula as the phone test with the screen width in place of 1280.
		Screen.width = width;
		Screen.height = height;
		Screen.dpi = 420f;
		Application.platform = RuntimePlatform.Android;
		Scenes.Load("FreeFlight");
		Same(new Rect(width - size - 1.25f * pad, pad, 1.1f * size, 1.2f * size), Config.MyGUI.guiLeftPad.pixelInset);
	}
}
