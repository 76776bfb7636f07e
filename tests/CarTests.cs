/*
 * Drives the player's car in the FreeFlight scene frame by frame and checks its behaviour. The
 * checks cover speed and boost limits, parts torn off by hard hits and put back by repair, the
 * upward help when wheels leave the ground, and self-righting. They also cover moving platforms,
 * triggers that move the camera, push the car back or drown it, and getting the character out and
 * back in. Every test starts with Drive, which loads the scene, waits for control and points the
 * car along world +x. Collisions and triggers are delivered by SendMessage, so each test chooses
 * exactly which collider touches which.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class CarTests : World
{
	/// <summary>
	/// These properties re-read Config.MyPlayer on every use, so they always refer to the car of
	/// the scene loaded last.
	/// </summary>
	static CarPhysics Car => Config.MyPlayer;
	static Rigidbody Body => Car.GetComponent<Rigidbody>();
	static CameraMove Cam => Camera.main.GetComponent<CameraMove>();
	/// <summary>
	/// True while the car's SpeedTrail particles emit; the tests use it as the sign that the boost
	/// effect is showing.
	/// </summary>
	static bool Trail => Car.transform.Find("SpeedTrail").GetComponent<ParticleSystem>().emission.enabled;
	/// <summary>
	/// Counts destroyed parts over both sides, so the difference before and after a hit tells how
	/// many came off.
	/// </summary>
	static int Lost => Car.destructRight.Concat(Car.destructLeft).Count(d => d.isDestroyed);

	static void Drive()
	{
		Scenes.Load("FreeFlight");
		// The scene must reach step 1 with the control panel active before any input is fed;
		// otherwise the test fails here.
		Assert.True(Until(() => Config.Step == 1 && Config.AllControl.activeSelf));
		// A yaw of 90° points the car along +x; the righting check at the end of the first test
		// expects this heading back.
		Car.transform.rotation = Quaternion.Euler(0f, 90f, 0f);
		// A short run lets the new rotation settle before the test acts.
		Engine.Run(0.1f);
	}

	static Collider Thing(string tag, int layer = 0, Transform parent = null)
	{
		// The object is named after its tag; layer 0 by default is the ordinary layer, and the
		// BoxCollider returned is what the car's handlers receive.
		GameObject go = Scenes.Go(tag, parent);
		go.tag = tag;
		go.layer = layer;
		return go.AddComponent<BoxCollider>();
	}

	static int Hits(Collider with, Vector3 side, int times = 1)
	{
		int before = Lost;
		// Each hit is a collision at the car's position offset by side, built with the car's
		// forward vector scaled by -40; the result is the number of parts lost over all hits, so 0
		// means every hit was ignored.
		for (int i = 0; i < times; i++) Car.SendMessage("OnCollisionEnter", new Collision(with, Car.transform.position + side, Car.transform.forward * -40f));
		return Lost - before;
	}

	// Utils.nbRandom decides: a hard hit every 2.1 s until a part comes off.
	static bool TearOff(Collider wall, Vector3 side)
	{
		// Gives up after 30 tries, about 63 s of game time, and returns true as soon as one hit
		// detaches exactly one part.
		for (int i = 0; i < 30; i++, Engine.Run(2.1f))
			if (Hits(wall, side) == 1) return true;
		return false;
	}

	[Fact]
	public void TheCarRunsToItsLimitsTearsOffPartsIsRepairedHelpedUpAndRighted()
	{
		Drive();
		RCC_CarControllerV3 rcc = Car.RCCController;
		ManageDialog ui = Config.MyManageDialog;
		Assert.True(ui.GetOutCar.activeSelf);
		// Full throttle for one second.
		Input.SetAxis("Vertical", 1f);
		Engine.Run(1f);
		// Speed must match the velocity's component along the car's forward axis to 3 decimals, so
		// it is signed.
		Assert.Equal(Vector3.Dot(Body.velocity, Car.transform.forward), Car.Speed, 3);
		// While moving, the get-out button is hidden and there is no trail without boost.
		Assert.True(Car.Speed > 5f && !Trail && !ui.GetOutCar.activeSelf);

		// One frame after boost starts, the current top speed has only begun to rise, sitting
		// between 160.1 and 161.
		Car.InputNos(true);
		Engine.Frame();
		Assert.InRange(rcc.maximumBrideSpeedCurrent, 160.1f, 161f);
		Assert.True(Until(() => Trail));
		// Speed × 3.6 converts m/s to km/h; boost must carry the car past 160 × 1.35 × 0.85 =
		// 183.6 km/h.
		Assert.True(Car.Speed * 3.6f > 160f * 1.35f * 0.85f);
		// Quality -1 turns the trail off even while boost runs; quality 0 restores it.
		Config.Quality = -1;
		Engine.Frame();
		Assert.False(Trail);
		Config.Quality = 0;
		// With a custom limit of 120, the top speed is still easing down after 1 s (between 130
		// and 200) and has settled at 120 after 15 s, with the car at most 120.5 km/h and no
		// trail.
		Car.SetCustomMaxspeed(120f);
		Engine.Run(1f);
		Assert.InRange(rcc.maximumBrideSpeedCurrent, 130f, 200f);
		Engine.Run(15f);
		Assert.Equal(120f, rcc.maximumBrideSpeedCurrent, 0);
		Assert.True(Car.Speed * 3.6f <= 120.5f && !Trail);
		// With boost again, the top speed climbs to 162 even from the custom 120 limit.
		Car.InputNos(true);
		Engine.Run(15f);
		Assert.Equal(162f, rcc.maximumBrideSpeedCurrent, 0);

		Collider wall = null;
		Engine.Build(() => wall = Thing("Wall"));
		// Local positions are recorded before any impact, in destructRight order, so the repaired
		// part can be checked against its own home.
		Vector3[] homes = Car.destructRight.Select(d => d.transform.localPosition).ToArray();
		Assert.True(TearOff(wall, Car.transform.right));
		DestructableCarPart part = Car.destructRight.Single(d => d.isDestroyed);
		// A torn-off part is unparented, moved to layer 8 and given its own Rigidbody.
		Assert.True(part.transform.parent == null && part.gameObject.layer == 8 && part.GetComponent<Rigidbody>());
		// Repair undoes all three: it clears isDestroyed, removes the Rigidbody, sets layer 0,
		// reparents to the car and restores the recorded local position.
		Car.ResetAndRepare();
		Assert.False(part.isDestroyed || part.GetComponent<Rigidbody>() || part.gameObject.layer != 0);
		Assert.Same(Car.transform, part.transform.parent);
		Assert.Equal(homes[System.Array.IndexOf(Car.destructRight, part)], part.transform.localPosition);

		Input.SetAxis("Vertical", 0f);
		Body.velocity = Vector3.zero;
		// Lifting both left wheels off the ground while stopped makes the car count as airborne.
		rcc.FrontLeftWheelCollider.wheelCollider.isGrounded = rcc.RearLeftWheelCollider.wheelCollider.isGrounded = false;
		Engine.Run(0.5f);
		Assert.False(Car.isGrounded || ui.GetOutCar.activeSelf);
		// An upward velocity of 1.5 to 2.5 after half a second shows the help pushing the car up,
		// and get-out stays hidden meanwhile.
		Assert.InRange(Body.velocity.y, 1.5f, 2.5f);
		Collider dontAllege = null;
		Engine.Build(() => dontAllege = Thing("DontAllege"));
		// After a DontAllege trigger the vertical speed must not grow any more, so that trigger
		// stops the help.
		Car.SendMessage("OnTriggerEnter", dontAllege);
		float vy = Body.velocity.y;
		Engine.Run(0.5f);
		Assert.True(Body.velocity.y <= vy);
		// Grounding the wheels and stopping brings the get-out button back on the next frame.
		rcc.FrontLeftWheelCollider.wheelCollider.isGrounded = rcc.RearLeftWheelCollider.wheelCollider.isGrounded = true;
		Body.velocity = Vector3.zero;
		Engine.Frame();
		Assert.True(ui.GetOutCar.activeSelf);

		// Rolled 180°, the car is still upside down after 4.8 s and upright within the next 0.5 s,
		// lifted 2 units (to one decimal) and still facing +x.
		Car.transform.rotation = Quaternion.Euler(0f, 90f, 180f);
		float y = Car.transform.position.y;
		Engine.Run(4.8f);
		Assert.True(Car.transform.up.y < 0f);
		Engine.Run(0.5f);
		Assert.True(Car.transform.up.y > 0.99f);
		Assert.Equal(y + 2f, Car.transform.position.y, 1);
		Assert.True(Car.transform.forward.x > 0.99f);
	}

	[Fact]
	public void AHardHitTearsAPartFromTheStruckSideAtMostOnceInTwoSeconds()
	{
		Drive();
		Collider wall = null, soft = null, raised = null;
		Engine.Build(() =>
		{
			wall = Thing("Wall");
			soft = Thing("NoDamage");
			raised = Thing("Wall", 12);
		});
		Input.SetAxis("Vertical", 1f);
		Engine.Run(1f);
		// At the speed reached after 1 s of throttle, 20 hits on the left side tear nothing off.
		Assert.Equal(0, Hits(wall, -Car.transform.right, 20));
		// Eight more seconds bring the car above 120 km/h; NoDamage objects and a Wall on layer 12
		// still cost nothing.
		Engine.Run(8f);
		Assert.True(Car.Speed * 3.6f > 120f);
		Assert.Equal(0, Hits(soft, -Car.transform.right, 20) + Hits(raised, -Car.transform.right, 20));
		// The destruct wait is still 0, so the ignored hits did not start it.
		Assert.Equal(0f, Car.WaitUntilNextDestruct);
		Assert.True(TearOff(wall, -Car.transform.right));
		// Right after a part comes off, 20 further hits remove nothing; exactly one left part and
		// no right part is lost.
		Assert.Equal(0, Hits(wall, -Car.transform.right, 20));
		Assert.Single(Car.destructLeft, d => d.isDestroyed);
		Assert.DoesNotContain(Car.destructRight, d => d.isDestroyed);
	}

	[Fact]
	public void PlatformsCarryTheCarTriggersDetachTheCameraPushItBackAndDrownIt()
	{
		Drive();
		Transform platform = null, car = Car.transform;
		Collider[] moving = null;
		// top is the Roof collider and body the car's own collider; the water checks tell them
		// apart.
		Collider water = null, tunnel = null, top = car.Find("Roof").GetComponent<Collider>(), body = Car.GetComponent<Collider>();
		DecrocheCam decroche = null;
		RepousseLimite limit = null;
		Engine.Build(() =>
		{
			platform = Scenes.Go("Platform").transform;
			// Two Moving colliders share one platform, so entering and leaving can be counted.
			moving = new[] { Thing("Moving", 0, platform), Thing("Moving", 0, platform) };
			decroche = Thing("DecrocheCam").gameObject.AddComponent<DecrocheCam>();
			decroche.DecrochePos = Scenes.Go("At", null, new Vector3(0f, 5f, -10f)).transform;
			decroche.SlowMotion = true;
			limit = Thing("Limit").gameObject.AddComponent<RepousseLimite>();
			limit.X = -1;
			limit.force = 50f;
			water = Thing("Water");
			water.gameObject.AddComponent<WaterTop>();
			tunnel = Thing("Tunnel", 0, water.transform);
			tunnel.gameObject.AddComponent<WaterExcept>();
		});

		// Repair leaves the car with no parent even after it entered both platform triggers.
		foreach (Collider m in moving) Car.SendMessage("OnTriggerEnter", m);
		Car.ResetAndRepare();
		Assert.Null(car.parent);
		// After leaving and re-entering, moving the platform 5 along z carries the car exactly 5
		// along z in one frame.
		foreach (Collider m in moving) Car.SendMessage("OnTriggerExit", m);
		foreach (Collider m in moving) Car.SendMessage("OnTriggerEnter", m);
		Vector3 from = car.position;
		platform.position += new Vector3(0f, 0f, 5f);
		Engine.Frame();
		Assert.Equal(from + new Vector3(0f, 0f, 5f), car.position);
		// Leaving one of the two triggers keeps the car on the platform; only leaving the last one
		// detaches it.
		Car.SendMessage("OnTriggerExit", moving[0]);
		Assert.Same(platform, car.parent);
		Car.SendMessage("OnTriggerExit", moving[1]);
		Assert.Null(car.parent);

		// The limit ignores the character's collider, so speed stays 0. It pushes the car body
		// back to a speed of -1 with X -1 and force 50, and within half a second that fades to
		// between -1 and 0.
		limit.SendMessage("OnTriggerStay", Config.MyCharacter.GetComponent<Collider>());
		Engine.Frame();
		Assert.Equal(0f, Car.Speed, 3);
		limit.SendMessage("OnTriggerStay", body);
		Engine.Frame();
		Assert.Equal(-1f, Car.Speed, 1);
		Engine.Run(0.5f);
		Assert.InRange(Car.Speed, -1f, 0f);

		// The DecrocheCam trigger sets the field of view to 40 at once. With SlowMotion, time
		// scale drops below 0.8 and the camera moves to DecrochePos (y 5, z -10). After 4 s the
		// time scale and field of view are back at 1 and 60.
		Car.SendMessage("OnTriggerEnter", decroche.GetComponent<Collider>());
		Assert.Equal(40f, Camera.main.fieldOfView);
		Engine.Run(0.5f);
		Assert.True(Time.timeScale < 0.8f);
		Assert.Equal(new Vector2(5f, -10f), new Vector2(Cam.transform.position.y, Cam.transform.position.z));
		Engine.Run(4f);
		Assert.Equal(1f, Time.timeScale);
		Assert.Equal(60f, Camera.main.fieldOfView);

		// While the body is inside the Tunnel (a WaterExcept under the water), the roof entering
		// water does not drown the car. The body entering alone does not either. Only the roof
		// entering outside the tunnel reaches step 6 and turns gravity off.
		tunnel.SendMessage("OnTriggerEnter", body);
		water.SendMessage("OnTriggerEnter", top);
		Assert.Equal(1, Config.Step);
		tunnel.SendMessage("OnTriggerExit", body);
		water.SendMessage("OnTriggerEnter", body);
		Assert.Equal(1, Config.Step);
		water.SendMessage("OnTriggerEnter", top);
		Assert.Equal(6, Config.Step);
		Assert.False(Body.useGravity);
	}

	static void Follows(float distance, Vector3 at)
	{
		// The goal distance must equal the given default exactly, and the camera must look at the
		// point within 2°.
		Assert.Equal(distance, Cam.goalDistance);
		Assert.True(Vector3.Angle(Cam.transform.forward, at - Cam.transform.position) < 2f);
	}

	[Fact]
	public void TheCharacterGetsOutWalksBackGetsInAndTheCameraFollowsEachBody()
	{
		Drive();
		ManageDialog ui = Config.MyManageDialog;
		Character walker = Config.MyCharacter;
		// After 3 s of settling, the camera follows the car at its default distance, aimed
		// CAR_VectorUP above it.
		Engine.Run(3f);
		Follows(Cam.CAR_DistanceDefault, Car.transform.position + Vector3.up * Cam.CAR_VectorUP);

		// Getting out hides the controls until step 5, within 3 s. Then the character is in
		// control, back under its original parent, and only get-in is offered.
		ui.OnClickGetOutCar();
		Assert.False(Config.AllControl.activeSelf);
		Assert.True(Until(() => Config.Step == 5, 3f));
		Assert.Equal(Config.PlayerControlEnum.Character, Config.PlayerControl);
		Assert.True(walker.canControl && Config.AllControl.activeSelf && Config.MyGUI.CHAR_Control.activeSelf);
		Assert.Same(walker.originalParent, walker.transform.parent);
		Assert.True(ui.GetInCar.activeSelf && !ui.GetOutCar.activeSelf);
		Input.SetAxis("Vertical", 1f);
		Engine.Run(1f);
		Input.SetAxis("Vertical", 0f);
		Engine.Run(3f);
		Follows(Cam.CHAR_DistanceDefault, walker.transform.position + Vector3.up * Cam.CHAR_VectorUP);

		// The door position is read before getting in; by interaction step 2 the walker must be
		// within 0.3 of it with the interaction sound playing.
		Vector3 door = Car.interactionCar.interactionStartCollider.transform.position;
		ui.OnClickGetInCar();
		Assert.False(Config.AllControl.activeSelf || ui.GetInCar.activeSelf);
		Assert.True(Until(() => walker.interaction.interactionStep == 2, 5f));
		Assert.True(Vector3.Distance(walker.transform.position, door) < 0.3f);
		Assert.True(walker.interaction.audioInteraction.isPlaying);
		// Step 1 comes within 2 more seconds: the character sits in the car's seat transform and
		// control returns to the car.
		Assert.True(Until(() => Config.Step == 1, 2f));
		Assert.Same(Car.interactionCar.seat, walker.transform.parent);
		Assert.True(Config.PlayerControl == Config.PlayerControlEnum.Car && Config.AllControl.activeSelf);
		Input.SetAxis("Vertical", 1f);
		Engine.Run(1f);
		Assert.True(Car.Speed > 5f);

		// The DeadZone trigger makes the player a ragdoll at once, and the camera then follows the
		// ragdoll's hips.
		Car.SendMessage("OnTriggerEnter", GameObject.Find("DeadZone").GetComponent<Collider>());
		Assert.Equal(Config.PlayerControlEnum.Ragdoll, Config.PlayerControl);
		Engine.Run(1f);
		Follows(Cam.RAG_DistanceDefault, walker.ragdoll.Hips.position);
	}

	[Fact]
	public void GettingInNeedsTheCarsZone()
	{
		Drive();
		ManageDialog ui = Config.MyManageDialog;
		ui.OnClickGetOutCar();
		Assert.True(Until(() => Config.Step == 5 && ui.GetInCar.activeSelf, 3f));
		Input.SetAxis("Vertical", 1f);
		// Walking forward until get-in disappears takes the character out of the car's zone.
		Assert.True(Until(() => !ui.GetInCar.activeSelf, 5f));
		Input.SetAxis("Vertical", 0f);
		Assert.False(Car.interactionCar.characterInZone);
		// The click is then ignored: after 3 s the interaction step is still 0 and control is
		// still with the character.
		ui.OnClickGetInCar();
		Engine.Run(3f);
		Assert.Equal(0, Config.MyCharacter.interaction.interactionStep);
		Assert.Equal(Config.PlayerControlEnum.Character, Config.PlayerControl);
	}
}
