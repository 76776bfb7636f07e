/*
 * Stand-in for the engine's input and physics (part of the engine stand-in, not the game's logic).
 * Input holds what the host sets (stand-in only setters: SetAxis, SetButton, SetKey,
 * SetMouseButton, mousePosition, acceleration, touches); a key or button reads as "down" in the
 * first frame it is held and "up" in the first frame after it is released. The arrow keys drive
 * the Horizontal and Vertical axes when the host has not set them, as the default input manager does.
 * Physics is plain: a Rigidbody keeps velocity, drag, mass and the gravity flag, forces change its
 * velocity by their ForceMode, and each fixed step moves it by its velocity. There are no
 * collisions, no gravity fall and no ground: WheelCollider.isGrounded is true unless the host lifts
 * it, and casts hit nothing unless the host has placed a hit for the next cast (Physics.PlaceHit).
 * Collision and trigger messages come only from the host, through SendMessage.
 */
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum KeyCode
	{
		None, Backspace, Tab, Return, Escape, Space,
		Alpha0, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		UpArrow, DownArrow, RightArrow, LeftArrow, LeftShift, RightShift, LeftControl, RightControl
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public TouchPhase phase { get; set; }

		/// <summary>Stand-in only: a touch as the host reports it.</summary>
		public Touch(int fingerId, Vector2 position, TouchPhase phase)
		{
			this.fingerId = fingerId;
			this.position = position;
			this.phase = phase;
		}
	}

	public static class Input
	{
		static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
		static readonly HashSet<string> held = new HashSet<string>(), before = new HashSet<string>();
		static HashSet<string> down = new HashSet<string>(), up = new HashSet<string>();

		public static Vector3 mousePosition { get; set; }
		public static Vector3 acceleration { get; set; }
		public static Touch[] touches { get; set; } = new Touch[0];
		public static int touchCount => touches.Length;
		public static Touch GetTouch(int index) => touches[index];

		public static void SetAxis(string axisName, float value) => axes[axisName] = value;
		public static void SetButton(string buttonName, bool pressed) => Set("button:" + buttonName, pressed);
		public static void SetKey(KeyCode key, bool pressed) => Set("key:" + key, pressed);
		public static void SetMouseButton(int button, bool pressed) => Set("mouse:" + button, pressed);

		static void Set(string name, bool pressed)
		{
			if (pressed) held.Add(name); else held.Remove(name);
		}

		public static float GetAxis(string axisName)
		{
			if (axes.TryGetValue(axisName, out float v) && v != 0f) return v;
			if (axisName == "Horizontal") return Arrows(KeyCode.RightArrow, KeyCode.LeftArrow);
			if (axisName == "Vertical") return Arrows(KeyCode.UpArrow, KeyCode.DownArrow);
			return 0f;
		}

		static float Arrows(KeyCode plus, KeyCode minus) => (GetKey(plus) ? 1f : 0f) - (GetKey(minus) ? 1f : 0f);

		public static bool GetKey(KeyCode key) => held.Contains("key:" + key);
		public static bool GetKeyDown(KeyCode key) => down.Contains("key:" + key);
		public static bool GetButtonDown(string buttonName) => down.Contains("button:" + buttonName);
		public static bool GetButtonUp(string buttonName) => up.Contains("button:" + buttonName);
		public static bool GetMouseButton(int button) => held.Contains("mouse:" + button);
		public static bool GetMouseButtonDown(int button) => down.Contains("mouse:" + button);
		public static bool GetMouseButtonUp(int button) => up.Contains("mouse:" + button);

		internal static void BeginFrame()
		{
			down = new HashSet<string>(held.Except(before));
			up = new HashSet<string>(before.Except(held));
			before.Clear();
			before.UnionWith(held);
		}

		internal static void Reset()
		{
			axes.Clear(); held.Clear(); before.Clear(); down.Clear(); up.Clear();
			mousePosition = acceleration = Vector3.zero;
			touches = new Touch[0];
		}
	}

	public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }
	public enum Space { World, Self }

	public class Rigidbody : Component
	{
		public Vector3 velocity;
		public Vector3 angularVelocity;
		public float drag;
		public float angularDrag = 0.05f;
		public float mass = 1f;
		public bool useGravity = true;
		public bool isKinematic;

		public Vector3 position { get => transform.position; set => transform.position = value; }
		public Quaternion rotation { get => transform.rotation; set => transform.rotation = value; }

		Vector3 Change(Vector3 f, ForceMode mode)
		{
			switch (mode)
			{
				case ForceMode.Force: return f * Time.fixedDeltaTime / mass;
				case ForceMode.Acceleration: return f * Time.fixedDeltaTime;
				case ForceMode.Impulse: return f / mass;
				default: return f;
			}
		}

		public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force) => velocity += Change(force, mode);
		public void AddForce(float x, float y, float z, ForceMode mode = ForceMode.Force) => AddForce(new Vector3(x, y, z), mode);
		public void AddTorque(Vector3 torque, ForceMode mode = ForceMode.Force) => angularVelocity += Change(torque, mode);
		public void AddRelativeTorque(Vector3 torque, ForceMode mode = ForceMode.Force) => AddTorque(transform.TransformDirection(torque), mode);

		public void AddForceAtPosition(Vector3 force, Vector3 at, ForceMode mode = ForceMode.Force)
		{
			AddForce(force, mode);
			AddTorque(Vector3.Cross(at - position, force), mode);
		}

		internal void Step(float dt)
		{
			if (isKinematic) return;
			velocity *= Mathf.Max(0f, 1f - drag * dt);
			angularVelocity *= Mathf.Max(0f, 1f - angularDrag * dt);
			transform.position += velocity * dt;
			float speed = angularVelocity.magnitude;
			if (speed > 0f) transform.rotation = Quaternion.AngleAxis(speed * dt * Mathf.Rad2Deg, angularVelocity / speed) * transform.rotation;
		}
	}

	public class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;
		public Rigidbody attachedRigidbody => GetComponentInParent<Rigidbody>();
	}

	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;
	}

	public class SphereCollider : Collider
	{
		public float radius = 0.5f;
	}

	public class CapsuleCollider : Collider { }
	public class MeshCollider : Collider { }

	public class WheelCollider : Collider
	{
		/// <summary>True unless the host lifts the wheel off the (absent) ground.</summary>
		public bool isGrounded = true;
		public float radius = 0.35f;
	}

	public struct ContactPoint
	{
		public Vector3 point { get; set; }
		public Vector3 normal { get; set; }
	}

	public class Collision
	{
		public Collider collider { get; }
		public GameObject gameObject => collider.gameObject;
		public Transform transform => collider.transform;
		public Rigidbody rigidbody => collider.attachedRigidbody;
		public ContactPoint[] contacts { get; }
		public Vector3 relativeVelocity { get; }

		/// <summary>Stand-in only: a hit against the other collider at a point, as the host reports it.</summary>
		public Collision(Collider other, Vector3 point, Vector3 relativeVelocity)
		{
			collider = other;
			contacts = new[] { new ContactPoint { point = point, normal = Vector3.up } };
			this.relativeVelocity = relativeVelocity;
		}
	}

	public struct Ray
	{
		public Vector3 origin { get; set; }
		public Vector3 direction { get; set; }
		public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
	}

	public struct RaycastHit
	{
		public Vector3 point { get; set; }
		public Vector3 normal { get; set; }
		public float distance { get; set; }
		public Vector2 textureCoord { get; set; }
		public Collider collider { get; set; }
		public Transform transform => collider ? collider.transform : null;
	}

	public static class Physics
	{
		static readonly Queue<RaycastHit> placed = new Queue<RaycastHit>();

		/// <summary>Stand-in only: the next cast (of any kind) hits this.</summary>
		public static void PlaceHit(RaycastHit hit) => placed.Enqueue(hit);

		static bool Next(out RaycastHit hit, float maxDistance)
		{
			hit = default;
			if (placed.Count == 0) return false;
			hit = placed.Dequeue();
			return hit.distance <= maxDistance;
		}

		public static bool Raycast(Ray ray, out RaycastHit hitInfo) => Next(out hitInfo, float.PositiveInfinity);
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance) => Next(out hitInfo, maxDistance);
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask) => Next(out hitInfo, maxDistance);

		public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask) =>
			Next(out hitInfo, maxDistance);

		internal static void Reset() => placed.Clear();
	}
}
