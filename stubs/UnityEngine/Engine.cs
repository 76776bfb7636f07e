/*
 * Stand-in for the engine's player loop, scenes, resources and settings (part of the engine
 * stand-in, not the game's logic). Members marked "stand-in only" do not exist in the engine:
 * they are how the host (the example or a test) plays the engine's part.
 *
 * - Engine.Reset() starts a fresh world; Engine.Build(action) runs the host's scene or prefab
 *   building, then sends Awake/OnEnable to the new scene objects in creation order;
 *   Engine.Frame(dt) runs one frame: Start, FixedUpdate steps with the plain physics step,
 *   Update, Invoke'd calls and coroutines, LateUpdate, OnGUI, delayed destroys, then scene loads.
 * - SceneManager.LoadScene destroys the roots not kept by DontDestroyOnLoad; the host fills the
 *   new scene from SceneManager.sceneLoaded, which runs inside Engine.Build.
 * - Resources.Register(path, asset) puts an asset (a prefab is a GameObject kept out of the
 *   scene) where Resources.Load finds it.
 * - Time, Input, Screen, Application and QualitySettings hold values the host sets.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public static class Engine
	{
		internal class Invocation { public MonoBehaviour target; public string method; public float at; }

		internal static readonly List<GameObject> roots = new List<GameObject>();
		internal static readonly List<GameObject> all = new List<GameObject>();
		internal static readonly List<Invocation> invokes = new List<Invocation>();
		internal static readonly List<Coroutine> routines = new List<Coroutine>();
		internal static readonly List<(Object obj, float at)> destroyQueue = new List<(Object, float)>();
		static readonly Dictionary<(Type, string), MethodInfo[]> methods = new Dictionary<(Type, string), MethodInfo[]>();
		static int building;
		static float fixedTimeLeft;

		/// <summary>Stand-in only: a fresh world with the default settings.</summary>
		public static void Reset()
		{
			foreach (GameObject g in all.ToArray())
			{
				g.destroyed = true;
				foreach (Component c in g.components) c.destroyed = true;
			}
			roots.Clear(); all.Clear(); invokes.Clear(); routines.Clear(); destroyQueue.Clear();
			building = 0; fixedTimeLeft = 0;
			Time.Reset(); Input.Reset(); Screen.Reset(); Application.Reset(); PlayerPrefs.Reset();
			Resources.Reset(); SceneManager.Reset(); Physics.Reset(); GUI.Reset();
			QualitySettings.SetQualityLevel(0);
			AudioListener.pause = false;
			EventSystems.EventSystem.current = new EventSystems.EventSystem();
			Purchasing.StandardPurchasingModule.ResetStandIn();
			PayHelper.ResetStandIn();
			ADHelper.ResetStandIn();
			GoogleMobileAds.Api.RewardBasedVideoAd.ResetStandIn();
			GoogleAnalytics.ResetStandIn();
			GooglePlayGames.PlayGamesPlatform.ResetStandIn();
			Social.ResetStandIn();
		}

		/// <summary>Stand-in only: builds scene objects or prefabs without messages, then wakes the scene.</summary>
		public static void Build(Action build)
		{
			building++;
			try { build(); }
			finally { building--; }
			if (building == 0)
				foreach (GameObject root in roots.ToArray()) Activate(root);
		}

		/// <summary>Stand-in only: one frame of dt seconds of real time.</summary>
		public static void Frame(float dt = 1f / 60f)
		{
			Input.BeginFrame();
			Time.Advance(dt);
			Each("Start");
			fixedTimeLeft += Time.deltaTime;
			// Unlike Unity, no Time.maximumDeltaTime caps the catch-up: a long dt runs every fixed
			// step it owes within this one frame.
			while (Time.fixedDeltaTime > 0f && fixedTimeLeft >= Time.fixedDeltaTime)
			{
				float step = Time.fixedDeltaTime;
				Time.inFixedStep = true;
				Each("FixedUpdate");
				foreach (Rigidbody body in Components<Rigidbody>()) body.Step(step);
				Time.inFixedStep = false;
				fixedTimeLeft -= step;
			}
			Each("Update");
			foreach (Invocation i in invokes.Where(i => i.at <= Time.time).OrderBy(i => i.at).ToArray())
			{
				if (!invokes.Remove(i) || i.target.destroyed) continue;
				Call(i.target, i.method, new object[0]);
			}
			foreach (Coroutine co in routines.Where(r => r.resumeFrame <= Time.frameCount).ToArray())
			{
				if (routines.Remove(co)) Resume(co);
			}
			Each("LateUpdate");
			Each("OnGUI");
			GUI.EndFrame();
			foreach (var d in destroyQueue.Where(d => d.at <= Time.time).ToArray())
			{
				destroyQueue.Remove(d);
				DestroyNow(d.obj);
			}
			SceneManager.ApplyLoads();
		}

		/// <summary>Stand-in only: frames of dt until the given seconds of real time have passed.</summary>
		public static void Run(float seconds, float dt = 1f / 60f)
		{
			for (float t = 0f; t < seconds - 1e-4f; t += dt) Frame(dt);
		}

		static IEnumerable<GameObject> ActiveTree(GameObject g)
		{
			if (g.destroyed || !g.activeSelf) yield break;
			yield return g;
			foreach (Transform child in g.transform.children.ToArray())
				foreach (GameObject d in ActiveTree(child.gameObject)) yield return d;
		}

		/// <summary>Components of active scene objects; of behaviours, the enabled ones (and awake, unless asked).</summary>
		internal static List<T> Components<T>(bool awake = true) where T : Component =>
			roots.ToArray().SelectMany(ActiveTree).SelectMany(g => g.components.ToArray())
				.OfType<T>().Where(c => !(c is Behaviour b) || (awake ? b.enabledSent : b.enabledSelf)).ToList();

		static void Each(string message)
		{
			foreach (Behaviour b in Components<Behaviour>())
			{
				if (b.destroyed || !b.enabledSent || !b.owner.activeInHierarchy) continue;
				if (message == "Start")
				{
					if (b.started) continue;
					b.started = true;
				}
				else if (!b.started) continue;
				if (Find(b.GetType(), message).Length > 0) Call(b, message, new object[0]);
			}
		}

		static MethodInfo[] Find(Type type, string name)
		{
			if (!methods.TryGetValue((type, name), out MethodInfo[] found))
			{
				var list = new List<MethodInfo>();
				for (Type t = type; t != null && t != typeof(Component); t = t.BaseType)
					list.AddRange(t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).Where(m => m.Name == name));
				methods[(type, name)] = found = list.ToArray();
			}
			return found;
		}

		/// <summary>Calls a method by name as the engine's messages do; exceptions are not swallowed.</summary>
		internal static object Call(Component target, string name, object[] args)
		{
			MethodInfo[] found = Find(target.GetType(), name);
			MethodInfo m = found.FirstOrDefault(f => f.GetParameters().Length == args.Length
				&& f.GetParameters().Zip(args, (p, a) => a == null || p.ParameterType.IsInstanceOfType(a)).All(ok => ok))
				?? found.FirstOrDefault(f => f.GetParameters().Length == 0);
			if (m == null) return null;
			return m.Invoke(target, BindingFlags.DoNotWrapExceptions, null, m.GetParameters().Length == 0 ? null : args, null);
		}

		internal static void Send(Component target, string name, object[] args) => Call(target, name, args);

		internal static void Resume(Coroutine co)
		{
			if (co.owner.destroyed || !co.owner.owner.activeInHierarchy) return;
			if (co.routine.MoveNext())
			{
				// The yielded value is never read: every yield, WaitForSeconds or a nested routine
				// included, resumes on the next frame, unlike Unity, which waits as the yielded
				// value says.
				co.resumeFrame = Time.frameCount + 1;
				routines.Add(co);
			}
		}

		/// <summary>Awake/OnEnable for what has just become active in the scene.</summary>
		internal static void Activate(GameObject go)
		{
			if (building > 0 || go.isAsset || go.destroyed || !go.activeInHierarchy) return;
			foreach (Component c in go.components.ToArray())
			{
				if (c.destroyed || !go.activeInHierarchy) continue;
				if (!c.awoken)
				{
					c.awoken = true;
					Send(c, "Awake", new object[0]);
				}
				if (c is Behaviour b && b.enabledSelf && !b.enabledSent && !b.destroyed && go.activeInHierarchy)
				{
					b.enabledSent = true;
					Send(b, "OnEnable", new object[0]);
				}
			}
			foreach (Transform child in go.transform.children.ToArray())
				if (go.activeInHierarchy) Activate(child.gameObject);
		}

		internal static void Deactivate(GameObject go)
		{
			if (go.isAsset || go.destroyed) return;
			routines.RemoveAll(r => r.owner.owner == go);
			foreach (Component c in go.components.ToArray())
			{
				if (c.enabledSent)
				{
					c.enabledSent = false;
					Send(c, "OnDisable", new object[0]);
				}
			}
			foreach (Transform child in go.transform.children.ToArray())
				if (child.gameObject.activeSelf) Deactivate(child.gameObject);
		}

		internal static void MakeAsset(GameObject go)
		{
			go.isAsset = true;
			roots.Remove(go);
			foreach (Transform child in go.transform.children) MakeAsset(child.gameObject);
		}

		internal static void DestroyNow(Object obj)
		{
			if (Object.IsNull(obj)) return;
			if (obj is GameObject go)
			{
				if (go.activeInHierarchy) Deactivate(go);
				DestroyTree(go);
				if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
				roots.Remove(go);
			}
			else if (obj is Component c && !(c is Transform))
			{
				if (c.enabledSent) { c.enabledSent = false; Send(c, "OnDisable", new object[0]); }
				if (c.awoken) Send(c, "OnDestroy", new object[0]);
				c.owner.components.Remove(c);
				c.destroyed = true;
			}
			else obj.destroyed = true;
		}

		static void DestroyTree(GameObject go)
		{
			foreach (Transform child in go.transform.children.ToArray()) DestroyTree(child.gameObject);
			foreach (Component c in go.components.ToArray())
				if (c.awoken && !c.destroyed) Send(c, "OnDestroy", new object[0]);
			foreach (Component c in go.components) c.destroyed = true;
			go.destroyed = true;
			all.Remove(go);
			invokes.RemoveAll(i => i.target.owner == go);
			routines.RemoveAll(r => r.owner.owner == go);
		}
	}

	/// <summary>Instantiate: copies a hierarchy, its components' serialized fields and inner references.</summary>
	static class Clone
	{
		static readonly object Skip = new object();

		internal static Object Make(Object original, Transform parent, Vector3? position, Quaternion? rotation)
		{
			if (Object.IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject source = original as GameObject ?? (original as Component)?.gameObject;
			if (source == null) return original.CloneAsset();
			var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			GameObject copy = Copy(source, map);
			foreach (var pair in map.ToArray())
				if (pair.Key is Component from && !(from is Transform)) CopyFields(from, (Component)pair.Value, map);
			copy.transform.SetParent(parent, false);
			if (position.HasValue) copy.transform.position = position.Value;
			if (rotation.HasValue) copy.transform.rotation = rotation.Value;
			Engine.Activate(copy);
			return map[original];
		}

		static GameObject Copy(GameObject source, Dictionary<Object, Object> map)
		{
			var copy = new GameObject(source.name, source.transform is RectTransform ? new[] { typeof(RectTransform) } : new Type[0]);
			copy.tag = source.tag;
			copy.layer = source.layer;
			copy.SetActive(source.activeSelf);
			map[source] = copy;
			map[source.transform] = copy.transform;
			CopyFields(source.transform, copy.transform, map);
			foreach (Component c in source.components)
			{
				if (c is Transform || c.destroyed) continue;
				var n = (Component)Activator.CreateInstance(c.GetType(), true);
				n.owner = copy;
				if (c is Behaviour b) ((Behaviour)n).enabledSelf = b.enabledSelf;
				copy.components.Add(n);
				map[c] = n;
			}
			foreach (Transform child in source.transform.children)
			{
				GameObject childCopy = Copy(child.gameObject, map);
				childCopy.transform.SetParent(copy.transform, false);
			}
			return copy;
		}

		static bool EngineType(Type t) => t.Assembly == typeof(Object).Assembly;

		static void CopyFields(object from, object to, Dictionary<Object, Object> map)
		{
			for (Type t = from.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsNotSerialized || f.IsInitOnly) continue;
					if (!EngineType(t) && !f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
					object v = CopyValue(f.GetValue(from), map);
					if (v != Skip) f.SetValue(to, v);
				}
			}
		}

		static object CopyValue(object v, Dictionary<Object, Object> map)
		{
			switch (v)
			{
				case null: return null;
				case Object o: return map.TryGetValue(o, out Object mapped) ? mapped : o;
				case string _: return v;
				case Array a:
					Array na = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
					for (int i = 0; i < a.Length; i++) { object e = CopyValue(a.GetValue(i), map); if (e != Skip) na.SetValue(e, i); }
					return na;
				case IList l when v.GetType().IsGenericType && v.GetType().GetGenericTypeDefinition() == typeof(List<>):
					var nl = (IList)Activator.CreateInstance(v.GetType());
					foreach (object e in l) { object ce = CopyValue(e, map); nl.Add(ce == Skip ? null : ce); }
					return nl;
			}
			Type type = v.GetType();
			if (type.IsValueType) return v;
			if (type == typeof(AnimationCurve)) return v;
			if (!type.IsSerializable || typeof(Delegate).IsAssignableFrom(type) || type.Namespace?.StartsWith("System") == true) return Skip;
			object copy = Activator.CreateInstance(type, true);
			CopyFields(v, copy, map);
			return copy;
		}
	}

	public static class Time
	{
		static float frameDelta;
		internal static bool inFixedStep;

		public static float time { get; private set; }
		public static float deltaTime => inFixedStep ? fixedDeltaTime : frameDelta;
		public static float unscaledDeltaTime { get; private set; }
		public static float fixedDeltaTime { get; set; }
		public static float timeScale { get; set; }
		public static int frameCount { get; private set; }
		public static float realtimeSinceStartup { get; private set; }

		internal static void Advance(float dt)
		{
			frameCount++;
			unscaledDeltaTime = dt;
			// Advances by the host's dt, not by the wall clock as in Unity.
			realtimeSinceStartup += dt;
			// Unlike Unity, no maximumDeltaTime cap applies: deltaTime is the whole scaled dt.
			frameDelta = dt * timeScale;
			time += frameDelta;
		}

		internal static void Reset()
		{
			time = frameDelta = unscaledDeltaTime = realtimeSinceStartup = 0f;
			frameCount = 0;
			fixedDeltaTime = 0.02f;
			timeScale = 1f;
			inFixedStep = false;
		}
	}

	public static class Debug
	{
		/// <summary>
		/// Writes only to the console output here, not to Unity's log.
		/// </summary>
		public static void Log(object message) => Console.WriteLine(message);
	}

	public enum RuntimePlatform { OSXEditor, OSXPlayer, WindowsPlayer, WindowsEditor, IPhonePlayer, Android, LinuxPlayer, LinuxEditor }

	public static class Application
	{
		/// <summary>Set by the host; a desktop platform by default.</summary>
		public static RuntimePlatform platform { get; set; }
		public static string persistentDataPath { get; set; }
		public static int targetFrameRate { get; set; }

		internal static void Reset()
		{
			platform = RuntimePlatform.LinuxPlayer;
			persistentDataPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "CarGame");
			targetFrameRate = -1;
		}
	}

	public static class Screen
	{
		/// <summary>Set by the host: 1280x720 at 96 dpi by default.</summary>
		public static int width { get; set; }
		public static int height { get; set; }
		public static float dpi { get; set; }
		public static int sleepTimeout { get; set; }

		internal static void Reset() { width = 1280; height = 720; dpi = 96f; sleepTimeout = -2; }
	}

	public static class QualitySettings
	{
		/// <summary>
		/// A fixed list here; in Unity the names come from the project's quality settings.
		/// </summary>
		public static string[] names { get; } = { "Very Low", "Low", "Medium", "High", "Very High", "Ultra" };
		static int level;
		public static int GetQualityLevel() => level;
		/// <summary>
		/// applyExpensiveChanges is ignored in this stub.
		/// </summary>
		public static void SetQualityLevel(int index, bool applyExpensiveChanges = true) => level = Mathf.Clamp(index, 0, names.Length - 1);
	}

	public static class AudioListener
	{
		public static bool pause { get; set; }
	}

	/// <summary>Key-value store written to PlayerPrefs.txt under Application.persistentDataPath.</summary>
	public static class PlayerPrefs
	{
		static Dictionary<string, object> values;

		static Dictionary<string, object> Values
		{
			get
			{
				if (values == null)
				{
					values = new Dictionary<string, object>();
					if (File.Exists(FilePath))
						foreach (string line in File.ReadAllLines(FilePath))
						{
							string[] p = line.Split('\t');
							if (p.Length != 3) continue;
							string key = Uri.UnescapeDataString(p[1]), text = Uri.UnescapeDataString(p[2]);
							values[key] = p[0] == "i" ? int.Parse(text, CultureInfo.InvariantCulture)
								: p[0] == "f" ? (object)float.Parse(text, CultureInfo.InvariantCulture) : text;
						}
				}
				return values;
			}
		}

		static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt");
		static T Get<T>(string key, T defaultValue) => Values.TryGetValue(key, out object v) && v is T t ? t : defaultValue;

		public static int GetInt(string key, int defaultValue = 0) => Get(key, defaultValue);
		public static float GetFloat(string key, float defaultValue = 0f) => Get(key, defaultValue);
		public static string GetString(string key, string defaultValue = "") => Get(key, defaultValue);
		public static void SetInt(string key, int value) => Values[key] = value;
		public static void SetFloat(string key, float value) => Values[key] = value;
		public static void SetString(string key, string value) => Values[key] = value;
		public static bool HasKey(string key) => Values.ContainsKey(key);
		public static void DeleteAll() => Values.Clear();

		/// <summary>
		/// Only Save writes the file here; Unity also saves PlayerPrefs when the application quits.
		/// </summary>
		public static void Save()
		{
			Directory.CreateDirectory(Application.persistentDataPath);
			File.WriteAllLines(FilePath, Values.Select(kv =>
				(kv.Value is int ? "i" : kv.Value is float ? "f" : "s") + "\t" + Uri.EscapeDataString(kv.Key) + "\t"
				+ Uri.EscapeDataString(Convert.ToString(kv.Value, CultureInfo.InvariantCulture))));
		}

		internal static void Reset() => values = null;
	}

	public static class Resources
	{
		static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();

		/// <summary>Stand-in only: registers an asset under a path; a GameObject becomes a prefab.</summary>
		public static void Register(string path, Object asset)
		{
			if (asset is GameObject go) Engine.MakeAsset(go);
			assets[path] = asset;
		}

		public static Object Load(string path) => assets.TryGetValue(path, out Object a) ? a : null;
		public static T Load<T>(string path) where T : Object => Load(path) as T;
		internal static void Reset() => assets.Clear();
	}
}

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode { Single, Additive }

	public struct Scene
	{
		public string name { get; internal set; }
	}

	public static class SceneManager
	{
		static readonly List<(string scene, AsyncOperation op)> pending = new List<(string, AsyncOperation)>();
		/// <summary>
		/// Before the first load the active scene is the default value with a null name, unlike
		/// Unity, where the startup scene is active.
		/// </summary>
		static Scene active;

		public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;
		public static Scene GetActiveScene() => active;
		public static void LoadScene(string sceneName) => pending.Add((sceneName, null));

		public static AsyncOperation LoadSceneAsync(string sceneName)
		{
			var op = new AsyncOperation();
			pending.Add((sceneName, op));
			return op;
		}

		/// <summary>At the end of a frame: the last load that may go ahead replaces the scene.</summary>
		internal static void ApplyLoads()
		{
			// Unlike Unity, an async load reaches 0.9 at the first frame end and, when allowed,
			// finishes in that same call, with no loading spread over several frames.
			foreach (var p in pending) if (p.op != null) p.op.progress = Mathf.Max(p.op.progress, 0.9f);
			int index = pending.FindLastIndex(p => p.op == null || p.op.allowSceneActivation);
			if (index < 0) return;
			var load = pending[index];
			pending.RemoveRange(0, index + 1);
			foreach (GameObject root in Engine.roots.ToArray())
				if (!root.keptOnLoad) Engine.DestroyNow(root);
			active = new Scene { name = load.scene };
			if (load.op != null) { load.op.progress = 1f; load.op.isDone = true; }
			Engine.Build(() => sceneLoaded?.Invoke(active, LoadSceneMode.Single));
		}

		internal static void Reset()
		{
			pending.Clear();
			active = default;
			sceneLoaded = null;
		}
	}
}

namespace UnityEngine
{
	public class AsyncOperation
	{
		public float progress { get; internal set; }
		public bool isDone { get; internal set; }
		/// <summary>
		/// False until set, unlike Unity, where it starts true, so a load from LoadSceneAsync stays
		/// pending here until the host sets it to true.
		/// </summary>
		public bool allowSceneActivation { get; set; }
	}
}
