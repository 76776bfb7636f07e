/*
 * The engine's part that the scenes and prefabs would play, in one place for the example and the
 * tests: Boot registers the prefabs and fills the "Garage" and "FreeFlight" scenes from
 * SceneManager.sceneLoaded, as plainly as the game's lookups need (objects named as
 * GameObject.Find asks, public fields filled). Two small host behaviours stand in for the engine's
 * physics triggers (Zones: a mover within a zone's radius enters it) and for the character's
 * animations (AnimationPlayer: sends the animation events when the animator is triggered).
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>Sends OnTriggerEnter/Exit both ways when the car or the character comes within a zone's radius.</summary>
public class Zones : MonoBehaviour
{
	/// <summary>
	/// Parallel to zones: the zone at index i uses radius[i], and Zip stops at the shorter list, so
	/// Add is the way to keep the two aligned.
	/// </summary>
	public List<Collider> zones = new List<Collider>();
	public List<float> radius = new List<float>();
	/// <summary>
	/// The (zone, mover) pairs now counted as overlapping, so a message is sent only when a pair
	/// changes state, not on every step.
	/// </summary>
	readonly HashSet<(Collider, Collider)> inside = new HashSet<(Collider, Collider)>();

	/// <summary>
	/// Rebuilds the movers each physics step, because the player's car and the character come and
	/// go between scenes and get-in/get-out.
	/// </summary>
	void FixedUpdate()
	{
		var movers = new List<Collider>();
		var all = zones.Zip(radius, (z, r) => (z, r)).ToList();
		// While a car is driven, its interaction collider also acts as a zone of radius 2.5, so
		// the character on foot coming within 2.5 of the car enters it.
		if (Config.MyPlayer)
		{
			movers.Add(Config.MyPlayer.GetComponent<Collider>());
			all.Add((Config.MyPlayer.interactionCar.GetComponent<Collider>(), 2.5f));
		}
		if (Config.MyCharacter) movers.Add(Config.MyCharacter.GetComponent<Collider>());
		foreach (var (zone, r) in all)
		{
			foreach (Collider mover in movers)
			{
				// Skips destroyed zones, and zones under the mover itself (IsChildOf also holds
				// for the transform itself), so the car never enters its own interaction collider.
				if (!zone || zone.transform.IsChildOf(mover.transform)) continue;
				// A disabled mover collider or an inactive zone counts as outside, so deactivating
				// either one sends OnTriggerExit on the next step.
				bool now = mover.enabled && zone.gameObject.activeInHierarchy
					&& Vector3.Distance(zone.transform.position, mover.transform.position) <= r;
				// Example: the character at 2.4 from car 0 (radius 2.5) is entered once; while it
				// stays within 2.5 nothing is sent; at 2.6 one exit is sent.
				if (now == inside.Contains((zone, mover))) continue;
				string message = now ? "OnTriggerEnter" : "OnTriggerExit";
				if (now) inside.Add((zone, mover)); else inside.Remove((zone, mover));
				zone.SendMessage(message, mover);
				// The zone's handler runs first and may destroy the mover, so the mover gets its
				// message only if it still exists.
				if (mover) mover.SendMessage(message, zone);
			}
		}
	}

	public void Add(Collider zone, float r)
	{
		zones.Add(zone);
		radius.Add(r);
	}
}

/// <summary>Plays the character's get-in and get-out animations: their events, one second apart.</summary>
public class AnimationPlayer : MonoBehaviour
{
	/// <summary>
	/// ConsumeTrigger handles each trigger once: get-in plays the door sound at once and seats the
	/// character a second later; get-out gives control back after a second.
	/// </summary>
	void Update()
	{
		Animator animator = GetComponent<Animator>();
		if (animator.ConsumeTrigger("GetIn"))
		{
			SendMessage("PlayInteractionAudio");
			Invoke("SeatCharacter", 1f);
		}
		if (animator.ConsumeTrigger("GetOut"))
		{
			Invoke("CharacterOnFoot", 1f);
		}
	}

	/// <summary>
	/// SendMessage reaches every component on the animator object, where CharacterPrefab puts the
	/// character's animator components.
	/// </summary>
	void SeatCharacter() => SendMessage("StartInteraction");
	void CharacterOnFoot() => SendMessage("RetrieveControlToCharacter");
}

public static class Scenes
{
	/// <summary>
	/// Cars sizes the garage car list and the car prefabs; Checkpoints sets the number of race
	/// checkpoints and their addCP prefabs.
	/// </summary>
	public const int Cars = 10, Checkpoints = 13;
	/// <summary>
	/// The order is shared by index with the prices in Boot, the money types and coin amounts in
	/// Prefabs, and the price texts of the store dialogs.
	/// </summary>
	public static readonly string[] Products = { "coins_small", "respawn_pack", "unlimited_respawn", "unlock_all" };

	/// <summary>
	/// Taken at the first Boot: the value of every static field that is neither const nor readonly
	/// in the game's assembly, written back on each later Boot so each run starts as a fresh
	/// process would.
	/// </summary>
	static Dictionary<FieldInfo, object> startStatics;
	// One body material a car, shared by the garage model and the race prefab as an engine asset is.
	static Material[] carBodies;

	/// <summary>A fresh process: fresh engine and game statics, the prefabs, and the scene builders.</summary>
	public static void Boot(string persistentDataPath = null)
	{
		Engine.Reset();
		// Types with open generic parameters are left out, since their static fields cannot be
		// read without concrete type arguments.
		startStatics ??= typeof(Config).Assembly.GetTypes().Where(t => !t.ContainsGenericParameters)
			.SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
			.Where(f => !f.IsLiteral && !f.IsInitOnly).ToDictionary(f => f, f => f.GetValue(null));
		foreach (var start in startStatics) start.Key.SetValue(null, start.Value);
		// With no path given, the engine's persistent data path stays as it is.
		if (persistentDataPath != null) Application.persistentDataPath = persistentDataPath;
		// Prices go to Products by index: the first product gets the first price string, and so
		// on.
		for (int i = 0; i < Products.Length; i++) StandardPurchasingModule.prices[Products[i]] = new[] { "$0.99", "$5.99", "$9.99", "$29.99" }[i];
		// Scene objects are built in this handler when a scene loads, before Load runs the frames
		// that start them.
		SceneManager.sceneLoaded += (scene, mode) =>
		{
			if (scene.name == "Garage") Garage();
			else if (scene.name == "FreeFlight") FreeFlight();
		};
		Engine.Build(Prefabs);
	}

	/// <summary>Loads a scene and runs its first frame.</summary>
	public static void Load(string scene)
	{
		SceneManager.LoadScene(scene);
		Engine.Frame();
		Engine.Frame();
	}

	// ---------------------------------------------------------------- building blocks

	public static GameObject Go(string name, Transform parent = null, bool ui = false)
	{
		// UI objects get a RectTransform when they are created, as the game's UI components need.
		var go = ui ? new GameObject(name, typeof(RectTransform)) : new GameObject(name);
		// Parenting with worldPositionStays false keeps the local defaults, so the new object sits
		// at its parent's origin, or at the scene root when parent is null.
		go.transform.SetParent(parent, false);
		return go;
	}

	public static GameObject Go(string name, Transform parent, Vector3 position)
	{
		GameObject go = Go(name, parent);
		// The position is set after parenting, so it is in world space whatever the parent: a car
		// spawn at (8, 0, -3.5) under a car at (8, 0, 0) gets local (0, 0, -3.5).
		go.transform.position = position;
		return go;
	}

	static Texture2D Blank(string name)
	{
		var t = new Texture2D(8, 8) { name = name };
		return t;
	}

	/// <summary>
	/// An 8 by 8 texture with a centered pivot at 100 pixels per unit.
	/// </summary>
	static Sprite BlankSprite(string name) => Sprite.Create(Blank(name), new Rect(0, 0, 8, 8), new Vector2(0.5f, 0.5f), 100f);
	static Material Mat(string name) => new Material(Shader.Find("Standard")) { name = name };

	public static Text Txt(string name, Transform parent, string text = "")
	{
		Text t = Go(name, parent, true).AddComponent<Text>();
		t.text = text;
		return t;
	}

	/// <summary>Fills the null public fields of a game component as a scene would: an object per field, under the component's or the given one.</summary>
	public static T Fill<T>(T c, Transform under = null) where T : Component
	{
		// Created objects go under the component's own object unless another parent is given.
		Transform parent = under ?? c.transform;
		foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
		{
			// Only fields declared in the game's assembly that are still null are filled, so
			// values set before Fill are kept; value-type fields box to a non-null value and are
			// never touched.
			if (f.DeclaringType.Assembly != typeof(Config).Assembly || f.GetValue(c) != null) continue;
			Type ft = f.FieldType;
			object v = null;
			// The first matching branch wins: a Collider field gets a BoxCollider, a renderer gets
			// its own type plus a material named after the field, and any other engine component
			// is added as is. Game components, strings and other types stay null.
			if (ft == typeof(GameObject)) v = Go(f.Name, parent, true);
			else if (ft == typeof(Transform) || ft == typeof(RectTransform)) v = Go(f.Name, parent, true).transform;
			else if (ft == typeof(Collider)) v = Go(f.Name, parent).AddComponent<BoxCollider>();
			else if (typeof(Renderer).IsAssignableFrom(ft)) { var r = (Renderer)Go(f.Name, parent).AddComponent(ft); r.sharedMaterial = Mat(f.Name); v = r; }
			else if (typeof(Component).IsAssignableFrom(ft) && ft.Assembly == typeof(GameObject).Assembly) v = Go(f.Name, parent, true).AddComponent(ft);
			else if (ft == typeof(Material)) v = Mat(f.Name);
			else if (ft == typeof(Sprite)) v = BlankSprite(f.Name);
			else if (ft == typeof(Texture) || ft == typeof(Texture2D)) v = Blank(f.Name);
			else if (ft == typeof(AudioClip)) v = AudioClip.Create(f.Name, 44100, 1, 44100, false);
			else if (ft == typeof(AnimationCurve)) v = AnimationCurve.Linear(0f, 0f, 1f, 1f);
			else if (ft.IsArray) v = Array.CreateInstance(ft.GetElementType(), 0);
			else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) v = Activator.CreateInstance(ft);
			// Arrays become empty (length 0), lists become empty instances, and audio clips are
			// one second of mono at 44100 Hz.
			if (v != null) f.SetValue(c, v);
		}
		return c;
	}

	/// <summary>
	/// Fills the new component's fields under its own object, which sits under the given parent.
	/// </summary>
	static T Make<T>(string name, Transform parent = null) where T : Component => Fill(Go(name, parent, true).AddComponent<T>());

	static Collider Zone(Zones zones, GameObject go, float radius, string tag = null)
	{
		// Reuses the object's collider if it has one; the radius handed to Zones, not the
		// collider's size, decides when a mover is inside.
		Collider c = go.GetComponent<Collider>() ?? go.AddComponent<BoxCollider>();
		c.isTrigger = true;
		// A tag lets game code tell zones apart by tag, as with the dead zone.
		if (tag != null) go.tag = tag;
		zones.Add(c, radius);
		return c;
	}

	// ---------------------------------------------------------------- prefabs

	static void Prefabs()
	{
		GameObject clic = Go("ClicButton");
		clic.AddComponent<AudioSource>();
		clic.AddComponent<AudioClic>();
		Resources.Register("ClicButton", clic);

		GameObject third = Go("ThirdParty");
		third.AddComponent<AdmobController>();
		IAPManager iap = Fill(third.AddComponent<IAPManager>());
		// Parallel to Products: the first two are consumables, granting 5000 coins and 10
		// respawns; the last two are non-consumables.
		var money = new[] { Config.MoneyEnum.Coin, Config.MoneyEnum.Respawn, Config.MoneyEnum.UnlimitedRespawn, Config.MoneyEnum.UnlockAll };
		for (int i = 0; i < Products.Length; i++)
			iap.allCProducts.Add(new CustomProduct { ID = Products[i], Type = i < 2 ? ProductType.Consumable : ProductType.NonConsumable, MoneyType = money[i], GiveCoins = new[] { 5000, 10, 0, 0 }[i] });
		third.AddComponent<GPSController>();
		FinishedLD board = third.AddComponent<FinishedLD>();
		board.finishedLD_Finished = 12;
		board.finishedLD_Player = 850;
		Resources.Register("ThirdParty", third);

		// Five characters; six tires and six music clips, matching the 0..5 clamp CarInfoSmash
		// applies to the saved tire.
		for (int i = 0; i < 5; i++) Resources.Register("character/Character" + i, CharacterPrefab(i));
		// The body materials must exist before CarPrefab reads carBodies[id]; the garage car with
		// the same ID uses the same material, so a body set in the garage also shows on the race
		// prefab.
		carBodies = Enumerable.Range(0, Cars).Select(i => Mat("SmashCar" + i)).ToArray();
		for (int i = 0; i < Cars; i++) Resources.Register("car/SmashCar" + i, CarPrefab(i));
		for (int i = 0; i < 6; i++)
		{
			Resources.Register("tire/Tire" + i, Go("Tire" + i));
			Resources.Register("music/music" + i, AudioClip.Create("music" + i, 44100, 1, 44100, false));
		}
		Resources.Register("Fade", Go("Fade"));
	}

	static GameObject CharacterPrefab(int id)
	{
		GameObject root = Go("Character" + id);
		GameObject body = Go("Character", root.transform);
		body.AddComponent<Rigidbody>();
		body.AddComponent<CapsuleCollider>();
		Character character = body.AddComponent<Character>();
		Fill(body.AddComponent<CharacterSteer>());
		// Fill returns the component, so the audio clip it created can be renamed at once.
		Fill(body.AddComponent<CharacterInteraction>()).audioInteraction.name = "DoorSound";
		body.AddComponent<AudioSource>();
		BloodController blood = body.AddComponent<BloodController>();
		// One array serves both the male and the female hurt sounds.
		blood.audioHurtM = blood.audioHurtF = new[] { AudioClip.Create("cry", 44100, 1, 44100, false) };
		blood.audioHit = new[] { AudioClip.Create("hit", 44100, 1, 44100, false) };
		// One object is both registered as the blood effect resource and assigned to the
		// controller.
		Resources.Register("effect/Blood", blood.effectBlood = Go("Blood"));
		GameObject anim = Go("Animator", body.transform);
		character.animator = anim.AddComponent<Animator>();
		anim.AddComponent<AnimatorMovement>();
		anim.AddComponent<AnimatorEvents>();
		Fill(anim.AddComponent<IKController>());
		RagdollController ragdoll = anim.AddComponent<RagdollController>();
		ragdoll.Hips = Go("Hips", anim.transform, new Vector3(0f, 1f, 0f)).transform;
		ragdoll.Hips.gameObject.AddComponent<Rigidbody>().isKinematic = true;
		ragdoll.Hips.gameObject.AddComponent<BloodPart>();
		// Put on the animator's object, so its SendMessage calls reach AnimatorEvents and the
		// other components there.
		anim.AddComponent<AnimationPlayer>();
		// Filled last, so the animator assigned above is kept and only the remaining null fields
		// get objects.
		Fill(character);
		return root;
	}

	static GameObject CarPrefab(int id)
	{
		GameObject car = Go("SmashCar" + id);
		// The car and its roof share layer 8; the destructable parts are set to layer 0.
		car.layer = 8;
		car.AddComponent<Rigidbody>().mass = 1200f;
		car.AddComponent<BoxCollider>();
		Go("Body", car.transform).AddComponent<MeshRenderer>().sharedMaterial = carBodies[id];
		GameObject roof = Go("Roof", car.transform, new Vector3(0f, 1.4f, 0f));
		roof.AddComponent<BoxCollider>();
		roof.tag = "TopWater";
		roof.layer = 8;
		Go("SpeedTrail", car.transform).AddComponent<ParticleSystem>();
		RCC_CarControllerV3 rcc = car.AddComponent<RCC_CarControllerV3>();
		rcc.COM = Go("COM", car.transform).transform;
		var wheels = new RCC_WheelCollider[4];
		for (int i = 0; i < 4; i++)
		{
			// Even indices go left (x -0.8), and indices below 2 go front (z 1.3): 0 front left, 1
			// front right, 2 rear left, 3 rear right, as assigned below.
			GameObject w = Go("Wheel" + i, car.transform, new Vector3(i % 2 == 0 ? -0.8f : 0.8f, 0.3f, i < 2 ? 1.3f : -1.3f));
			wheels[i] = w.AddComponent<RCC_WheelCollider>();
			wheels[i].wheelCollider = w.AddComponent<WheelCollider>();
			wheels[i].wheelModel = Go("Model", w.transform).transform;
		}
		rcc.FrontLeftWheelCollider = wheels[0];
		rcc.FrontRightWheelCollider = wheels[1];
		rcc.RearLeftWheelCollider = wheels[2];
		rcc.RearRightWheelCollider = wheels[3];
		CarPhysics physics = car.AddComponent<CarPhysics>();
		physics.destructRight = Parts(car, "Right", 0.9f);
		physics.destructLeft = Parts(car, "Left", -0.9f);
		physics.DoorLeft = Go("DoorLeft", car.transform).transform;
		Go("Door", physics.DoorLeft);
		physics.goCharacterInterractiveCar = Go("CharacterColliders", car.transform);
		physics.goCharacterInterractiveCar.AddComponent<BoxCollider>();
		GameObject interaction = Go("Interaction", car.transform);
		interaction.AddComponent<SphereCollider>().isTrigger = true;
		physics.RCCController = rcc;
		physics.interactionCar = Fill(interaction.AddComponent<InteractionCar>());
		// The interaction start point sits 1.5 units to the car's left.
		physics.interactionCar.interactionStartCollider.transform.localPosition = new Vector3(-1.5f, 0f, 0f);
		car.AddComponent<FlipHelper>();
		// Filled after the hand-set fields, so only the fields still null are created.
		Fill(physics);
		return car;
	}

	/// <summary>
	/// Two parts per side, at z -0.5 and 0.5, with x 0.9 on the right and -0.9 on the left.
	/// </summary>
	static DestructableCarPart[] Parts(GameObject car, string side, float x) =>
		Enumerable.Range(0, 2).Select(i =>
		{
			DestructableCarPart part = Go("Part" + side + i, car.transform, new Vector3(x, 0.8f, i - 0.5f)).AddComponent<DestructableCarPart>();
			part.gameObject.layer = 0;
			return part;
		}).ToArray();

	// ---------------------------------------------------------------- the parts both scenes hold

	static void StartUpObject(Config.SceneEnum scene, bool initCar)
	{
		StartUp startUp = Go("StartUp").AddComponent<StartUp>();
		startUp.Scene = scene;
		startUp.initCAR = initCar;
	}

	static void Controls()
	{
		GameObject control = Go("ControlManager");
		ManageGUI gui = control.AddComponent<ManageGUI>();
		// ALL_Control holds both the car and the character controls, so hiding it hides all the
		// pads.
		gui.ALL_Control = Go("ALL_Control", control.transform, true);
		gui.CAR_Control = Go("CAR_Control", gui.ALL_Control.transform, true);
		gui.CHAR_Control = Go("CHAR_Control", gui.ALL_Control.transform, true);
		// Each pad gets a GUITexture with a blank texture (handed out through the out parameter),
		// a MobilePad child, and the pad component, filled and returned.
		T Pad<T>(string name, Transform parent, out GUITexture texture) where T : Component
		{
			GameObject pad = Go(name, parent, true);
			texture = pad.AddComponent<GUITexture>();
			texture.texture = Blank(name);
			Go("MobilePad", pad.transform, true).AddComponent<GUITexture>();
			return Fill(pad.AddComponent<T>());
		}
		gui.padLeftPad = Pad<GuiPadVertical>("LeftPad", gui.CAR_Control.transform, out gui.guiLeftPad);
		gui.padRightPad = Pad<GuiPadHorizontale>("RightPad", gui.CAR_Control.transform, out gui.guiRightPad);
		gui.padSteerPad = Pad<GuiSteerWheel>("SteerPad", gui.CAR_Control.transform, out gui.guiSteerPad);
		gui.padCharPad = Pad<GuiPadXY>("CharPad", gui.CHAR_Control.transform, out gui.guiCharPad);
		gui.padCenterPad = Pad<GuiPad>("CenterPad", gui.ALL_Control.transform, out gui.guiCenterPad);
		control.AddComponent<PlayerMove>();
		control.AddComponent<InputClavier>();
		control.AddComponent<InputTactil>();
		control.AddComponent<InputGyro>();
		ControlSettings settings = Fill(control.AddComponent<ControlSettings>());
		// Turn attenuation goes from 1 at 0 to 0.3 at 180.
		settings.SPEED_ATTENUATION_TURN = new AnimationCurve(new Keyframe(0f, 1f), new Keyframe(180f, 0.3f));
		settings.TURN_CURVE_WHEEL = AnimationCurve.Linear(0f, 0f, 1f, 0.8f);
		control.AddComponent<ControlManager>();

		GameObject fps = Go("Fps");
		fps.AddComponent<ManageQuality>();
		fps.AddComponent<Fps>();
	}

	static Camera MainCamera()
	{
		GameObject go = Go("Main Camera");
		// The MainCamera tag is what Camera.main and lookups by tag find.
		go.tag = "MainCamera";
		Camera camera = go.AddComponent<Camera>();
		go.AddComponent<AudioSource>();
		CameraMove move = go.AddComponent<CameraMove>();
		move.CAR_minAngle = new Vector2(-10f, 30f);
		move.CHAR_minAngle = new Vector2(-10f, 30f);
		move.InitDistance = 4f;
		move.InitHeight = 1.5f;
		return camera;
	}

	// ---------------------------------------------------------------- Garage

	static void Garage()
	{
		StartUpObject(Config.SceneEnum.CHAPTER1, false);
		Controls();
		Zones zones = Go("Zones").AddComponent<Zones>();

		Camera camera = MainCamera();
		GarageSmash garage = camera.gameObject.AddComponent<GarageSmash>();
		// Finds the Fps object that Controls created above, so Controls must run first.
		garage.FPS = GameObject.Find("Fps");
		garage.texturePlates = Enumerable.Range(0, 8).Select(i => (Texture)Blank("plate" + i)).ToArray();
		garage.textureEffects = Enumerable.Range(0, 3).Select(i => (Texture)Blank("effect" + i)).ToArray();
		// Five body textures per car, indexed by ID * 5 + choice: car 3 with choice 2 uses index
		// 17.
		garage.allBodyTextures = Enumerable.Range(0, Cars * 5).Select(i => (Texture)Blank("body" + i)).ToArray();
		garage.allCars = Enumerable.Range(0, Cars).Select(i =>
		{
			// Cars stand 8 units apart along x, each with its spawn 3.5 units behind it.
			CarInfoSmash info = Go("Car" + i, null, new Vector3(i * 8f, 0f, 0f)).AddComponent<CarInfoSmash>();
			info.ID = i;
			info.BodyTexture = carBodies[i];
			info.Spawn = Go("Spawn", info.transform, new Vector3(i * 8f, 0f, -3.5f)).transform;
			info.wheels = Enumerable.Range(0, 4).Select(w => Go("Wheel" + w, info.transform).transform).ToArray();
			// Cars 2 and 3 cost nothing but carry a day condition (3) and a finished-run condition
			// (2).
			info.PriceToUnlock = new[] { 0, 5000, 0, 0, 12000, 20000, 30000, 40000, 50000, 60000 }[i];
			info.TimeToUnlockDay = i == 2 ? 3 : 0;
			info.FinishedRunUnlock = i == 3 ? 2 : 0;
			Zone(zones, info.gameObject, 2.5f);
			return info;
		}).ToArray();

		Transform ui = Go("GarageUI", null, true).transform;
		garage.CanvasInterract = Go("CanvasInterract", ui, true);
		// Each panel is stored in the GarageSmash field of the same name through reflection, so
		// renaming one of those fields breaks this loop.
		foreach (var (name, title) in new[] { ("CanvasCarReady", "PLAY"), ("CanvasCarLockedPrice", "PRICE TO UNLOCK"), ("CanvasCarLockedTime", "UNLOCKING TIME"), ("CanvasCarLockedRun", "FINISHED RUN") })
		{
			GameObject panel = Go(name, garage.CanvasInterract.transform, true);
			Txt("Title", panel.transform, title);
			typeof(GarageSmash).GetField(name).SetValue(garage, panel);
		}
		garage.textToast = Txt("Toast", Go("ToastPanel", ui, true).transform);
		garage.CanvasDailyBonus = Go("CanvasDailyBonus", ui, true).AddComponent<DailyBonus>();
		garage.CanvasDailyBonus.gameObject.SetActive(false);

		BuyGui buy = Make<BuyGui>("CanvasBuy", ui);
		buy.textPrices = Products.Select(p => Txt("Price " + p, buy.transform)).ToArray();
		Txt("Title", buy.transform, "STORE");
		Fill(buy.gameObject.AddComponent<BuyMenu>());
		garage.CanvasBuy = buy.gameObject;
		garage.CanvasBuy.SetActive(false);

		PaintMenu paint = Go("PAINT", ui, true).AddComponent<PaintMenu>();
		garage.CanvasCustomPaint = paint.gameObject;
		garage.myPainter = paint;
		paint.myTexturePainter = Go("TexturePainter").AddComponent<TexturePainter>();
		paint.myTexturePainter.baseMaterial = Mat("PaintBase");
		paint.allDecals = Enumerable.Range(0, 4).Select(i => BlankSprite("decal" + i)).ToArray();
		GameObject decal = Go("OneDecal", null, true);
		decal.AddComponent<OneDecal>().imgDecal = Go("Image", decal.transform, true).AddComponent<Image>();
		Resources.Register("prefab/OneDecal", decal);
		paint.DecalPrefab = decal;
		Fill(paint);
		paint.BrushSize.maxValue = 1f;
		paint.DecalRotation.maxValue = 360f;
		Txt("Label", paint.toolPaint.transform, "BRUSH SIZE");

		// Fields still null are created under the UI root rather than under the camera.
		Fill(garage, ui);
		garage.CanvasLoading.transform.SetParent(ui);
		Txt("Title", garage.CanvasLoading.transform, "LOADING...");
		garage.CustumView_Character.position = new Vector3(2f, 1.5f, -4f);
		garage.CustumView_CharacterLook.position = new Vector3(0f, 0.5f, 0f);
		// The tire, plate and radio views go with the chosen car: by its front left wheel, behind its plate, at its dashboard.
		foreach (var (point, at) in new[] { (garage.CustumView_Tire, new Vector3(-2.5f, 0.6f, 2f)), (garage.CustumView_TireLook, new Vector3(-0.8f, 0.3f, 1.3f)),
			(garage.CustumView_Plate, new Vector3(0f, 1f, -4.5f)), (garage.CustumView_PlateLook, new Vector3(0f, 0.5f, -2.2f)),
			(garage.CustumView_Music, new Vector3(-0.4f, 1.2f, -0.4f)), (garage.CustumView_MusicLook, new Vector3(0f, 0.9f, 0.6f)) })
		{
			point.SetParent(garage.CustomArmature, false);
			point.localPosition = at;
		}

		// Shop items: the first ones free, the others at a price, one under the other.
		T[] Items<T>(GameObject menu, int count, int free, int price) where T : Component => Enumerable.Range(0, count).Select(i =>
		{
			T item = Make<T>(typeof(T).Name.Replace("One", "") + i, menu.transform);
			// The item type must have public ID and CoinNeeded fields; they are set through
			// reflection.
			typeof(T).GetField("ID").SetValue(item, i);
			typeof(T).GetField("CoinNeeded").SetValue(item, i < free ? 0 : price * i);
			item.transform.position = new Vector3(0f, 100f * i, 0f);
			return item;
		}).ToArray();
		Fill(garage.CanvasCustomTire.AddComponent<TireMenu>()).allTires = Items<TireOne>(garage.CanvasCustomTire, 6, 2, 1000);
		Fill(garage.CanvasCustomPlate.AddComponent<PlateMenu>()).allPlates = Items<PlateOne>(garage.CanvasCustomPlate, 8, 3, 500);
		Fill(garage.CanvasCustomMusic.AddComponent<MusicMenu>()).allPlates = Items<MusicOne>(garage.CanvasCustomMusic, 6, 2, 800);

		CharacterMenu characters = garage.CanvasCharacter.AddComponent<CharacterMenu>();
		// Characters 0 and 1 are free; the others cost 3000 per index, for example 12000 for
		// character 4.
		characters.allChars = Enumerable.Range(0, 5).Select(i => new CharacterInfo { ID = i, BodyTexture = Mat("CharacterBody" + i), PriceToUnlock = i < 2 ? 0 : 3000 * i }).ToArray();
		characters.allPoints = Enumerable.Range(0, 5).Select(i => Go("Point" + i, characters.transform, true).AddComponent<Image>()).ToList();
		// Filled after allChars and allPoints are set, so those two are kept.
		Fill(characters);
		characters.colorRed = Color.red;
		characters.colorGreen = Color.green;
		Txt("Price", characters.CanvasCharLockedPrice.transform, "PRICE TO UNLOCK");
	}

	// ---------------------------------------------------------------- FreeFlight

	static void FreeFlight()
	{
		StartUpObject(Config.SceneEnum.ORIGINAL, true);
		Zones zones = Go("Zones").AddComponent<Zones>();

		GameObject missions = Go("Missions");
		missions.AddComponent<ManageMission>();
		MissionSmash smash = missions.AddComponent<MissionSmash>();
		smash.TotalNumberCP = Checkpoints;
		smash.startPlayerControl = Config.PlayerControlEnum.Character;
		// Checkpoint n stands at z = 200n - 140 with its spawn at 200n - 200: CP1 at 60 spawns at
		// 0, and CP2 at 260 spawns at 200.
		smash.allCheckpoint = Enumerable.Range(1, Checkpoints).Select(n =>
		{
			CheckpointSmash cp = Make<CheckpointSmash>("CP" + n);
			cp.transform.position = new Vector3(0f, 0f, 200f * n - 140f);
			cp.Spawn.position = new Vector3(0f, 0f, 200f * n - 200f);
			cp.CP = n;
			cp.Coins = 100;
			// Only checkpoint 3 has a speed limit (120), and only checkpoint 4 sets NoNos.
			cp.MaxSpeed = n == 3 ? 120f : 0f;
			cp.NoNos = n == 4;
			Zone(zones, cp.gameObject, 6f);
			return cp;
		}).ToArray();
		smash.allAddCP = Enumerable.Range(1, Checkpoints).Select(n =>
		{
			GameObject add = Go("addCP" + n);
			Resources.Register("prefab/addCP" + n, add);
			return add;
		}).ToArray();
		// The barrier stands at z 20, past the start line at z 10; its collision object is a
		// child, so it moves with the barrier's transform.
		smash.animBarrier = Go("Barrier", null, new Vector3(0f, 0f, 20f)).AddComponent<Animator>();
		smash.colisionStart = Go("BarrierCollision", smash.animBarrier.transform);
		Fill(smash);
		Zone(zones, Go("StartLine", null, new Vector3(0f, 0f, 10f)), 4f).gameObject.AddComponent<StartRaceTrigger>();
		// The dead zone at z 150 lies between CP1 (z 60) and CP2 (z 260) and is told apart by its
		// tag.
		Zone(zones, Go("DeadZone", null, new Vector3(0f, 0f, 150f)), 5f, "DeadZone");

		MainCamera();
		Controls();
		smash.smashUI = GuiManager();
		Go("Debug").AddComponent<DebugMission>();
	}

	static SmashUI GuiManager()
	{
		GameObject root = Go("GuiManager", null, true);
		ManageDialog dialog = root.AddComponent<ManageDialog>();
		dialog.CanvasUI = Go("CanvasUI", root.transform, true);
		dialog.Canvas = Go("CanvasMenu", root.transform, true);
		Transform menu = dialog.Canvas.transform;
		dialog.PauseUI = Go("Pause", menu, true);
		dialog.LostUI = Go("WinLost", menu, true);
		dialog.LoadingMission = Go("LoadingMission", menu, true);
		dialog.PauseLowFpsUI = Go("PauseLowFps", menu, true);
		// Each path segment is found or created, so shared prefixes are built once; btRetry/Text
		// is listed before its child, so it is reused with its Text. A segment that is not itself
		// listed gets no Text.
		foreach (string path in new[] { "Pause/IASAdvert", "Pause/btResume/Text", "Pause/btRetry/Text", "Pause/btHome/Text", "Pause/TitlePause/TitleText",
			"Pause/toggleControl/toggleLeft/Text", "WinLost/IASAdvert", "WinLost/LeaderboardTitle", "WinLost/Cp/Text", "WinLost/Time/Text",
			"WinLost/ContentWin/btMenu/Text", "WinLost/ContentWin/btRetry/Text", "WinLost/ContentWin/btRetry/Text/Cp (1)" })
		{
			Transform t = menu;
			foreach (string part in path.Split('/')) t = t.Find(part) ?? Go(part, t, true).transform;
			string leaf = path.Substring(path.LastIndexOf('/') + 1);
			// Leaves get a Text, except IASAdvert and LeaderboardTitle; Cp (1) starts with the
			// text "CP 1".
			if (leaf != "IASAdvert" && leaf != "LeaderboardTitle") t.gameObject.AddComponent<Text>().text = leaf == "Cp (1)" ? "CP 1" : "";
		}

		PauseGui pause = Go("PauseBox", root.transform, true).AddComponent<PauseGui>();
		pause.sliderQuality = Go("Slider", dialog.PauseUI.transform, true).AddComponent<Slider>();
		pause.optLefthand = Go("toggleLeft", dialog.PauseUI.transform, true).AddComponent<Toggle>();
		dialog.pauseMenu = Fill(pause);

		LostGui lost = Go("LostBox", root.transform, true).AddComponent<LostGui>();
		lost.goTitleLost = Go("TitleLost", dialog.LostUI.transform, true);
		lost.goTitleWin = Go("TitleWin", dialog.LostUI.transform, true);
		Txt("TitleText", lost.goTitleLost.transform, "YOU LOST");
		Txt("TitleText", lost.goTitleWin.transform, "YOU WIN");
		lost.goBuy = Go("Buy", dialog.LostUI.transform, true);
		Txt("Text", lost.goBuy.transform, "BUY");
		dialog.myLostGui = Fill(lost);

		LoadingMissionGui loading = Go("LoadingBox", root.transform, true).AddComponent<LoadingMissionGui>();
		dialog.myLoadingGui = Fill(loading);
		Txt("Label", dialog.LoadingMission.transform, "LOADING...");
		// BtGo was created by Fill; the button's click hides the mission loading dialog.
		Button go = loading.BtGo.AddComponent<Button>();
		go.onClick.AddListener(() => loading.showLoadingMission(false));

		BuyGui buy = Go("Buy", menu, true).AddComponent<BuyGui>();
		buy.textPrices = Products.Select(p => Txt("Price " + p, buy.transform)).ToArray();
		dialog.BuyUI = buy.gameObject;
		dialog.myBuyGui = Fill(buy);
		Fill(dialog);

		Transform canvasUI = dialog.CanvasUI.transform;
		Txt("Cp (2)", Go("Fill", Go("Garage", Go("InGame", canvasUI, true).transform, true).transform, true).transform, "ARE YOU SURE?");
		SmashUI smashUI = Go("SmashUI", canvasUI, true).AddComponent<SmashUI>();
		smashUI.gameObject.AddComponent<AudioSource>();
		smashUI.audioCoins = Go("audioCoins", canvasUI, true).AddComponent<AudioSource>();
		// Each template is registered as a prefab and stored in the SmashUI field of the same
		// name, so these names must match those fields.
		foreach (string template in new[] { "goCountDown", "goCheckpointTime", "goAddCoins" })
		{
			GameObject prefab = Go(template, null, true);
			Resources.Register("prefab/" + template, prefab);
			typeof(SmashUI).GetField(template).SetValue(smashUI, prefab);
		}
		Fill(smashUI);
		// The checkpoint time template gets its component after Fill created it, and Fill creates
		// its textDelta before the text is set.
		Fill(smashUI.goCheckpointTime.AddComponent<CheckpointTime>()).textDelta.text = "New Time!";
		Go("Toast", root.transform, true).AddComponent<Toast>().gameObject.AddComponent<Text>();
		return smashUI;
	}
}
