/*
 * Checks scenery and UI components by building them in scenes, advancing frames with Engine, and
 * comparing transforms, material offsets, colours, sounds and activity against values worked out
 * from elapsed time. Each test creates its objects in Engine.Build, runs frames for known
 * durations, and asserts the results. Private fields are read or set by reflection where no public
 * member exists. Pure calculators such as Param2Point and TerrainTexture are built with new and
 * queried directly.
 */
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityStandardAssets.Water;
using Xunit;

public class SceneryTests : World
{
	/// <summary>
	/// Flags for reaching private instance fields by reflection, used for widget and painter fields
	/// that have no public setter.
	/// </summary>
	const BindingFlags Private = BindingFlags.NonPublic | BindingFlags.Instance;

	/// <summary>
	/// Makes a new game object, named after the component type unless a name is given and
	/// optionally under a parent, and adds one component of that type.
	/// </summary>
	static T Add<T>(string name = null, Transform parent = null) where T : Component => Scenes.Go(name ?? typeof(T).Name, parent, true).AddComponent<T>();

	/// <summary>
	/// Compares vectors within a distance of 0.01 and prints both on failure, because angles and
	/// positions come out as floats after many frames.
	/// </summary>
	static void Near(Vector3 expected, Vector3 actual) => Assert.True(Vector3.Distance(expected, actual) < 0.01f, expected + " != " + actual);

	/// <summary>
	/// Gives a component a mesh renderer with a new Standard material, so texture, water and hide
	/// pieces have a material to change.
	/// </summary>
	static Renderer Paint(Component c)
	{
		Renderer r = c.gameObject.AddComponent<MeshRenderer>();
		r.sharedMaterial = new Material(Shader.Find("Standard"));
		return r;
	}

	[Fact]
	public void SceneryPiecesMoveBlinkScrollHideOpenAndMeasureOverFrames()
	{
		Scenes.Load("FreeFlight");
		RotationWheel wheel = null; RotateY spin = null; RotationModel model = null; SinRotate sway = null; RotateHeliMenu heli = null;
		Renderer scroll = null, cascade = null, lake = null, water = null, hidden = null;
		LensFlare flare = null; SignNosWarn sign = null; FollowPlayer follow = null; SparksEffect sparks = null;
		NoFuel noFuel = null; FindBonus bonus = null; OpenDoor door = null;
		Engine.Build(() =>
		{
			wheel = Add<RotationWheel>();
			spin = Add<RotateY>();
			model = Add<RotationModel>();
			model.setSpeed(-710f);
			sway = Add<SinRotate>();
			heli = Add<RotateHeliMenu>();
			// Blade1 starts at x 10, which the later check expects to stay unchanged while its y
			// turns to 100.
			heli.transform1 = Scenes.Go("Blade1", heli.transform).transform;
			heli.transform1.localEulerAngles = new Vector3(10f, 0f, 0f);
			heli.transform2 = Scenes.Go("Blade2", heli.transform).transform;
			TextureAnimator t = Add<TextureAnimator>();
			t.Speed = new Vector2(1f, 0f);
			scroll = Paint(t);
			TextureAnimatorCascade c = Add<TextureAnimatorCascade>();
			c.Speed = new Vector2(1f, 0f);
			cascade = Paint(c);
			TextureAnimatorLac l = Add<TextureAnimatorLac>();
			l.Speed = new Vector2(1f, 2f);
			l.Amplitude = new Vector2(0.1f, 0.2f);
			lake = Paint(l);
			water = Paint(Add<WaterBasic>());
			water.sharedMaterial.SetVector("WaveSpeed", new Vector4(2f, 4f, 0f, 0f));
			water.sharedMaterial.SetFloat("_WaveScale", 0.5f);
			FlareLerp f = Add<FlareLerp>();
			f.col1 = 0.2f; f.col2 = 1f; f.Hz = 1f;
			flare = f.gameObject.AddComponent<LensFlare>();
			sign = Add<SignNosWarn>();
			sign.mat = new Material(Shader.Find("Standard"));
			follow = Add<FollowPlayer>();
			follow.gameObject.AddComponent<AudioSource>();
			// Emission starts off and an audio source is added idle, so the asserts after the
			// build show that the follow piece switches both on.
			follow.gameObject.AddComponent<ParticleSystem>().EnableEmission(false);
			sparks = Add<SparksEffect>();
			sparks.gameObject.AddComponent<AudioSource>();
			hidden = Paint(Add<HideAwake>());
			noFuel = Add<NoFuel>();
			bonus = Add<FindBonus>();
			door = Scenes.Fill(Add<OpenDoor>());
		});
		ParticleSystem particles = follow.GetComponent<ParticleSystem>();
		Assert.True(particles.emission.enabled && follow.GetComponent<AudioSource>().isPlaying);
		// The hide piece is expected to disable only its renderer and leave the object active.
		Assert.True(!hidden.enabled && hidden.gameObject.activeSelf);
		// Half a second of frames; the angle, offset and brightness checks below are values at t =
		// 0.5.
		Engine.Run(0.5f);

		Assert.Equal(30f, wheel.transform.localEulerAngles.x, 1);
		Assert.Equal(250f, spin.transform.localEulerAngles.y, 1);
		Assert.InRange(model.transform.localEulerAngles.y, 43f, 47f);
		// The sway angle follows 45 degrees times the sine of elapsed time: 45 × sin 0.5 ≈ 21.6.
		Assert.Equal(Mathf.Sin(0.5f) * 45f, sway.transform.localEulerAngles.y, 0.3f);
		Near(new Vector3(10f, 100f, 0f), heli.transform1.localEulerAngles);
		Assert.Equal(210f, heli.transform2.localEulerAngles.z, 1);
		Assert.Equal(0.5f, scroll.material.mainTextureOffset.x, 3);
		Assert.Equal(0.5f, cascade.material.mainTextureOffset.y, 3);
		// The lake offset on each axis is amplitude times the cosine of time times speed: x = 0.1
		// × cos(0.5 × 1) ≈ 0.088, y = 0.2 × cos(0.5 × 2) ≈ 0.108.
		Assert.Equal(Mathf.Cos(0.5f) * 0.1f, lake.sharedMaterial.mainTextureOffset.x, 2);
		Assert.Equal(Mathf.Cos(1f) * 0.2f, lake.sharedMaterial.mainTextureOffset.y, 2);
		Vector4 wave = water.sharedMaterial.GetVector("_WaveOffset");
		// The expected wave offsets are computed from Time.time rather than from the run length.
		Assert.Equal(Mathf.Repeat(Time.time / 20f, 1f), wave.x, 3);
		Assert.Equal(Mathf.Repeat(Time.time / 10f, 1f), wave.y, 3);
		// Brightness is interpolated from col1 to col2 by the sine of elapsed time: lerp(0.2, 1,
		// sin 0.5 ≈ 0.479) ≈ 0.58.
		Assert.Equal(Mathf.Lerp(0.2f, 1f, Mathf.Sin(0.5f)), flare.brightness, 2);
		Assert.Equal(new Color(1f, 0.9607843f, 0f), sign.mat.color);
		Transform car = Config.MyPlayer.transform;
		// The follow piece is expected one unit ahead of the player car along the car's forward
		// axis.
		Near(car.position + car.forward, follow.transform.position);
		sparks.ActiveSparks();
		Assert.True(sparks.GetComponent<AudioSource>().isPlaying);
		sparks.DesactiveSparks();
		Assert.False(sparks.GetComponent<AudioSource>().isPlaying);

		// Deactivating the follow object is expected to turn emission off; the rate helpers then
		// set the emission rate and read it back.
		follow.gameObject.SetActive(false);
		Assert.False(particles.emission.enabled);
		particles.SetEmissionRate(25f);
		Assert.Equal(25f, particles.GetEmissionRate());
		// After switching to an absolute speed, a further quarter second is expected to leave the
		// y angle between 20 and 25 and the sign colour white again.
		model.setSpeedAbs(-90f);
		Engine.Run(0.25f);
		Assert.Equal(Color.white, sign.mat.color);
		Assert.InRange(model.transform.localEulerAngles.y, 20f, 25f);

		// A collider that is not the player's leaves the door active; the player's collider
		// deactivates it, sets the Active trigger on both animators and plays both sounds.
		door.SendMessage("OnTriggerEnter", Add<BoxCollider>());
		Assert.True(door.gameObject.activeSelf);
		door.SendMessage("OnTriggerEnter", car.GetComponent<Collider>());
		Assert.False(door.gameObject.activeSelf);
		Assert.True(door.animDoor.ConsumeTrigger("Active") && door.animLever.ConsumeTrigger("Active"));
		Assert.True(door.audioDoor.isPlaying && door.audioLever.isPlaying);
		// After reactivation, a second player entry sets no trigger, so the door acts only once.
		door.gameObject.SetActive(true);
		door.SendMessage("OnTriggerEnter", car.GetComponent<Collider>());
		Assert.False(door.animDoor.ConsumeTrigger("Active"));

		// At 1.1 s the no-fuel piece is expected to be destroyed, since a destroyed Unity object
		// converts to false, while the bonus remains until 7.3 s in total.
		Engine.Run(1.1f);
		Assert.False(noFuel);
		Assert.True(bonus);
		Engine.Run(6.2f);
		Assert.False(bonus);

		Terrain terrain = null;
		Engine.Build(() => terrain = Add<Terrain>());
		terrain.terrainData = new TerrainData { size = new Vector3(100f, 10f, 100f) };
		var map = new float[4, 4, 2];
		// Each cell of the 4 × 4 map weights layer 0, except i = 7 (row 1, column 3), which
		// weights layer 1.
		foreach (int i in Enumerable.Range(0, 16)) map[i / 4, i % 4, i == 7 ? 1 : 0] = 1f;
		terrain.terrainData.SetAlphamaps(0, 0, map);
		var layers = new TerrainTexture();
		// On a 100 by 100 terrain, x 80 falls in column 3 and z 30 in row 1, which is the layer 1
		// cell; x 30 falls in column 1, a layer 0 cell.
		Assert.Equal(1, layers.GetTextureID(new Vector3(80f, 0f, 30f)));
		Assert.Equal(0, layers.GetTextureID(new Vector3(30f, 0f, 30f)));

		var p = new Param2Point();
		// From the origin to (-1, 1, 0) with start angle 0, the expected values are heading -90,
		// vertical angle -45, and horizontal and maximum distance 1, each rounded to three places.
		p.calculParam(Vector3.zero, new Vector3(-1f, 1f, 0f), 0f);
		Assert.Equal(new[] { -90f, -45f, 1f, 1f }, new[] { p.angleXZ, p.angleXY, p.distanceXZ, p.maxDistance() }.Select(v => (float)Math.Round(v, 3)));
	}

	[Fact]
	public void WidgetsHoldConfirmLockSelectAndDebug()
	{
		// Five saved stars are the starting point for the debug checks at the end, which expect 4
		// in Config and then 3 saved.
		PlayerPrefs.SetInt("stars", 5);
		Scenes.Load("Garage");
		LongClickButton hold = null; ConfirmClickButton confirm = null; ItemMission item = null;
		Image fill = null;
		int held = 0, confirmed = 0;
		Engine.Build(() =>
		{
			hold = Add<LongClickButton>();
			fill = Add<Image>("Fill", hold.transform);
			// The fill object and fill image are private fields, so reflection wires in the test
			// image.
			typeof(LongClickButton).GetField("fillGo", Private).SetValue(hold, fill.gameObject);
			typeof(LongClickButton).GetField("fillImage", Private).SetValue(hold, fill);
			hold.onLongClick = new UnityEvent();
			hold.onLongClick.AddListener(() => held++);
			confirm = Scenes.Fill(Add<ConfirmClickButton>());
			confirm.onLongClick = new UnityEvent();
			confirm.onLongClick.AddListener(() => confirmed++);
			item = Scenes.Fill(Add<ItemMission>());
			item.nbDPGoal = "1 500";
		});
		var pointer = new PointerEventData(EventSystem.current);
		hold.OnPointerDown(pointer);
		// After 0.9 s of holding, the fill shows 0.9, one unit per second; releasing before it is
		// full fires nothing and hides the fill.
		Engine.Run(0.9f);
		Assert.True(fill.gameObject.activeSelf);
		Assert.Equal(0.9f, fill.fillAmount, 2);
		hold.OnPointerUp(pointer);
		Assert.Equal(0, held);
		Assert.False(fill.gameObject.activeSelf);
		hold.OnPointerDown(pointer);
		// Held past one second, the fill is expected to clamp at 1 and change colour, and the
		// event fires once on release.
		Engine.Run(1.05f);
		Assert.Equal(1f, fill.fillAmount);
		Assert.Equal(new Color(0.10980392f, 0.78431374f, 0.16862746f), fill.color);
		hold.OnPointerUp(pointer);
		Assert.Equal(1, held);

		// With the confirm box open, a click while the yes button is selected keeps the box open,
		// and OnYes raises the event once.
		confirm.OnClick();
		EventSystem.current.currentSelectedGameObject = confirm.btYes;
		Input.SetMouseButton(0, true);
		Engine.Frame();
		Assert.True(confirm.goBox.activeSelf);
		confirm.OnYes();
		Assert.Equal(1, confirmed);
		Input.SetMouseButton(0, false);
		Engine.Frame();
		// A click with nothing selected closes the box, and OnNo also leaves it closed.
		EventSystem.current.currentSelectedGameObject = null;
		Input.SetMouseButton(0, true);
		Engine.Frame();
		Assert.False(confirm.goBox.activeSelf);
		confirm.OnClick();
		confirm.OnNo();
		Assert.False(confirm.goBox.activeSelf);

		// Disabling locks the button, shows the lock and clears the goal text; enabling restores
		// the goal string exactly as it was given.
		item.SetEnabled(false);
		Assert.True(!item.bt.interactable && item.Locked.activeSelf && item.DPGoal.text == "");
		item.SetEnabled(true);
		Assert.True(item.bt.interactable && !item.Locked.activeSelf && item.DPGoal.text == "1 500" && item.DPTile.text == "DriftPoint");
		item.SetCurrentMission(true);
		Assert.Equal(new Color(0.4f, 1f, 0.4f), item.box.color);
		item.SetCurrentMission(false);
		Assert.Equal(Color.white, item.box.color);

		PaintMenu paint = Config.MyGarage.myPainter;
		paint.gameObject.SetActive(true);
		// Clicking the third decal should move the selection marker onto it and hand the matching
		// sprite to the painter's private field.
		OneDecal decal = paint.GetComponentsInChildren<OneDecal>()[2];
		decal.transform.position = new Vector3(50f, 60f, 0f);
		decal.OnClickDecal();
		Near(decal.transform.position, paint.SelectSprite.position);
		Assert.Same(paint.allDecals[2], typeof(TexturePainter).GetField("decalSprite", Private).GetValue(paint.myTexturePainter));

		Scenes.Load("FreeFlight");
		// The debug mission stays disabled on a normal load and is used only after Config.DEBUG is
		// set and the scene is reloaded.
		Assert.False(GameObject.Find("Debug").GetComponent<DebugMission>().enabled);
		Config.DEBUG = true;
		Scenes.Load("FreeFlight");
		// Four clicks along the top row, each followed by one frame, are expected to leave
		// checkpoint 2 and one star fewer.
		foreach (float x in new[] { 600f, 600f, 500f, 850f })
		{
			GUI.Click(new Vector2(x, 10f));
			Engine.Frame();
		}
		Assert.Equal(2, Config.MySmash.CurrentCheck.CP);
		Assert.Equal(4, Config.STARS);
		// The click at 1150 is expected to save 3 stars, and the click at 1000 to delete the saved
		// key.
		GUI.Click(new Vector2(1150f, 10f));
		Engine.Frame();
		Assert.Equal(3, PlayerPrefs.GetInt("stars"));
		GUI.Click(new Vector2(1000f, 10f));
		Engine.Frame();
		Assert.False(PlayerPrefs.HasKey("stars"));
	}

	[Fact]
	public void TextureScrollSkipsFramesAndWrapsToZeroPastOne()
	{
		TextureAnimator fast = null, skip = null;
		TextureAnimatorCascade fall = null;
		Engine.Build(() =>
		{
			fast = Add<TextureAnimator>();
			fast.Speed = new Vector2(2.7f, 0f);
			skip = Add<TextureAnimator>();
			skip.Speed = new Vector2(1f, 0f);
			skip.frameSkip = 3;
			fall = Add<TextureAnimatorCascade>();
			fall.Speed = new Vector2(1f, 0f);
			fall.frameSkip = 3;
			Paint(fast); Paint(skip); Paint(fall);
		});
		// At 1/60 s per frame, speed 2.7 adds 0.045 per frame: frame 22 reaches 0.99, frame 23
		// passes 1 and resets to 0, and frame 24 gives 0.045.
		for (int i = 0; i < 24; i++) Engine.Frame();
		Assert.Equal(0.045f, fast.GetComponent<Renderer>().material.mainTextureOffset.x, 3);
		// With frameSkip 3, the 24 frames give 8 updates, each adding one frame's worth, 1/60, for
		// 8/60 in total.
		Assert.Equal(8f / 60f, skip.GetComponent<Renderer>().material.mainTextureOffset.x, 3);
		Assert.Equal(8f / 60f, fall.GetComponent<Renderer>().material.mainTextureOffset.y, 3);
	}

	[Fact]
	public void SpritesPingPongWithoutRepeatingTheEndsAndRestartWhenEnabled()
	{
		SpriteAnimator anim = null;
		Sprite[] sprites = Enumerable.Range(0, 3).Select(i => Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), Vector2.zero)).ToArray();
		Engine.Build(() =>
		{
			anim = Add<SpriteAnimator>();
			anim.myImage = anim.gameObject.AddComponent<Image>();
			anim.allSprite = sprites;
			anim.TimeInterval = 0.1f;
		});
		// Seven frames of 0.1 s, one sprite interval each, record the index of the sprite shown
		// after each frame.
		int[] shown = Enumerable.Range(0, 7).Select(_ => { Engine.Frame(0.1f); return Array.IndexOf(sprites, anim.myImage.sprite); }).ToArray();
		// The sequence turns at both ends without showing 2 or 0 twice in a row.
		Assert.Equal(new[] { 1, 2, 1, 0, 1, 2, 1 }, shown);
		anim.gameObject.SetActive(false);
		anim.gameObject.SetActive(true);
		// Disabling and re-enabling is expected to reset the image to the first sprite.
		Assert.Same(sprites[0], anim.myImage.sprite);
	}

	[Fact]
	public void Param2PointMirrorsWestHeadingsAndWrapsAroundTheStartAngle()
	{
		var p = new Param2Point();
		// With start angle 270, the heading to (1, 0, 1) is expected to be 135; with start angle
		// 0, the heading to (-1, 0, -1) is expected to be -135.
		p.calculParam(Vector3.zero, new Vector3(1f, 0f, 1f), 270f);
		Assert.Equal(135f, p.angleXZ, 3);
		p.calculParam(Vector3.zero, new Vector3(-1f, 0f, -1f), 0f);
		Assert.Equal(-135f, p.angleXZ, 3);
		p.calculParam(Vector3.zero, new Vector3(0f, -2f, -1f), 90f);
		Assert.Equal(90f, p.angleXZ, 3);
		// For (0, -2, -1), maxDistance is expected to be 2 rather than the straight-line √5 ≈
		// 2.24, which matches the larger of the horizontal and vertical distances here and in the
		// first test.
		Assert.Equal(2f, p.maxDistance());
		p.calculParam(Vector3.one, new Vector3(1f, 5f, 1f), 0f);
		// A target straight above the origin has no horizontal offset, and both angles are
		// expected to be 0.
		Assert.True(p.angleXZ == 0f && p.angleXY == 0f);
	}
}
