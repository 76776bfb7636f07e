/*
 * Runs the Garage scene's customisation menus for tires, plates, radio, paint and characters. It
 * checks what each choice saves to PlayerPrefs, what it costs in coins and what shows on the cars,
 * including in FreeFlight afterwards. Customize loads the garage, selects car 0 and opens its
 * customisation, and Glide waits out the camera move that each menu starts. Painting works by
 * placing a raycast hit at chosen texture coordinates and holding the mouse button for a frame.
 * Tests seed PlayerPrefs (coins, finished runs, chosen character) before loading, and the
 * assertions depend on those starting values.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class CustomizeTests : World
{
	/// <summary>
	/// Re-read on every use, so after a scene reload it refers to the new garage.
	/// </summary>
	static GarageSmash G => Config.MyGarage;

	// Car 0 selected in the garage, then its customisation opened.
	static void Customize()
	{
		Scenes.Load("Garage");
		Zone(0);
		G.OnClickPaint();
	}

	/// <summary>
	/// The first child's name is the mounted tire model, such as "Tire3".
	/// </summary>
	static string Wheel() => G.allCars[0].wheels[0].GetChild(0).name;

	// The camera glides to the view; the view buttons come back when it arrives.
	static void Glide(Transform view)
	{
		// The view buttons are disabled right after the click and enabled within 2 s, by which
		// time the garage transform is within 0.01 of the view.
		Assert.False(G.viewMoveTireBT.interactable);
		Assert.True(Until(() => G.viewMoveTireBT.interactable, 2f));
		Assert.True(Vector3.Distance(view.position, G.transform.position) < 0.01f);
	}

	[Fact]
	public void TiresPlatesAndRadioArePickedPreviewedUnlockedAndRestored()
	{
		// 5000 coins cover one tire unlock at 3000, leaving 2000.
		PlayerPrefs.SetInt("coins", 5000);
		Customize();
		TireMenu tires = G.CanvasCustomTire.GetComponent<TireMenu>();
		G.OnClickTire();
		Assert.True(G.CanvasCustomTire.activeSelf);
		Glide(G.CustumView_Tire);
		// Picking unlocked tire 1 saves it at once.
		tires.OnClickTire(1);
		Assert.Equal(1, PlayerPrefs.GetInt("car0-tire"));
		Assert.Equal("Tire1", Wheel());
		// Locked tire 3 is only previewed: the saved tire stays 1, and the unlock and buy buttons
		// show at y 300.
		tires.OnClickTire(3);
		Assert.Equal("Tire3", Wheel());
		Assert.True(tires.UnlockBT.activeSelf && tires.BuyBT.activeSelf);
		Assert.Equal(300f, tires.UnlockBT.transform.position.y);
		Assert.Equal(300f, tires.BuyBT.transform.position.y);
		Assert.Equal(1, PlayerPrefs.GetInt("car0-tire"));
		// Unlocking pays 3000, sets iap-tire3, saves tire 3 and hides the button.
		tires.OnClickUnlockBT();
		Assert.Equal(2000, Config.COINS);
		Assert.Equal(1, PlayerPrefs.GetInt("iap-tire3"));
		Assert.Equal(3, PlayerPrefs.GetInt("car0-tire"));
		Assert.False(tires.UnlockBT.activeSelf);
		tires.OnClickTire(4);
		Assert.Equal("Tire4", Wheel());

		PlateMenu plates = G.CanvasCustomPlate.GetComponent<PlateMenu>();
		G.OnClickPlate();
		// Opening the plate menu puts back the saved Tire3, so an unsaved preview of tire 4 is
		// undone on leaving the tire menu.
		Assert.Equal("Tire3", Wheel());
		Glide(G.CustumView_Plate);
		// Plate 2 is saved and its texture goes on the plate material.
		plates.OnClickPlate(2);
		Assert.Equal(2, PlayerPrefs.GetInt("plate"));
		Assert.Same(G.texturePlates[2], G.materialPlate.mainTexture);
		// Locked plate 5 is previewed with unlock offered.
		plates.OnClickPlate(5);
		Assert.Same(G.texturePlates[5], G.materialPlate.mainTexture);
		Assert.True(plates.UnlockBT.activeSelf && plates.BuyBT.activeSelf);

		MusicMenu radio = G.CanvasCustomMusic.GetComponent<MusicMenu>();
		AudioSource garageMusic = G.GetComponent<AudioSource>();
		G.OnClickMusic();
		// Opening the radio restores plate 2, stops the garage music and loads music0.
		Assert.Same(G.texturePlates[2], G.materialPlate.mainTexture);
		Assert.False(garageMusic.isPlaying);
		Assert.Equal("music0", radio.audioMusic.clip.name);
		Glide(G.CustumView_Music);
		// Picking 1 saves it without playing it.
		radio.OnClickPlate(1);
		Assert.Equal(1, PlayerPrefs.GetInt("musiccar"));
		Assert.False(radio.audioMusic.isPlaying);
		// Locked 4 plays as a preview, with the unlock button level with item 4; the saved choice
		// stays 1.
		radio.OnClickPlate(4);
		Assert.True(radio.audioMusic.isPlaying);
		Assert.Equal("music4", radio.audioMusic.clip.name);
		Assert.Equal(radio.allPlates[4].transform.position.y, radio.UnlockBT.transform.position.y);
		Assert.Equal(1, PlayerPrefs.GetInt("musiccar"));
		// Back restarts the garage music, and the garage returns to "None" within 2 s.
		G.OnClickBack();
		Assert.True(garageMusic.isPlaying);
		Assert.True(Until(() => G.Step == "None", 2f));

		// With car 1 picked, the tire view ends within 4 units of that car and within 30° of
		// facing it.
		Zone(1);
		G.OnClickPaint();
		G.OnClickTire();
		Glide(G.CustumView_Tire);
		Vector3 toCar = G.allCars[1].transform.position - G.transform.position;
		Assert.True(toCar.magnitude < 4f && Vector3.Angle(G.transform.forward, toCar) < 30f);

		// In FreeFlight the car's rear right wheel wears Tire3, the unlocked choice.
		Scenes.Load("FreeFlight");
		Assert.Equal("Tire3", Config.MyPlayer.GetComponent<RCC_CarControllerV3>().RearRightWheelCollider.wheelModel.GetChild(0).name);
	}

	// Holds the pointer on the body at (u, v) of the texture for one frame.
	static void Hold(float u, float v)
	{
		Physics.PlaceHit(new RaycastHit { textureCoord = new Vector2(u, v) });
		Input.SetMouseButton(0, true);
		Engine.Frame();
	}

	static void Release()
	{
		Input.SetMouseButton(0, false);
		Engine.Frame();
	}

	/// <summary>
	/// The cast needs the textures read here to be Texture2D.
	/// </summary>
	static Color Pixel(Texture t, int x, int y) => ((Texture2D)t).GetPixel(x, y);

	[Fact]
	public void PaintingTheBodyIsWrittenToAFileAndWornOnTheNextVisit()
	{
		Customize();
		PaintMenu paint = G.myPainter;
		TexturePainter painter = paint.myTexturePainter;
		Assert.True(Until(() => G.CanvasCustomPaint.activeSelf, 2f));
		paint.OnClickSelectTool(1);
		Assert.True(paint.toolPaint.activeSelf && paint.ColorPicker.activeSelf);
		paint.SetColorPick(Color.red);
		// Holding at (0.25, 0.25) and then (0.75, 0.75) paints texels 64 and 192 of the 256-wide
		// canvas while 128 stays white, so each frame paints only under the pointer and draws no
		// line between.
		Hold(0.25f, 0.25f);
		Assert.True(painter.isPainting);
		Hold(0.75f, 0.75f);
		Release();
		Assert.False(painter.isPainting);
		// While painting, the canvas texture is the body material's main texture.
		Assert.Same(painter.canvasTexture, G.allCars[0].BodyTexture.mainTexture);
		Assert.Equal(Color.red, Pixel(painter.canvasTexture, 64, 64));
		Assert.Equal(Color.red, Pixel(painter.canvasTexture, 192, 192));
		Assert.Equal(Color.white, Pixel(painter.canvasTexture, 128, 128));

		// Back writes car0.jpg to persistentDataPath.
		G.OnClickBack();
		Assert.True(File.Exists(Application.persistentDataPath + "/car0.jpg"));
		Assert.True(Until(() => G.Step == "None", 2f));
		// After a reload the body texture is 256 wide. The checks allow 0.1 per channel for red
		// and require only g above 0.9 at the centre, since the file is JPEG.
		Scenes.Load("Garage");
		Texture body = G.allCars[0].BodyTexture.mainTexture;
		Assert.Equal(256, body.width);
		Color c = Pixel(body, 64, 64);
		Assert.True(c.r > 0.9f && c.g < 0.1f && c.b < 0.1f);
		Assert.True(Pixel(body, 128, 128).g > 0.9f);
		// FreeFlight's car body shares the very same texture object.
		Scenes.Load("FreeFlight");
		Assert.Same(body, Config.MyPlayer.transform.Find("Body").GetComponent<Renderer>().sharedMaterial.mainTexture);
	}

	[Fact]
	public void PaintToolsBrushesDecalsUndoResetRenderAndTexturesLockedByRuns()
	{
		// With 2 finished runs, body textures 3 and 4 are open and 5 is not; with 4 runs, 5 opens.
		PlayerPrefs.SetInt("finishedrun", 2);
		Customize();
		PaintMenu paint = G.myPainter;
		TexturePainter painter = paint.myTexturePainter;
		Texture2D canvas = painter.canvasTexture;
		Assert.True(Until(() => G.CanvasCustomPaint.activeSelf, 2f));
		Assert.True(paint.mainTextureBT3.interactable && paint.mainTextureBT4.interactable);
		Assert.False(paint.mainTextureBT5.interactable);
		// Tool -1 shows the texture list; picking texture 1 saves car0-texture.
		paint.OnClickSelectTool(-1);
		Assert.True(paint.toolTexture.activeSelf);
		paint.OnClickMainTexture(1);
		Assert.Equal(1, PlayerPrefs.GetInt("car0-texture"));

		paint.OnClickSelectTool(1);
		paint.SetColorPick(Color.red);
		// A size-1 dab at the centre reaches x 148 (20 texels right) but not 158; undo returns the
		// centre to white after a frame.
		paint.BrushSize.value = 1f;
		paint.OnBrushSizeChanged();
		Hold(0.5f, 0.5f);
		Release();
		Assert.Equal(Color.red, canvas.GetPixel(148, 128));
		Assert.Equal(Color.white, canvas.GetPixel(158, 128));
		// Undo needs one more frame before the pixel reads white again.
		paint.OnUndo();
		Engine.Frame();
		Assert.Equal(Color.white, canvas.GetPixel(128, 128));

		// After tool 3, tool 1 opens the repaint tool with the right arrow hidden. Blue pressed at
		// (0.1, 0.9) shows at texel (250, 3), far from the pressed texel (about 26, 230).
		paint.OnClickSelectTool(3);
		paint.OnClickSelectTool(1);
		Assert.True(paint.toolRepaint.activeSelf);
		Assert.False(paint.flecheRight.activeSelf);
		paint.SetColorPick(Color.blue);
		Hold(0.1f, 0.9f);
		Release();
		Assert.Equal(Color.blue, canvas.GetPixel(250, 3));

		// Tool -2 lists 4 decals after a frame, and picking decal 2 moves the highlight onto its
		// rect.
		paint.OnClickSelectTool(-2);
		Engine.Frame();
		OneDecal[] decals = paint.ScrollContent.GetComponentsInChildren<OneDecal>();
		Assert.Equal(4, decals.Length);
		decals[2].OnClickDecal();
		Assert.Equal(paint.allRectDecal[2].position, paint.SelectSprite.position);
		// Rotated 45° and stamped at the centre, the decal puts blue at (150, 150) while (158,
		// 128) stays white.
		paint.DecalRotation.value = 45f;
		paint.OnDecalRotationChanged();
		Hold(0.5f, 0.5f);
		Release();
		Assert.Equal(Color.white, canvas.GetPixel(158, 128));
		Assert.Equal(Color.blue, canvas.GetPixel(150, 150));

		// Tool 1 now opens the render tool; with render material 2 selected, holding the pointer
		// does not paint.
		paint.OnClickSelectTool(1);
		Assert.True(paint.toolRender.activeSelf);
		paint.OnCickRenderMaterial(2);
		Hold(0.5f, 0.5f);
		Assert.False(painter.isPainting);
		Release();

		// Reset clears the canvas after a frame.
		paint.ResetTexture();
		Engine.Frame();
		Assert.Equal(Color.white, canvas.GetPixel(250, 3));
		G.OnClickBack();
		Assert.True(Until(() => G.Step == "None", 2f));
		// After a reset, Back leaves no car0.jpg behind.
		Assert.False(File.Exists(Application.persistentDataPath + "/car0.jpg"));
		// Reopened with 4 runs, body texture 1 and effect cube 2 are kept, and texture 5 is open.
		PlayerPrefs.SetInt("finishedrun", 4);
		Customize();
		Assert.Same(G.allBodyTextures[1], G.myPainter.myTexturePainter.baseMaterial.mainTexture);
		Assert.Same(G.textureEffects[2], G.allCars[0].BodyTexture.GetTexture("_Cube"));
		Assert.True(G.myPainter.mainTextureBT5.interactable);
	}

	[Fact]
	public void LockedItemsCostCoinsOrToastNotEnoughAndUnlockAllFreesThem()
	{
		// 3100 coins pay for plate 3 and music 2 together, leaving exactly 0, but not for tire 5
		// at 5000.
		PlayerPrefs.SetInt("coins", 3100);
		Customize();
		TireMenu tires = G.CanvasCustomTire.GetComponent<TireMenu>();
		PlateMenu plates = G.CanvasCustomPlate.GetComponent<PlateMenu>();
		MusicMenu radio = G.CanvasCustomMusic.GetComponent<MusicMenu>();
		G.OnClickTire();
		// Free tire 1 shows no price; tire 5 shows 5000.
		Assert.False(tires.allTires[1].goPrice.activeSelf);
		Assert.True(tires.allTires[5].goPrice.activeSelf);
		Assert.Equal("5000", tires.allTires[5].txtPrice.text);
		// A failed unlock shows a toast and saves nothing, neither the flag nor the tire choice.
		tires.OnClickTire(5);
		tires.OnClickUnlockBT();
		Assert.Equal("You have not enough Coins", G.textToast.text);
		Assert.Equal(0, PlayerPrefs.GetInt("iap-tire5") + PlayerPrefs.GetInt("car0-tire"));

		G.OnClickPlate();
		// Plate 3 is paid for, saved and confirmed by a toast.
		plates.OnClickPlate(3);
		plates.OnClickUnlockBT();
		Assert.Equal(1, PlayerPrefs.GetInt("iap-plate3"));
		Assert.Equal(3, PlayerPrefs.GetInt("plate"));
		Assert.Equal("License plate unlocked !", G.textToast.text);
		// Plate 7 is unaffordable with what is left.
		plates.OnClickPlate(7);
		plates.OnClickUnlockBT();
		Assert.Equal("You have not enough Coins", G.textToast.text);
		Assert.Equal(0, PlayerPrefs.GetInt("iap-plate7"));

		G.OnClickMusic();
		// Music 2 spends the rest, and the coin text shows 0.
		radio.OnClickPlate(2);
		radio.OnClickUnlockBT();
		Assert.Equal(0, Config.COINS);
		Assert.Equal("0", G.textCoins.text);
		Assert.Equal(1, PlayerPrefs.GetInt("iap-musiccar2"));
		Assert.Equal(2, PlayerPrefs.GetInt("musiccar"));
		// Music 3 fails, and the saved track stays 2.
		radio.OnClickPlate(3);
		radio.OnClickUnlockBT();
		Assert.Equal("You have not enough Coins", G.textToast.text);
		Assert.Equal(0, PlayerPrefs.GetInt("iap-musiccar3"));
		Assert.Equal(2, PlayerPrefs.GetInt("musiccar"));

		// With UNLOCKALL, locked music 5 is picked and saved with no unlock button shown.
		Config.UNLOCKALL = true; // as the store's unlock-all grants it
		radio.OnClickPlate(5);
		Assert.False(radio.UnlockBT.activeSelf);
		Assert.Equal(5, PlayerPrefs.GetInt("musiccar"));
	}

	[Fact]
	public void TheCharacterChooserSlidesUnlocksAndTheChosenCharacterComesBack()
	{
		// 7000 coins; character 2 costs 6000.
		PlayerPrefs.SetInt("coins", 7000);
		Scenes.Load("Garage");
		// The first character is kept for comparison. The Character2 prefab's speed is set to 2
		// before the menu opens, so the character spawned later can be told apart by its speed.
		Character first = Config.MyCharacter;
		((GameObject)Resources.Load("character/Character2")).GetComponentInChildren<Character>(true).CharacterSpeed = 2f;
		// Opening sets the door animator's OpenDoor; the canvas appears within 2 s with the camera
		// at the character view.
		G.OnClickCharacter();
		CharacterMenu menu = G.CanvasCharacter.GetComponent<CharacterMenu>();
		Assert.True(menu.animDoor.GetBool("OpenDoor"));
		Assert.True(Until(() => G.CanvasCharacter.activeSelf, 2f));
		Assert.True(Vector3.Distance(G.CustumView_Character.position, G.transform.position) < 0.01f);
		// The elevator button is tinted red while the door moves and green after 1 s, with dot 0
		// lit.
		Color Button() => menu.buttonElevator.material.GetColor("_TintColor");
		Assert.Equal(Color.red, Button());
		Engine.Run(1f);
		Assert.Equal(Color.green, Button());
		Assert.Same(menu.pointOn, menu.allPoints[0].sprite);

		// The second slide click comes while the first is still moving and is ignored, so only
		// character 1 is reached. The dots switch, the door is Active, and the button turns green
		// after 1.1 s with material CharacterBody1.
		menu.OnClickSliderChar(1);
		menu.OnClickSliderChar(1);
		Assert.Equal(1, menu.currentChar);
		Assert.Same(menu.pointOn, menu.allPoints[1].sprite);
		Assert.Same(menu.pointOff, menu.allPoints[0].sprite);
		Assert.True(menu.animDoor.GetBool("Active"));
		Assert.Equal(Color.red, Button());
		Engine.Run(1.1f);
		Assert.Equal(Color.green, Button());
		Assert.Equal("CharacterBody1", menu.myCharR.sharedMaterial.name);

		// Character 2 is locked at 6000; unlocking leaves 1000 coins and sets char-2.
		menu.OnClickSliderChar(1);
		Engine.Run(1.1f);
		Assert.True(menu.CanvasCharLockedPrice.activeSelf);
		Assert.Equal("6000", menu.textPrice.text);
		menu.OnClickUnlock();
		Assert.False(menu.CanvasCharLockedPrice.activeSelf);
		Assert.Equal(1000, Config.COINS);
		Assert.Equal(1, PlayerPrefs.GetInt("char-2"));

		// Back saves char-id 2 and replaces Config.MyCharacter with a new character of speed 2.
		// The garage returns to "None" within 2 s with the canvas hidden.
		G.OnClickBackCharacter();
		Assert.Equal(2, PlayerPrefs.GetInt("char-id"));
		Assert.NotSame(first, Config.MyCharacter);
		Assert.Equal(2f, Config.MyCharacter.CharacterSpeed);
		Assert.True(Until(() => G.Step == "None", 2f));
		Assert.False(G.CanvasCharacter.activeSelf);
	}

	[Fact]
	public void ALockedCharacterWithoutCoinsIsNotChosen()
	{
		// 100 coins and char-id 1, so the menu opens on character 1.
		PlayerPrefs.SetInt("coins", 100);
		PlayerPrefs.SetInt("char-id", 1);
		Scenes.Load("Garage");
		G.OnClickCharacter();
		CharacterMenu menu = G.CanvasCharacter.GetComponent<CharacterMenu>();
		Assert.True(Until(() => G.CanvasCharacter.activeSelf, 2f));
		Assert.Equal(1, menu.currentChar);
		Assert.Same(menu.pointOn, menu.allPoints[1].sprite);
		// Sliding to 2 and unlocking fails with a toast: the price panel stays, coins stay 100 and
		// the flag stays 0. Back keeps char-id 1.
		menu.OnClickSliderChar(1);
		Engine.Run(1.1f);
		menu.OnClickUnlock();
		Assert.Equal("You have not enough Coins", G.textToast.text);
		Assert.True(menu.CanvasCharLockedPrice.activeSelf);
		Assert.Equal(100, Config.COINS);
		Assert.Equal(0, PlayerPrefs.GetInt("char-2"));
		G.OnClickBackCharacter();
		Assert.Equal(1, PlayerPrefs.GetInt("char-id"));
	}
}
