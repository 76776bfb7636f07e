/*
 * Stand-in for the car controller asset (RCC_CarControllerV3, RCC_WheelCollider,
 * RCC_Customization) that src/CarPhysics.cs drives: a small working car of our own, written from
 * CarPhysics' calls; not the game's logic and not the real asset. With the engine running, each
 * fixed step the applied gas (_gasInput) times boostInput speeds the body up along its forward
 * axis, brake and handbrake slow it (a held brake at a standstill reverses), steer turns it in
 * proportion to speed, and the speed in km/h stays under maxspeed and under
 * maximumBrideSpeedCurrent. A car with no wheel on the ground keeps its velocity.
 */
using UnityEngine;

public class RCC_WheelCollider : MonoBehaviour
{
	public WheelCollider wheelCollider;
	public Transform wheelModel;
	public int lastSkidmark = -1;
}

public class RCC_CarControllerV3 : MonoBehaviour
{
	public RCC_WheelCollider FrontLeftWheelCollider;
	public RCC_WheelCollider FrontRightWheelCollider;
	public RCC_WheelCollider RearLeftWheelCollider;
	public RCC_WheelCollider RearRightWheelCollider;
	public Transform COM;

	public float gasInput;
	public float brakeInput;
	public float steerInput;
	public float handbrakeInput;
	public float boostInput = 1f;
	public float _gasInput;
	public bool engineRunning;
	public bool useExhaustFlame = true;

	public float maxspeed = 210f;
	public float maximumBrideSpeedDefaultInit = 160f;
	public float maximumBrideSpeedCurrent = 160f;
	public float acceleration = 10f;
	public float brakeDeceleration = 25f;
	public float steerDegreesPerMeter = 9f;

	Rigidbody body;

	void Awake()
	{
		body = GetComponent<Rigidbody>();
	}

	public void StartEngine() => engineRunning = true;
	public void KillEngine() => engineRunning = false;

	bool Grounded => FrontLeftWheelCollider.wheelCollider.isGrounded || FrontRightWheelCollider.wheelCollider.isGrounded
		|| RearLeftWheelCollider.wheelCollider.isGrounded || RearRightWheelCollider.wheelCollider.isGrounded;

	void FixedUpdate()
	{
		float dt = Time.fixedDeltaTime;
		_gasInput = engineRunning ? Mathf.Clamp01(gasInput) : 0f;
		if (!Grounded) return;
		float speed = Vector3.Dot(body.velocity, transform.forward);
		speed += _gasInput * boostInput * acceleration * dt;
		if (brakeInput > 0f)
			speed = speed > 0.1f ? Mathf.Max(0f, speed - brakeInput * brakeDeceleration * dt) : speed - (engineRunning ? brakeInput * acceleration * 0.5f * dt : 0f);
		speed = Mathf.MoveTowards(speed, 0f, handbrakeInput * brakeDeceleration * dt);
		float limit = Mathf.Min(maxspeed, maximumBrideSpeedCurrent) / 3.6f;
		speed = Mathf.Clamp(speed, -limit * 0.3f, limit);
		transform.Rotate(Vector3.up, Mathf.Clamp(steerInput, -1f, 1f) * steerDegreesPerMeter * speed * dt);
		body.velocity = transform.forward * speed + Vector3.up * body.velocity.y;
	}
}

public static class RCC_Customization
{
	/// <summary>Puts the wheel model of tire i (Resources "tire/Tire{i}", as the garage uses) on the four wheels.</summary>
	public static void ChangeWheelsFromRes(RCC_CarControllerV3 car, int wheelIndex)
	{
		Object model = Resources.Load("tire/Tire" + wheelIndex);
		if (model == null) return;
		foreach (RCC_WheelCollider wheel in new[] { car.FrontLeftWheelCollider, car.FrontRightWheelCollider, car.RearLeftWheelCollider, car.RearRightWheelCollider })
		{
			foreach (Transform old in wheel.wheelModel) Object.Destroy(old.gameObject);
			Object.Instantiate(model, wheel.wheelModel).name = "Tire" + wheelIndex;
		}
	}
}
