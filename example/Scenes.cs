/*
 * Builds each named scene by hand. Load empties the engine's scene and calls the builder for the
 * name, then broadcasts Awake to every active object before any Start. Builders create objects
 * with Make and Add and set script fields directly, and Controls fills a script's UI fields
 * through reflection. Garage and Stadium both call Account first, so each holds an Account object,
 * while the menu has none; an unknown name gives an empty scene that still gets both broadcasts.
 */
using System.Collections.Generic;
using UnityEngine;
using VELVADOR;

// The editor's part: each scene's objects and values as they would have been set up, then Awake and Start.
// The art is blank placeholders; the names, prices and codes are made up for this example.
public static class Scenes
{
	public static void Load (string name)
	{
		// The old objects are marked destroyed, and its pending Invoke calls and level request are
		// dropped, before building, so nothing from the previous scene runs in the new one.
		Engine.NewScene ();
		if (name == "Menu")
			Menu ();
		else if (name == "Garage")
			Garage ();
		else if (name == "Stadium")
			Stadium ();
		// Inactive objects, such as the car models and the building's Collapse, get neither Awake
		// nor Start here.
		Engine.Broadcast ("Awake");
		Engine.Broadcast ("Start");
	}

	static GameObject Make (string name, Transform parent)
	{
		GameObject go = new GameObject (name);
		go.transform.parent = parent;
		return go;
	}

	static T Add<T> (string name, Transform parent) where T : Component
	{
		return Make (name, parent).AddComponent<T> ();
	}

	// A control of the field's type for each field named, placed on the screen and set on the script
	static void Controls (MonoBehaviour script, Transform screen, params string[] fields)
	{
		foreach (string field in fields) {
			// GetField without binding flags finds public instance fields only; a misspelt name
			// gives null and fails with a null reference on the next line.
			System.Reflection.FieldInfo f = script.GetType ().GetField (field);
			// The new object is named after the field, so the field Credits becomes a child called
			// Credits under the given screen.
			f.SetValue (script, Make (field, screen).AddComponent (f.FieldType));
		}
	}

	static void Menu ()
	{
		Transform ui = Make ("UI Root", null).transform;
		GameObject play = Make ("Play", ui);
		LoadGarage load = play.AddComponent<LoadGarage> ();
		// Play carries both LoadGarage and its button, so "click Play" sends OnMouseDown to both
		// scripts.
		load.Play = play.AddComponent<dfButton> ();
		load.Loading = Add<dfSprite> ("Loading", ui);
		// Hidden from the start, so Screen leaves it out until a script shows it.
		load.Loading.IsVisible = false;
		load.Button = Add<AudioSource> ("ButtonSound", ui);
	}

	static void Account ()
	{
		Account account = Add<Account> ("Account", null);
		account.publicationCodes = new Account.Publication { PackageName = "com.example.stadium", InterstitialAndroid = "interstitial-id", Supersonic = "ad-app-key", houseAd = "house-ad-id" };
		account.PowerPerUpgrade = 10;
		account.TorquePerUpgrade = 20;
		account.GripPerUpgrade = 0.1f;
		account.NitroPerUpgrade = 100;
		account.PricePerPower = 5;
		account.PricePerTorque = 2;
		account.PricePerGrip = 100;
		account.PricePerNitro = 0.2f;
		// As the engine's loader gives it: the session's list is there and empty
		account.currentSession = new Account.Session { Levels = new List<int> () };
		string[] names = { "Rookie", "Brawler", "Titan" };
		int[] prices = { 0, 800, 1000000 };
		for (int i = 0; i < names.Length; i++) {
			GameObject model = Make (names[i] + "Model", null);
			model.SetActive (false);
			// Values grow with the index: Brawler (i = 1) gets power 120, torque 240, nitro 4500,
			// score multiplier 2 and price 800; every menu model starts inactive.
			account.Cars.Add (new Account.Car { Name = names[i], MenuModel = model, Logo = names[i].ToLower () + "_logo", StartPower = 100 + 20 * i, StartTorque = 200 + 40 * i, Grip = 1, Nitro = 4000 + 500 * i, scoreMultiplier = 1 + i, Price = prices[i] });
		}
	}

	static void Garage ()
	{
		Account ();
		Garage garage = Add<Garage> ("Garage", null);
		garage.garageCam = Add<Camera> ("GarageCamera", null);
		SpriteRenderer background = Add<SpriteRenderer> ("Background", null);
		background.sprite = new Sprite { bounds = new Bounds { size = new Vector3 (20.6f, 10.5f, 0) } };
		garage.GarageBackground = background.transform;
		garage.upgradeSound = Add<AudioSource> ("UpgradeSound", null);
		garage.buttonSound = Add<AudioSource> ("ButtonSound", null);
		garage.buySound = Add<AudioSource> ("BuySound", null);
		garage.HouseAd = Make ("HouseAd", null);

		Transform ui = Make ("UI Root", null).transform;
		// The order matters: GarageUI, LockedItems and UnlockedItems must be set by an earlier
		// call before their transforms serve as parents.
		Controls (garage, ui, "GarageUI", "LevelSelect", "ShopWindow", "GoToShop", "EarnMoney", "QuitScreen", "RateScreen", "EndGameScreen");
		Controls (garage, garage.GarageUI.transform, "Credits", "VehicleName", "VehicleLogo", "LockedItems", "UnlockedItems", "RaceButton", "ShopButton", "Facebook");
		Controls (garage, garage.LockedItems.transform, "Price");
		Controls (garage, garage.UnlockedItems.transform, "Power", "Torque", "Grip", "Nitro");
		// Power, Torque and Nitro each get Cost, Amount and Upgrade children, listed as, for
		// example, Torque/Upgrade; Grip gets none.
		foreach (dfProgressBar bar in new dfProgressBar[] { garage.Power, garage.Torque, garage.Nitro }) {
			Add<dfLabel> ("Cost", bar.transform);
			Add<dfLabel> ("Amount", bar.transform);
			Add<dfButton> ("Upgrade", bar.transform);
		}
		// These start hidden, and with them every control beneath them.
		foreach (dfControl hidden in new dfControl[] { garage.ShopWindow, garage.GoToShop, garage.RateScreen, garage.EndGameScreen, garage.Facebook })
			hidden.IsVisible = false;

		LevelSelect select = Add<LevelSelect> ("LevelSelectManager", null);
		for (int i = 1; i <= 5; i++)
			select.Levels.Add (new LevelSelect.Level { LevelName = "Level" + i, thisLevel = i, SpriteName = "level" + i + "_thumb", Difficulty = (i - 1) / 2, pointsForBasicFirstPlace = 1000, pointsPerDifficulty = 200, pointsPerPlacement = 300, Reward = 500 * i });
		for (int s = 0; s < 2; s++)
			select.Sessions.Add (new LevelSelect.Session { LevelName = "Session" + (s + 1), thisSession = s + 1, SpriteName = "session" + (s + 1) + "_thumb", Difficulty = s, Reward = 2000,
				session = new Account.Session { index = s, Levels = new List<int> { s + 1, s + 2, s + 3, s + 4 } },
				LevelUnlocks = new List<bool> { false, false, false, false }, Rewards = new List<int> { 100, 200, 300, 400 } });
		// Each later call parents its controls under a screen that this call creates.
		Controls (select, garage.LevelSelect.transform, "GameModeScreen", "CareerScreen", "ChampionshipScreen", "FreeRideScreen", "LoadingScreen");
		Controls (select, select.FreeRideScreen.transform, "PreviousLevelSprite", "CurrentLevelSprite", "NextLevelSprite", "LevelName", "LevelLocked", "LevelObjectives", "LevelPlayButton");
		Controls (select, select.CareerScreen.transform, "PreviousSessionSprite", "CurrentSessionSprite", "NextSessionSprite", "SessionName", "SessionLocked", "SessionObjectives", "SessionPlayButton",
			"SessionLevel1", "SessionLevel2", "SessionLevel3", "SessionLevel4", "Lock2", "Lock3", "Lock4", "SessionLevel1Name", "SessionLevel2Name", "SessionLevel3Name", "SessionLevel4Name",
			"Medal1", "Medal2", "Medal3", "Medal4", "RequirementFirst", "RequirementSecond", "RequirementThird", "BestScore", "UnlockRequirements");
		Controls (select, select.ChampionshipScreen.transform, "mediumChampionshipButton", "hardChampionshipButton", "mediumChampionshipLocked", "hardChampionshipLocked");
		select.UnlockRequirements.Text = "Win the level before this one";
		select.mediumChampionshipLocked.IsVisible = false;
		select.hardChampionshipLocked.IsVisible = false;
	}

	static void Stadium ()
	{
		Account ();
		GameManager manager = Add<GameManager> ("GameManager", null);
		manager.DeformablePoints = 50;
		Add<ScoreManager> ("ScoreManager", null);

		// The steering wheel, centred at (160, 160) in touch coordinates, and the joystick
		Transform ui = Make ("UI Root", null).transform;
		GameObject wheel = Make ("SteeringWheel", ui);
		Steering steering = wheel.AddComponent<Steering> ();
		steering.wheel = wheel.AddComponent<dfButton> ();
		// With Screen.height 720, the rect spans y 440 to 680 downward, centre 560, which is 720 -
		// 560 = 160 in touch coordinates, where y grows upward; the x centre is 40 + 120 = 160.
		steering.wheel.ScreenRect = new Rect (40, Screen.height - 280, 240, 240);
		GameObject stick = Make ("Joystick", ui);
		// HitTest adds the object's position, in screen fractions, to this inset, so at the origin
		// the joystick covers x 1050 to 1178 and y 60 to 188.
		stick.AddComponent<GUITexture> ().pixelInset = new Rect (1050, 60, 128, 128);
		Joystick joystick = stick.AddComponent<Joystick> ();

		GameObject car = Make ("Car", null);
		car.transform.localEulerAngles = new Vector3 (0, 30, 0);
		car.AddComponent<Rigidbody> ();
		CarControllerV2 controller = car.AddComponent<CarControllerV2> ();
		controller.steering = steering;
		controller.joystick = joystick;
		manager.playerController = controller;
		// These two colliders are direct children of Car, so "hit" sends OnTriggerEnter once for
		// each; the dent points' colliders sit under Body and are not used.
		Add<BoxCollider> ("CarCollider", car.transform).tag = "Car Collider";
		Add<BoxCollider> ("PlayerCollider", car.transform).tag = "Player";

		// The body's mesh and three dent points on its first corners
		MeshFilter body = Add<MeshFilter> ("Body", car.transform);
		DeformableCar deformable = body.gameObject.AddComponent<DeformableCar> ();
		Vector3[] corners = { new Vector3 (-1, 0, -2), new Vector3 (1, 0, -2), new Vector3 (-1, 1, 2), new Vector3 (1, 1, 2) };
		// The mesh keeps its own copy of corners, since Mesh.vertices clones on set.
		deformable.myMesh = body.sharedMesh = new Mesh { vertices = corners };
		// Point i sits on corner i and refers to vertex i; vertex 3 gets no point.
		for (int i = 0; i < 3; i++) {
			DeformableVertice point = Add<DeformableVertice> ("Point" + (i + 1), body.transform);
			point.transform.localPosition = corners[i];
			point.owner = body.gameObject;
			point.verticesIndex.Add (i);
			point.difference = new Vector3 (0, 0.2f, 0);
			point.gameObject.AddComponent<BoxCollider> ();
			deformable.vertices.Add (point.gameObject);
		}

		Transform wheelCollider = Make ("WheelFL", car.transform).transform;
		wheelCollider.localEulerAngles = new Vector3 (20, 10, 0);
		Add<FakeWheels> ("FakeWheelFL", car.transform).connection = wheelCollider;

		GameObject rider = Make ("Rider", car.transform);
		Animation clips = rider.AddComponent<Animation> ();
		AnimScript anim = rider.AddComponent<AnimScript> ();
		// The names added here, the names set on AnimScript and the names Screen reads must all
		// match.
		foreach (string clip in new string[] { "LeanLeft", "LeanRight", "Accelerate", "Decelerate" })
			clips.AddClip (new AnimationClip (), clip);
		anim.LeanLeftName = "LeanLeft";
		anim.LeanRightName = "LeanRight";
		anim.AccelerateName = "Accelerate";
		anim.DecelerateName = "Decelerate";
		anim.CarController = controller;

		// A building: its static object, and the collapse with two linked pieces and one left out
		GameObject building = Make ("Building", null);
		building.transform.localPosition = new Vector3 (0, 0, 40);
		building.AddComponent<BoxCollider> ();
		Construction construction = building.AddComponent<Construction> ();
		construction.turnModifier = 20;
		building.AddComponent<Destructible> ().Points = 500;
		construction.staticObjectStart = Make ("Static", building.transform);
		construction.animationObject = Make ("Collapse", building.transform);
		construction.animationObject.SetActive (false);
		PlayAnimation[] pieces = new PlayAnimation[3];
		for (int i = 0; i < 3; i++) {
			pieces[i] = Add<PlayAnimation> ("Piece" + (i + 1), construction.animationObject.transform);
			pieces[i].animator = pieces[i].gameObject.AddComponent<Animator> ();
			pieces[i].animator.enabled = false;
			pieces[i].animator.speed = 0;
			pieces[i].gameObject.AddComponent<BoxCollider> ();
			pieces[i].parentManager = construction;
		}
		pieces[1].connection = pieces[0];
		// Piece3 is deactivated beneath the inactive Collapse, so it stays hidden when Collapse is
		// shown, and Screen lists it as hidden.
		pieces[2].gameObject.SetActive (false);

		GameObject camera = Make ("Camera", null);
		camera.AddComponent<Camera> ();
		camera.AddComponent<Rigidbody> ();
		camera.AddComponent<MouseLook> ();
	}
}
