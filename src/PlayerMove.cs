/*
 * Turns the input classes' readings into orders for the car, the character and the camera
 * (on the ControlManager object). Car steering goes through the turn curve of the pad mode
 * (1 stick, 2 wheel, 0 tilt), sampled by magnitude with the sign kept.
 */
using UnityEngine;

public class PlayerMove : MonoBehaviour
{
	CameraMove myCamera;

	public void StartMe()
	{
		myCamera = Camera.main.GetComponent<CameraMove>();
	}

	public void CAR_Forward(float y)
	{
		Config.MyPlayer.InputMotor(y);
	}

	public void CAR_Turn(float x)
	{
		AnimationCurve curve = Config.MyControlSetting.TURN_CURVE_TILT;
		if (Config.PadMode == 1)
		{
			curve = Config.MyControlSetting.TURN_CURVE_STICK;
		}
		else if (Config.PadMode == 2)
		{
			curve = Config.MyControlSetting.TURN_CURVE_WHEEL;
		}
		Config.MyPlayer.InputSteer(curve.Evaluate(Mathf.Abs(x)) * Mathf.Sign(x));
	}

	public void CHAR_Forward(float y)
	{
		Config.MyCharacter.InputPadY(y);
	}

	public void CHAR_Turn(float x)
	{
		Config.MyCharacter.InputPadX(x);
	}

	public void ResetView(bool reset)
	{
		myCamera.setResetView(reset);
	}

	public void RotateView(float x, float y)
	{
		myCamera.setRotate(new Vector3(x, y, 0f));
	}

	// The garage has no car and no dialog manager: the car keys only act in the race.
	// The "Brake" button and the left pad's nitro zone ask for nitro; braking is CAR_Forward below 0.
	public void Breaks(bool nos)
	{
		if (Config.MyPlayer)
		{
			Config.MyPlayer.InputNos(nos);
		}
	}

	public void ChangePlayerControl()
	{
		if (Config.PlayerControl == Config.PlayerControlEnum.Car)
		{
			myCamera.ChangeControlFocus(Config.PlayerControlEnum.Character, false);
		}
		else if (Config.PlayerControl == Config.PlayerControlEnum.Character && Config.MyPlayer)
		{
			myCamera.ChangeControlFocus(Config.PlayerControlEnum.Car, false);
		}
	}

	public void CharacterRagdoll()
	{
		Config.MyCharacter.InputKill();
	}

	public void CharacterCarIn()
	{
		if (Config.MyManageDialog && Config.MyManageDialog.GetInCar.activeSelf)
		{
			Config.MyManageDialog.OnClickGetInCar();
		}
	}

	public void CharacterCarOut()
	{
		if (Config.MyManageDialog)
		{
			Config.MyManageDialog.OnClickGetOutCar();
		}
	}
}
