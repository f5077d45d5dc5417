/*
 * Runs the Stadium scene through scripted commands (speed, hit, touch, mouse, axis, wait, frame)
 * and checks the state that components expose afterwards. The constructor loads the scene with
 * Money 300 and RateCounter 1, which the first test reads back through the singletons. The tests
 * check the building collapse, dent points, steering wheel, joystick, car inputs, rider clips,
 * mouse look and fake wheels through active flags, enabled Animators, euler angles, score and
 * counters. Within a test, the order of Game.Run calls matters, because each command acts on the
 * state the earlier ones left behind.
 */
using UnityEngine;
using VELVADOR;
using Xunit;

public class StadiumTests : SceneTest
{
	public StadiumTests ()
	{
		// xUnit builds a new instance for every Fact and every InlineData case, so each test
		// starts its own scene and none sees another's hits, score or input.
		Start ("Stadium", "Money", 300, "RateCounter", 1);
	}

	/// <summary>
	/// A piece counts as playing only while its Animator component is enabled; a piece whose
	/// Animator was never switched on reads false.
	/// </summary>
	static bool Playing (string piece)
	{
		return Named (piece).GetComponent<Animator> ().enabled;
	}

	[Fact]
	public void TheGameManagerStartsTheAccountAndAccountStartStandsAside ()
	{
		// Both singleton fields must be the very objects found in the scene, so no second
		// GameManager or Account exists.
		Assert.Same (Find<GameManager> (), GameManager.instance);
		Assert.Same (Find<Account> (), Account.instance);
		Assert.Equal (300, Account.instance.Money);
		Assert.Equal (1, PlayerPrefs.GetInt ("RateCounter"));
	}

	[Fact]
	public void AHitAtSpeedCollapsesTheBuilding ()
	{
		Game.Run ("speed 7");
		Game.Run ("hit Building");
		Construction c = Find<Construction> ();
		// The car's yaw 30 reversed, plus turnModifier 20: -130
		Assert.Equal (230, c.transform.eulerAngles.y, 2);
		// The collapse swaps the static model for the animation object.
		Assert.False (c.staticObjectStart.activeSelf);
		Assert.True (c.animationObject.activeSelf && Playing ("Piece1") && Playing ("Piece2"));
		// Piece3 must stay idle, so the collapse does not start every piece.
		Assert.False (Playing ("Piece3"));
		Assert.Equal (500, ScoreManager.instance.Score);
		// The building, Piece1 and Piece2, each once though Piece2 links Piece1
		Assert.Equal (3, GameManager.instance.SpecialDestructions);
	}

	[Fact]
	public void ASlowHitLeavesTheBuildingStandingForALaterFastOne ()
	{
		// 6.9 is just below the speed 7 that collapses the building in the previous test, so the
		// threshold lies between them, and a slow hit must not use up the later collapse.
		Game.Run ("speed 6.9");
		Game.Run ("hit Building");
		Assert.True (Named ("Static").activeSelf);
		Game.Run ("speed 7");
		Game.Run ("hit Building");
		Assert.False (Named ("Static").activeSelf);
	}

	[Fact]
	public void OnlyTheCarColliderCollapsesTheBuilding ()
	{
		Game.Run ("speed 10");
		// A trigger from PlayerCollider, sent directly even at speed 10, must leave the building
		// standing.
		Engine.Send (Named ("Building"), "OnTriggerEnter", Named ("PlayerCollider").GetComponent<Collider> ());
		Assert.True (Named ("Static").activeSelf);
	}

	[Theory]
	[InlineData (true, true)]
	[InlineData (false, false)]
	public void RecordingOrADisabledBuildingIgnoresHits (bool record, bool enabled)
	{
		Construction c = Find<Construction> ();
		c.Record = record;
		c.enabled = enabled;
		Game.Run ("speed 10");
		Game.Run ("hit Building");
		Assert.True (c.staticObjectStart.activeSelf);
	}

	[Fact]
	public void ABuildingCollapsesOnceAndIsRemoved7Point5SecondsLater ()
	{
		Game.Run ("speed 10");
		Game.Run ("hit Building");
		// The repeated hit must add no score, so the 500 comes from the single collapse.
		Game.Run ("hit Building");
		Assert.Equal (500, ScoreManager.instance.Score);
		// At 7.4 seconds the building still exists; 0.2 more passes 7.5, and then both the
		// building and Piece1 are gone.
		Game.Run ("wait 7.4");
		Assert.Contains (Named ("Building"), Engine.scene);
		Game.Run ("wait 0.2");
		Assert.DoesNotContain (Engine.scene, g => g.name == "Building" || g.name == "Piece1");
	}

	[Fact]
	public void APlayerTouchPlaysAPieceOnceFacingTheCarAfterItsLinkedPiece ()
	{
		// Activating Collapse by hand lets Piece2 be hit without first collapsing the building.
		Named ("Collapse").SetActive (true);
		Game.Run ("hit Piece2");
		Game.Run ("hit Piece2");
		Assert.True (Playing ("Piece1") && Playing ("Piece2"));
		Assert.Equal (1, Named ("Piece2").GetComponent<Animator> ().speed);
		Assert.Equal (210, Named ("Piece2").transform.eulerAngles.y, 2);
		// Two destructions, Piece2 and its linked Piece1; the repeated hit adds none.
		Assert.Equal (2, GameManager.instance.SpecialDestructions);
	}

	[Fact]
	public void ADentPointDentsItsVertexOnceAndScores ()
	{
		Collider car = Named ("CarCollider").GetComponent<Collider> ();
		// After the first dent, Point1 moves to (5, 5, 5) and is triggered again; the vertex must
		// still hold the first dent.
		Engine.Send (Named ("Point1"), "OnTriggerEnter", car);
		Named ("Point1").transform.localPosition = new Vector3 (5, 5, 5);
		Engine.Send (Named ("Point1"), "OnTriggerEnter", car);
		// (-1, 0, -2) less 0.2 up in the world, in the rotated body's own space
		Vector3 v = Find<DeformableCar> ().myMesh.vertices[0];
		Assert.Equal (new[] { -1, -0.2f, -2 }, new[] { v.x, v.y, v.z }, new Near ());
		// The first dent switches off the point's collider and scores 50.
		Assert.False (Named ("Point1").GetComponent<BoxCollider> ().enabled);
		Assert.Equal (50, ScoreManager.instance.Score);
	}

	[Fact]
	public void ReformMeshWritesDeformedPointsIntoTheirVertices ()
	{
		DeformableCar body = Find<DeformableCar> ();
		DeformableVertice point = Named ("Point2").GetComponent<DeformableVertice> ();
		// Only a point flagged deformed is written: Point2's local y of 0.5 must land in vertex 1
		// while vertex 0 keeps y 0.
		point.deformed = true;
		point.transform.localPosition = new Vector3 (1, 0.5f, -2);
		// ReformMesh must pass over a null entry in vertices and finish.
		body.vertices.Add (null);
		body.ReformMesh ();
		Assert.Equal (new[] { 0.5f, 0 }, new[] { body.myMesh.vertices[1].y, body.myMesh.vertices[0].y }, new Near ());
	}

	[Fact]
	public void DraggingTheWheelTurnsItAndLetGoItReturnsToCentre ()
	{
		Steering s = Find<Steering> ();
		Game.Run ("touch 600 600 Began 1");
		Game.Run ("frame");
		Game.Run ("touch 160 250 Began");
		Game.Run ("frame");
		Game.Run ("touch 250 160 Moved");
		Game.Run ("frame");
		// Dragging from (160, 250) to (250, 160) gives -90, which the wheel's z shows as 270, the
		// same angle wrapped into 0 to 360.
		Assert.Equal (-90, s.GetAngle (), 2);
		Assert.Equal (270, s.wheel.transform.eulerAngles.z, 2);
		Game.Run ("touch 250 160 Ended");
		Game.Run ("frame 2");
		// Two frames after release the wheel has come back 200/60, about 3.33 degrees, toward
		// centre.
		Assert.Equal (-90 + 200 / 60f, s.GetAngle (), 2);
	}

	[Fact]
	public void TheWheelIsClampedAndADisabledWheelDoesNothing ()
	{
		Steering s = Find<Steering> ();
		// The drag to (70, 160) would pass 45, so the angle is clamped to exactly 45.
		s.maximumAngle = 45;
		Game.Run ("touch 160 250 Began");
		Game.Run ("frame");
		Game.Run ("touch 70 160 Moved");
		Game.Run ("frame");
		Assert.Equal (45, s.GetAngle (), 2);
		// Once disabled, 60 more frames of dragging leave the angle at 45: neither the drag nor
		// the return runs.
		s.wheel.Disable ();
		Game.Run ("touch 250 160 Moved");
		Game.Run ("frame 60");
		Assert.Equal (45, s.GetAngle (), 2);
	}

	[Fact]
	public void TheMouseLatchesTheStickWithinReachAndReleasesIt ()
	{
		Joystick j = Find<Joystick> ();
		// A press at (600, 300) is out of the stick's reach, so the normals stay zero.
		Game.Run ("mouse 600 300 down");
		Game.Run ("frame");
		Assert.Equal (0, j.JoystickNormals.magnitude);
		Game.Run ("mouse 1114 149 down");
		Game.Run ("frame");
		Assert.Equal (0.5f, j.JoystickNormals.y, 3);
		// Holding and moving gives x 1, y 0 and an inset x of 1100.
		Game.Run ("mouse 1214 124");
		Game.Run ("frame");
		Assert.Equal (new float[] { 1, 0, 1100 }, new[] { j.JoystickNormals.x, j.JoystickNormals.y, j.GetComponent<GUITexture> ().pixelInset.x }, new Near ());
		// One frame after release, x eases from 1 to 0.9 and the inset x from 1100 to 1050.
		Game.Run ("mouse 1214 124 up");
		Game.Run ("frame");
		Assert.Equal (new[] { 0.9f, 1050 }, new[] { j.JoystickNormals.x, j.GetComponent<GUITexture> ().pixelInset.x }, new Near ());
	}

	[Fact]
	public void OnAndroidATouchOverTheStickDrivesItUntilItEnds ()
	{
		// The Android platform switches the stick to touches: finger 2 over the stick drives it,
		// and finger 1 elsewhere does not.
		Application.platform = RuntimePlatform.Android;
		Joystick j = Find<Joystick> ();
		Game.Run ("touch 600 300 Began 1");
		Game.Run ("touch 1114 124 Began 2");
		Game.Run ("frame");
		Game.Run ("touch 1114 174 Moved 2");
		Game.Run ("frame");
		Assert.Equal (1, j.JoystickNormals.y, 3);
		// Release gives 0.9 and the next frame 0.81, so each frame scales y by 0.9.
		Game.Run ("touch 1114 174 Ended 2");
		Game.Run ("frame");
		Assert.Equal (0.9f, j.JoystickNormals.y, 3);
		// Finger 1 still touches elsewhere: the released stick keeps easing back
		Game.Run ("frame");
		Assert.Equal (0.81f, j.JoystickNormals.y, 3);
	}

	[Fact]
	public void CarInputsFollowTheWheelTheStickAndTheRigidbody ()
	{
		CarControllerV2 car = GameManager.instance.playerController;
		Game.Run ("touch 160 250 Began");
		Game.Run ("frame");
		Game.Run ("touch 70 160 Moved");
		Game.Run ("mouse 1114 149 down");
		// Speed 10 reads back as Speed 36, which matches 10 times 3.6.
		Game.Run ("speed 10");
		Game.Run ("frame");
		// The wheel a quarter turn left of 500
		Assert.Equal (new[] { -0.18f, 0.5f, 36 }, new[] { car.steerInput, car.motorInput, car.Speed }, new Near ());
	}

	[Fact]
	public void RiderClipsAreScrubbedByTheInputs ()
	{
		Animation clips = Named ("Rider").GetComponent<Animation> ();
		// The lean clips sit on layer 10, above the accelerate and decelerate clips on layer 1.
		Assert.Equal (new[] { 10, 10, 1, 1 }, new[] { clips["LeanLeft"].layer, clips["LeanRight"].layer, clips["Accelerate"].layer, clips["Decelerate"].layer });
		Assert.True (clips["Decelerate"].enabled && clips["Decelerate"].weight == 1 && clips["Decelerate"].wrapMode == WrapMode.ClampForever);
		CarControllerV2 car = GameManager.instance.playerController;
		// Disabling the controller keeps it from overwriting the inputs set by hand below.
		car.enabled = false;
		car.steerInput = -0.5f;
		car.motorInput = 0.25f;
		Game.Run ("frame");
		Assert.Equal (new[] { 0.5f, -0.5f, 0.25f, -0.25f }, new[] { clips["LeanLeft"].normalizedTime, clips["LeanRight"].normalizedTime, clips["Accelerate"].normalizedTime, clips["Decelerate"].normalizedTime });
		// With no controller, the clips keep their last times, so steerInput 1 leaves LeanLeft at
		// 0.5.
		Find<AnimScript> ().CarController = null;
		car.steerInput = 1;
		Game.Run ("frame");
		Assert.Equal (0.5f, clips["LeanLeft"].normalizedTime);
	}

	[Fact]
	public void MouseLookTurnsByItsAxesAndClampsThePitch ()
	{
		MouseLook look = Find<MouseLook> ();
		Assert.True (look.rigidbody.freezeRotation);
		// Mouse X 1 gives a yaw of 15; Mouse Y 10 stops at a pitch of 300, that is -60, so the
		// pitch is clamped.
		Game.Run ("axis Mouse_X 1");
		Game.Run ("axis Mouse_Y 10");
		Game.Run ("frame");
		Vector3 e = look.transform.localEulerAngles;
		Assert.Equal (new float[] { 300, 15, 0 }, new[] { e.x, e.y, e.z }, new Near ());
		look.transform.localEulerAngles = new Vector3 (0, 0, 0);
		// In MouseX mode only the yaw turns, to 15, and the pitch stays 0.
		look.axes = MouseLook.RotationAxes.MouseX;
		Game.Run ("frame");
		Assert.Equal (new float[] { 0, 15 }, new[] { look.transform.localEulerAngles.x, look.transform.localEulerAngles.y }, new Near ());
		// In MouseY mode, Mouse Y -1 moves the pitch to 315 while the yaw stays 15.
		look.axes = MouseLook.RotationAxes.MouseY;
		Game.Run ("axis Mouse_Y -1");
		Game.Run ("frame");
		Assert.Equal (new float[] { 315, 15 }, new[] { look.transform.localEulerAngles.x, look.transform.localEulerAngles.y }, new Near ());
	}

	[Fact]
	public void FakeWheelsCopyTheirWheelWithXNegated ()
	{
		// After one frame, FakeWheelFL reads (340, 10, 0): its x of 340 is -20 wrapped.
		Game.Run ("frame");
		Vector3 e = Named ("FakeWheelFL").transform.localEulerAngles;
		Assert.Equal (new float[] { 340, 10, 0 }, new[] { e.x, e.y, e.z }, new Near ());
	}
}
