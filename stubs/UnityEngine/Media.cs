/*
 * Stand-in for the engine's rendering, sound, animation, terrain and immediate-mode GUI (part of
 * the engine stand-in, not the game's logic). Nothing is drawn, played or animated: each class is
 * plain state that the code sets and reads back. Renderer.material is a per-renderer copy of
 * sharedMaterial; Texture2D keeps its pixels and hands JPEG writing and image reading on to the
 * NuGet packages StbImageWriteSharp and StbImageSharp; Animator keeps its parameters by name or
 * hash (stand-in only: ConsumeTrigger lets the host play the animation's part); AudioSource
 * isPlaying runs from Play until Stop; GUI.Button is true in the frame where the host's click
 * (stand-in only: GUI.Click) lands inside its rect.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public class Shader : Object
	{
		/// <summary>
		/// Unlike Unity, which returns null for a shader name it does not know, this stub always
		/// returns a new Shader carrying the given name.
		/// </summary>
		public static Shader Find(string name) => new Shader { name = name };
	}

	public class Material : Object
	{
		public Shader shader;
		Dictionary<string, object> properties = new Dictionary<string, object>();

		public Material(Shader shader) { this.shader = shader; name = shader?.name ?? ""; }
		public Material(Material source)
		{
			shader = source.shader;
			name = source.name;
			properties = new Dictionary<string, object>(source.properties);
		}

		internal override Object CloneAsset() => new Material(this);

		T Get<T>(string key, T fallback) => properties.TryGetValue(key, out object v) ? (T)v : fallback;
		public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
		public Texture mainTexture { get => GetTexture("_MainTex"); set => SetTexture("_MainTex", value); }
		public Vector2 mainTextureOffset { get => Get("_MainTex_ST", Vector2.zero); set => properties["_MainTex_ST"] = value; }
		public Color GetColor(string name) => Get(name, Color.white);
		public void SetColor(string name, Color value) => properties[name] = value;
		public Texture GetTexture(string name) => Get<Texture>(name, null);
		public void SetTexture(string name, Texture value) => properties[name] = value;
		public Vector4 GetVector(string name) => Get(name, Vector4.zero);
		public void SetVector(string name, Vector4 value) => properties[name] = value;
		public float GetFloat(string name) => Get(name, 0f);
		public void SetFloat(string name, float value) => properties[name] = value;
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		Material shared;
		[NonSerialized] bool ownsMaterial;

		public Material sharedMaterial { get => shared; set { shared = value; ownsMaterial = false; } }

		public Material material
		{
			get
			{
				if (!ownsMaterial && shared != null) { shared = new Material(shared); ownsMaterial = true; }
				return shared;
			}
			set { shared = value; ownsMaterial = true; }
		}
	}

	public class MeshRenderer : Renderer { }

	public enum TextureFormat { RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }

	public class Texture : Object
	{
		public virtual int width { get; protected set; }
		public virtual int height { get; protected set; }
	}

	public class Texture2D : Texture
	{
		Color[] pixels;

		public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, false) { }
		public Texture2D(int width, int height, TextureFormat format, bool mipChain)
		{
			this.width = width;
			this.height = height;
			pixels = Enumerable.Repeat(Color.white, width * height).ToArray();
		}

		internal override Object CloneAsset()
		{
			var copy = (Texture2D)base.CloneAsset();
			copy.pixels = (Color[])pixels.Clone();
			return copy;
		}

		public Color GetPixel(int x, int y) => pixels[Mathf.Clamp(y, 0, height - 1) * width + Mathf.Clamp(x, 0, width - 1)];
		public void SetPixel(int x, int y, Color color)
		{
			if (x >= 0 && y >= 0 && x < width && y < height) pixels[y * width + x] = color;
		}
		public Color[] GetPixels() => (Color[])pixels.Clone();
		public void SetPixels(Color[] colors) => pixels = (Color[])colors.Clone();
		/// <summary>
		/// Empty here, since GetPixel and EncodeToJPG read the pixel array directly; in Unity,
		/// Apply uploads the changed pixels to the GPU.
		/// </summary>
		public void Apply() { }

		/// <summary>Rows are stored bottom-up as in the engine; a JPEG is written top-down.</summary>
		public byte[] EncodeToJPG(int quality = 75)
		{
			var data = new byte[width * height * 3];
			for (int y = 0; y < height; y++)
				for (int x = 0; x < width; x++)
				{
					Color c = pixels[(height - 1 - y) * width + x];
					int i = (y * width + x) * 3;
					data[i] = (byte)Mathf.RoundToInt(Mathf.Clamp01(c.r) * 255f);
					data[i + 1] = (byte)Mathf.RoundToInt(Mathf.Clamp01(c.g) * 255f);
					data[i + 2] = (byte)Mathf.RoundToInt(Mathf.Clamp01(c.b) * 255f);
				}
			using (var stream = new MemoryStream())
			{
				new StbImageWriteSharp.ImageWriter().WriteJpg(data, width, height, StbImageWriteSharp.ColorComponents.RedGreenBlue, stream, quality);
				return stream.ToArray();
			}
		}

		public bool LoadImage(byte[] data)
		{
			StbImageSharp.ImageResult image;
			try { image = StbImageSharp.ImageResult.FromMemory(data, StbImageSharp.ColorComponents.RedGreenBlueAlpha); }
			catch (Exception) { return false; }
			width = image.Width;
			height = image.Height;
			pixels = new Color[width * height];
			for (int y = 0; y < height; y++)
				for (int x = 0; x < width; x++)
				{
					int i = (y * width + x) * 4;
					pixels[(height - 1 - y) * width + x] = new Color(image.Data[i] / 255f, image.Data[i + 1] / 255f, image.Data[i + 2] / 255f, image.Data[i + 3] / 255f);
				}
			return true;
		}
	}

	public class Sprite : Object
	{
		public Texture2D texture { get; private set; }
		public Rect rect { get; private set; }
		public Vector2 pivot { get; private set; }
		public float pixelsPerUnit { get; private set; }

		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f) =>
			new Sprite { texture = texture, rect = rect, pivot = pivot, pixelsPerUnit = pixelsPerUnit, name = texture?.name ?? "" };
	}

	public class Camera : Behaviour
	{
		public float fieldOfView = 60f;

		/// <summary>The first enabled camera tagged MainCamera in the scene.</summary>
		public static Camera main => Engine.Components<Camera>(false).FirstOrDefault(c => c.CompareTag("MainCamera"));

		public Ray ScreenPointToRay(Vector3 pos)
		{
			float tan = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
			float x = (2f * pos.x / Screen.width - 1f) * tan * Screen.width / Screen.height;
			float y = (2f * pos.y / Screen.height - 1f) * tan;
			// The ray starts at the camera's own position here, whereas Unity starts it on the
			// near clipping plane.
			return new Ray(transform.position, transform.rotation * new Vector3(x, y, 1f));
		}
	}

	public class LensFlare : Behaviour
	{
		public float brightness = 1f;
		public Color color = Color.white;
	}

	public class GUITexture : Behaviour
	{
		public Rect pixelInset;
		public Texture texture;
		public Color color = Color.white;
	}

	public class ParticleSystem : Component
	{
		bool emitting = true;
		MinMaxCurve rateCurve = new MinMaxCurve(10f);

		public struct MinMaxCurve
		{
			public float constantMin;
			public float constantMax;
			public MinMaxCurve(float constant) { constantMin = constantMax = constant; }
		}

		/// <summary>A copy that writes through to its particle system, as in the engine.</summary>
		public struct EmissionModule
		{
			readonly ParticleSystem system;
			internal EmissionModule(ParticleSystem system) { this.system = system; }
			public bool enabled { get => system.emitting; set => system.emitting = value; }
			public MinMaxCurve rate { get => system.rateCurve; set => system.rateCurve = value; }
		}

		public EmissionModule emission => new EmissionModule(this);
	}

	public class Animator : Behaviour
	{
		Dictionary<int, object> parameters = new Dictionary<int, object>();
		public float speed = 1f;

		public static int StringToHash(string name)
		{
			unchecked
			{
				int hash = (int)2166136261;
				foreach (char c in name) hash = (hash ^ c) * 16777619;
				return hash;
			}
		}

		T Get<T>(int id) => parameters.TryGetValue(id, out object v) && v is T t ? t : default;
		public void SetTrigger(string name) => SetTrigger(StringToHash(name));
		public void SetTrigger(int id) => parameters[id] = true;
		public void SetBool(string name, bool value) => SetBool(StringToHash(name), value);
		public void SetBool(int id, bool value) => parameters[id] = value;
		public bool GetBool(string name) => GetBool(StringToHash(name));
		public bool GetBool(int id) => Get<bool>(id);
		public void SetFloat(string name, float value) => SetFloat(StringToHash(name), value);
		public void SetFloat(int id, float value) => parameters[id] = value;
		public float GetFloat(string name) => GetFloat(StringToHash(name));
		public float GetFloat(int id) => Get<float>(id);

		/// <summary>Moves the parameter toward the value, reaching it over dampTime seconds.</summary>
		public void SetFloat(int id, float value, float dampTime, float deltaTime)
		{
			float current = GetFloat(id);
			parameters[id] = dampTime <= 0f ? value : current + (value - current) * Mathf.Clamp01(deltaTime / dampTime);
		}

		/// <summary>Stand-in only: true once after the trigger was set, as a transition would take it.</summary>
		public bool ConsumeTrigger(string name) => parameters.Remove(StringToHash(name));
	}

	public class AudioClip : Object
	{
		public float length { get; private set; }

		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
			new AudioClip { name = name, length = (float)lengthSamples / frequency };
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float pitch = 1f;
		public bool loop;
		public bool mute;
		public float time;
		[NonSerialized] bool playing;

		public bool isPlaying => playing;
		public void Play() { playing = true; time = 0f; }
		/// <summary>
		/// Unlike Unity, which starts the clip after delay seconds, this stub ignores delay and
		/// plays at once.
		/// </summary>
		public void PlayDelayed(float delay) => Play();
		public void Stop() => playing = false;
		/// <summary>
		/// Pause here only clears playing, just as Stop does, and a later Play sets time back to 0;
		/// Unity keeps the paused position to resume from.
		/// </summary>
		public void Pause() => playing = false;
	}

	public class TerrainData : Object
	{
		float[,,] alphamaps = new float[1, 1, 1];
		public Vector3 size = new Vector3(1000f, 600f, 1000f);
		public int alphamapWidth => alphamaps.GetLength(1);
		public int alphamapHeight => alphamaps.GetLength(0);
		public int alphamapLayers => alphamaps.GetLength(2);

		/// <summary>
		/// Unity keeps the alphamap resolution that is set on the TerrainData. Here, a map that
		/// does not fit or has another layer count replaces the array with a new zeroed one sized
		/// to fit, so weights written before are lost.
		/// </summary>
		public void SetAlphamaps(int x, int y, float[,,] map)
		{
			if (x + map.GetLength(1) > alphamapWidth || y + map.GetLength(0) > alphamapHeight || map.GetLength(2) != alphamapLayers)
				alphamaps = new float[Math.Max(alphamapHeight, y + map.GetLength(0)), Math.Max(alphamapWidth, x + map.GetLength(1)), map.GetLength(2)];
			for (int i = 0; i < map.GetLength(0); i++)
				for (int j = 0; j < map.GetLength(1); j++)
					for (int k = 0; k < map.GetLength(2); k++)
						alphamaps[y + i, x + j, k] = map[i, j, k];
		}

		public float[,,] GetAlphamaps(int x, int y, int width, int height)
		{
			var result = new float[height, width, alphamapLayers];
			for (int i = 0; i < height; i++)
				for (int j = 0; j < width; j++)
					for (int k = 0; k < alphamapLayers; k++)
						result[i, j, k] = alphamaps[y + i, x + j, k];
			return result;
		}
	}

	public class Terrain : Behaviour
	{
		public TerrainData terrainData;
		public static Terrain activeTerrain => Engine.Components<Terrain>(false).FirstOrDefault();
	}

	public static class GUI
	{
		static Vector2? click;

		public static Color color = Color.white;
		public static int depth;
		public static Matrix4x4 matrix = Matrix4x4.identity;

		/// <summary>Stand-in only: a click at a GUI point (origin at the top left), seen by the next frame's OnGUI.</summary>
		public static void Click(Vector2 position) => click = position;

		public static bool Button(Rect position, string text) => click.HasValue && position.Contains(click.Value);
		public static void Label(Rect position, string text) { }
		public static void DrawTexture(Rect position, Texture image) { }

		internal static void EndFrame() => click = null;

		internal static void Reset()
		{
			click = null;
			color = Color.white;
			depth = 0;
			matrix = Matrix4x4.identity;
		}
	}

	public static class GUIUtility
	{
		/// <summary>
		/// Unity's RotateAroundPivot changes GUI.matrix; this stub leaves GUI.matrix as it is.
		/// </summary>
		public static void RotateAroundPivot(float angle, Vector2 pivotPoint) { }
	}
}
