/*
 * Stand-in for the engine's object model (part of the engine stand-in, not the game's logic):
 * Object, GameObject, Component, Behaviour, MonoBehaviour, Transform, RectTransform and the
 * inspector attributes. A destroyed object compares equal to null and is false as a bool, as in
 * the engine. Messages (Awake, OnEnable, Start, Update...) are sent by Engine (Engine.cs).
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Object
	{
		[NonSerialized] internal bool destroyed;
		[NonSerialized] string objectName = "";

		public virtual string name { get => objectName; set => objectName = value; }

		public override string ToString() => name;
		public override bool Equals(object other) => other is Object o ? this == o : other == null && IsNull(this);
		public override int GetHashCode() => System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);

		internal static bool IsNull(Object o) => ReferenceEquals(o, null) || o.destroyed;
		public static implicit operator bool(Object o) => !IsNull(o);
		public static bool operator ==(Object a, Object b) => IsNull(a) ? IsNull(b) : !IsNull(b) && ReferenceEquals(a, b);
		public static bool operator !=(Object a, Object b) => !(a == b);

		/// <summary>Copy of an asset (material, texture...): fields are copied as they are.</summary>
		internal virtual Object CloneAsset() => (Object)MemberwiseClone();

		public static Object Instantiate(Object original) => Clone.Make(original, null, null, null);
		public static Object Instantiate(Object original, Transform parent) => Clone.Make(original, parent, null, null);
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => Clone.Make(original, null, position, rotation);
		public static T Instantiate<T>(T original) where T : Object => (T)Clone.Make(original, null, null, null);
		public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Clone.Make(original, parent, null, null);
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)Clone.Make(original, null, position, rotation);

		public static void Destroy(Object obj) => Destroy(obj, 0f);
		public static void Destroy(Object obj, float t)
		{
			if (!IsNull(obj)) Engine.destroyQueue.Add((obj, Time.time + t));
		}
		public static void DestroyImmediate(Object obj) => Engine.DestroyNow(obj);

		public static void DontDestroyOnLoad(Object target)
		{
			// Unity accepts only a root object or a component on one here and warns otherwise;
			// this stub marks the root of whatever object is given, so its whole hierarchy is
			// kept.
			GameObject go = target as GameObject ?? (target as Component)?.gameObject;
			if (go) go.transform.root.gameObject.keptOnLoad = true;
		}
	}

	public sealed class GameObject : Object
	{
		[NonSerialized] internal readonly List<Component> components = new List<Component>();
		[NonSerialized] internal bool isAsset;
		[NonSerialized] internal bool keptOnLoad;
		[NonSerialized] bool active = true;
		[NonSerialized] Transform ownTransform;

		public string tag = "Untagged";
		public int layer;

		public GameObject() : this("New Game Object") { }

		public GameObject(string name, params Type[] components)
		{
			this.name = name;
			ownTransform = components.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform();
			ownTransform.owner = this;
			this.components.Add(ownTransform);
			Engine.all.Add(this);
			Engine.roots.Add(this);
			foreach (Type t in components)
			{
				if (t != typeof(RectTransform) && t != typeof(Transform)) AddComponent(t);
			}
		}

		public Transform transform => ownTransform;
		public GameObject gameObject => this;
		public bool activeSelf => active;
		public bool activeInHierarchy => active && (ownTransform.parent == null || ownTransform.parent.gameObject.activeInHierarchy);
		/// <summary>
		/// Plain string comparison here, so any tag matches by text; Unity reports an error for a
		/// tag that is not defined in the project.
		/// </summary>
		public bool CompareTag(string t) => tag == t;

		public void SetActive(bool value)
		{
			if (active == value) return;
			bool was = activeInHierarchy;
			active = value;
			if (!was && activeInHierarchy) Engine.Activate(this);
			else if (was && !activeInHierarchy) Engine.Deactivate(this);
		}

		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

		public Component AddComponent(Type type)
		{
			var c = (Component)Activator.CreateInstance(type, true);
			c.owner = this;
			components.Add(c);
			if (activeInHierarchy) Engine.Activate(this);
			return c;
		}

		public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
		public Component GetComponent(Type type) => components.FirstOrDefault(c => !c.destroyed && type.IsInstanceOfType(c));

		IEnumerable<GameObject> Tree(bool includeInactive)
		{
			if (!includeInactive && !activeInHierarchy) yield break;
			yield return this;
			foreach (Transform child in ownTransform.children.ToArray())
				foreach (GameObject g in child.gameObject.Tree(includeInactive)) yield return g;
		}

		IEnumerable<GameObject> Ancestors()
		{
			for (Transform t = ownTransform; t != null; t = t.parent) yield return t.gameObject;
		}

		static IEnumerable<Component> Of(IEnumerable<GameObject> objects, Type type) =>
			objects.SelectMany(g => g.components).Where(c => !c.destroyed && type.IsInstanceOfType(c));

		public T GetComponentInChildren<T>(bool includeInactive = false) => (T)(object)Of(Tree(includeInactive), typeof(T)).FirstOrDefault();
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) => Of(Tree(includeInactive), typeof(T)).Cast<T>().ToArray();
		public T GetComponentInParent<T>() => activeInHierarchy ? (T)(object)Of(Ancestors(), typeof(T)).FirstOrDefault() : default;
		public T[] GetComponentsInParent<T>(bool includeInactive = false) =>
			includeInactive || activeInHierarchy ? Of(Ancestors(), typeof(T)).Cast<T>().ToArray() : new T[0];

		public void SendMessage(string methodName) => SendMessage(methodName, null);

		public void SendMessage(string methodName, object value)
		{
			if (!activeInHierarchy) return;
			foreach (Component c in components.ToArray())
				if (!c.destroyed) Engine.Send(c, methodName, value == null ? new object[0] : new[] { value });
		}

		public void BroadcastMessage(string methodName) => BroadcastMessage(methodName, null);
		public void BroadcastMessage(string methodName, object value)
		{
			foreach (GameObject g in Tree(false).ToArray()) g.SendMessage(methodName, value);
		}

		/// <summary>An active scene object by name, or by path from a root ("A/B/C").</summary>
		public static GameObject Find(string name)
		{
			IEnumerable<GameObject> roots = Engine.roots.Where(r => r.activeSelf).ToArray();
			if (name.Contains("/"))
			{
				string[] parts = name.TrimStart('/').Split(new[] { '/' }, 2);
				GameObject root = roots.FirstOrDefault(r => r.name == parts[0]);
				Transform found = root?.transform.Find(parts[1]);
				return found != null && found.gameObject.activeInHierarchy ? found.gameObject : null;
			}
			return roots.SelectMany(r => r.Tree(false)).FirstOrDefault(g => g.name == name);
		}
	}

	public class Component : Object
	{
		[NonSerialized] internal GameObject owner;
		[NonSerialized] internal bool awoken, started, enabledSent;

		public GameObject gameObject => owner;
		public Transform transform => owner.transform;
		public string tag { get => owner.tag; set => owner.tag = value; }
		public override string name { get => owner.name; set => owner.name = value; }

		public T GetComponent<T>() => owner.GetComponent<T>();
		public Component GetComponent(Type type) => owner.GetComponent(type);
		public T GetComponentInChildren<T>(bool includeInactive = false) => owner.GetComponentInChildren<T>(includeInactive);
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) => owner.GetComponentsInChildren<T>(includeInactive);
		public T GetComponentInParent<T>() => owner.GetComponentInParent<T>();
		public T[] GetComponentsInParent<T>(bool includeInactive = false) => owner.GetComponentsInParent<T>(includeInactive);
		public bool CompareTag(string t) => owner.CompareTag(t);
		public void SendMessage(string methodName, object value = null) => owner.SendMessage(methodName, value);
		public void BroadcastMessage(string methodName, object value = null) => owner.BroadcastMessage(methodName, value);
	}

	public class Behaviour : Component
	{
		[NonSerialized] internal bool enabledSelf = true;

		public bool enabled
		{
			get => enabledSelf;
			set
			{
				if (enabledSelf == value) return;
				enabledSelf = value;
				if (value) { if (awoken && owner.activeInHierarchy) Engine.Activate(owner); }
				else if (enabledSent) { enabledSent = false; Engine.Send(this, "OnDisable", new object[0]); }
			}
		}

		public bool isActiveAndEnabled => enabledSelf && owner.activeInHierarchy && enabledSent;
	}

	public class Coroutine
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal int resumeFrame;
	}

	public class MonoBehaviour : Behaviour
	{
		public void Invoke(string methodName, float time) => Engine.invokes.Add(new Engine.Invocation { target = this, method = methodName, at = Time.time + time });
		public void CancelInvoke() => Engine.invokes.RemoveAll(i => i.target == (object)this);
		public void CancelInvoke(string methodName) => Engine.invokes.RemoveAll(i => i.target == (object)this && i.method == methodName);

		public Coroutine StartCoroutine(string methodName) => StartCoroutine((IEnumerator)Engine.Call(this, methodName, new object[0]));

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			var co = new Coroutine { owner = this, routine = routine };
			Engine.Resume(co);
			return co;
		}

	}

	public class Transform : Component, IEnumerable
	{
		[NonSerialized] internal Transform parentTransform;
		[NonSerialized] internal readonly List<Transform> children = new List<Transform>();
		Vector3 localPos = Vector3.zero;
		Quaternion rot = Quaternion.identity;
		// Every rotation is stored here, brought back to length 1 as the engine keeps it.
		Quaternion localRot
		{
			get => rot;
			set
			{
				float n = Mathf.Sqrt(value.x * value.x + value.y * value.y + value.z * value.z + value.w * value.w);
				rot = n > 0f ? new Quaternion(value.x / n, value.y / n, value.z / n, value.w / n) : Quaternion.identity;
			}
		}
		Vector3 localScl = Vector3.one;

		public Transform parent { get => parentTransform; set => SetParent(value, true); }
		public Transform root => parentTransform == null ? this : parentTransform.root;
		public int childCount => children.Count;
		public Transform GetChild(int index) => children[index];
		public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();

		public void SetParent(Transform newParent) => SetParent(newParent, true);

		public void SetParent(Transform newParent, bool worldPositionStays)
		{
			if (newParent == parentTransform) return;
			bool wasActive = owner.activeInHierarchy;
			Vector3 pos = position;
			Quaternion rot = rotation;
			if (parentTransform != null) parentTransform.children.Remove(this);
			else Engine.roots.Remove(owner);
			parentTransform = newParent;
			if (newParent != null)
			{
				newParent.children.Add(this);
				if (newParent.owner.isAsset) Engine.MakeAsset(owner);
			}
			else if (!owner.isAsset) Engine.roots.Add(owner);
			if (worldPositionStays) { position = pos; rotation = rot; }
			if (!wasActive && owner.activeInHierarchy) Engine.Activate(owner);
			else if (wasActive && !owner.activeInHierarchy) Engine.Deactivate(owner);
		}

		public Vector3 localPosition { get => localPos; set => localPos = value; }
		public Quaternion localRotation { get => localRot; set => localRot = value; }
		public Vector3 localEulerAngles { get => localRot.eulerAngles; set => localRot = Quaternion.Euler(value); }

		public Vector3 position
		{
			get => parentTransform == null ? localPos : parentTransform.TransformPoint(localPos);
			set => localPos = parentTransform == null ? value : parentTransform.InverseTransformPoint(value);
		}

		public Quaternion rotation
		{
			get => parentTransform == null ? localRot : parentTransform.rotation * localRot;
			set => localRot = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value;
		}

		public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
		public Vector3 forward { get => rotation * Vector3.forward; set => rotation = Quaternion.LookRotation(value); }
		public Vector3 right => rotation * Vector3.right;
		public Vector3 up => rotation * Vector3.up;

		public Vector3 TransformPoint(Vector3 p)
		{
			Vector3 inParent = localPos + localRot * Vector3.Scale(localScl, p);
			return parentTransform == null ? inParent : parentTransform.TransformPoint(inParent);
		}

		public Vector3 InverseTransformPoint(Vector3 p)
		{
			Vector3 inParent = parentTransform == null ? p : parentTransform.InverseTransformPoint(p);
			Vector3 v = Quaternion.Inverse(localRot) * (inParent - localPos);
			return new Vector3(v.x / localScl.x, v.y / localScl.y, v.z / localScl.z);
		}

		public Vector3 TransformDirection(Vector3 d) => rotation * d;

		public void Translate(Vector3 translation, Space relativeTo = Space.Self) => position += relativeTo == Space.World ? translation : rotation * translation;
		public void Rotate(Vector3 eulers) => localRot = localRot * Quaternion.Euler(eulers);
		public void Rotate(Vector3 axis, float angle) => localRot = localRot * Quaternion.AngleAxis(angle, axis);
		public void LookAt(Transform target) => LookAt(target.position);

		public void LookAt(Vector3 worldPosition)
		{
			Vector3 d = worldPosition - position;
			if (d.sqrMagnitude > 0f) rotation = Quaternion.LookRotation(d);
		}

		/// <summary>A descendant by relative path ("A/B"), inactive ones included.</summary>
		public Transform Find(string path)
		{
			Transform t = this;
			foreach (string part in path.Split('/'))
			{
				t = t.children.FirstOrDefault(c => c.name == part);
				if (t == null) return null;
			}
			return t;
		}

		public bool IsChildOf(Transform other) => this == other || (parentTransform != null && parentTransform.IsChildOf(other));
	}

	public class RectTransform : Transform
	{
		public Vector2 sizeDelta;
	}

	/// <summary>
	/// The header text is dropped here; Unity's HeaderAttribute keeps it in its header field.
	/// </summary>
	[AttributeUsage(AttributeTargets.Field)] public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
	[AttributeUsage(AttributeTargets.Field)] public class HideInInspector : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Class)] public class ExecuteInEditMode : Attribute { }
}
