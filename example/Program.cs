/*
 * Drives a game scene from text commands. Main fixes the culture, starts a run at the menu, then
 * passes each input line to Game.Run and prints either the resulting screen or the exception's
 * message. Run turns a command into engine input (keys, touches, mouse, axes, velocity) or into a
 * message sent through Engine. It then builds any scene the scripts asked for and returns Screen.
 * Screen prints only the log entries added since its last call, tracked by logShown, then every
 * shown control and, in a scene with a GameManager, the race state.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;

// The engine's part: runs the game from its menu, reads one command a line and prints what the screen shows.
public static class Program
{
	public static void Main ()
	{
		// Setting both the current and the default thread culture to en-US makes the game's own
		// formatting, such as the F1 and F2 numbers in Screen, use a dot as the decimal separator
		// on any host locale.
		CultureInfo.DefaultThreadCurrentCulture = CultureInfo.CurrentCulture = new CultureInfo ("en-US");
		Game.New ("Menu", "playerprefs.txt");
		// The first screen is printed before any command, so the log entries from the menu's Awake
		// and Start appear here.
		Console.Write (Game.Screen ());
		string line;
		// ReadLine returns null at the end of input, which ends the run.
		while ((line = Console.ReadLine ()) != null) {
			Console.WriteLine ("$ " + line);
			// A failing command, such as an unknown name or a bad number, prints its message and
			// the loop goes on; whatever the command changed before it failed stays changed.
			try {
				Console.Write (Game.Run (line));
			} catch (Exception e) {
				Console.WriteLine ("error: " + e.Message);
			}
		}
	}
}

public static class Game
{
	/// <summary>
	/// Index into Engine.log of the first entry that Screen has not printed yet.
	/// </summary>
	static int logShown;
	/// <summary>
	/// The host's own list of fingers down, one entry per fingerId; it is copied into Input.touches
	/// after each change, because the scripts read only that array.
	/// </summary>
	static List<Touch> touches = new List<Touch> ();

	// A new run from the scene named, the profile kept in that file (null: in memory only)
	public static void New (string scene, string prefsFile)
	{
		// The profile is loaded first and the scene last, so the scene's Awake and Start already
		// see the stored values; the resets between them keep a new run from inheriting input or
		// log lines.
		PlayerPrefs.UseFile (prefsFile);
		touches.Clear ();
		Input.touches = new Touch[0];
		Input.mouseButtons = new bool[3];
		Input.axes.Clear ();
		Input.keys.Clear ();
		Application.platform = RuntimePlatform.WindowsPlayer;
		Engine.log.Clear ();
		logShown = 0;
		Scenes.Load (scene);
	}

	public static string Run (string line)
	{
		// Removing empty entries tolerates extra spaces; a blank line gives no words, falls to the
		// empty case and just reprints the screen.
		string[] w = line.Split (new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
		switch (w.Length == 0 ? "" : w[0]) {
		case "":
			break;
		case "click":
			GameObject control = Find (w[1]);
			// Every script on the named active object receives OnMouseDown with its control and
			// empty event args.
			Engine.Send (control, "OnMouseDown", control.GetComponent<dfControl> (), new dfMouseEventArgs ());
			break;
		case "key":
			// The key is held for exactly one frame, so Update sees GetKey true once; for example,
			// "key Escape".
			Input.keys.Add ((KeyCode)Enum.Parse (typeof (KeyCode), w[1]));
			Frames (1);
			Input.keys.Clear ();
			break;
		case "speed":
			Transform car = Find ("Car").transform;
			// Sets the velocity along the car's facing; "speed 10" gives a magnitude of 10 m/s,
			// which CarControllerV2.Speed reports as 36 km/h.
			car.GetComponent<Rigidbody> ().velocity = car.rotation * new Vector3 (0, 0, Number (w[1]));
			break;
		case "hit":
			Hit (Find (w[1]));
			break;
		case "touch":
			// The words are x, y, a phase name and an optional finger id (default 0). A new touch
			// with the same finger replaces the old one, so "touch 160 160 Began" followed by
			// "touch 200 160 Moved" leaves a single touch. No frame runs here.
			Touch touch = new Touch { position = new Vector2 (Number (w[1]), Number (w[2])), phase = (TouchPhase)Enum.Parse (typeof (TouchPhase), w[3]), fingerId = w.Length > 4 ? int.Parse (w[4]) : 0, tapCount = 1 };
			touches.RemoveAll (t => t.fingerId == touch.fingerId);
			touches.Add (touch);
			Input.touches = touches.ToArray ();
			break;
		case "mouse":
			Input.mousePosition = new Vector3 (Number (w[1]), Number (w[2]), 0);
			// The position always changes; the button changes only when a fourth word is given,
			// and any word but "down" releases it.
			if (w.Length > 3)
				Input.mouseButtons[0] = w[3] == "down";
			break;
		case "axis":
			// An underscore stands for a space, so "axis Mouse_X 0.5" sets the axis "Mouse X".
			Input.axes[w[1].Replace ('_', ' ')] = Number (w[2]);
			break;
		case "frame":
			Frames (w.Length > 1 ? int.Parse (w[1]) : 1);
			break;
		case "wait":
			// Time passes with no Update broadcast, so only Invoke calls that fall due run.
			Engine.Advance (Number (w[1]));
			break;
		default:
			// Component.Method [number]: what a button's click binding does
			string[] call = w[0].Split ('.');
			// The type is looked up by its simple name in the game's assembly, and the first
			// object found with it gets the call, each further word as an int: "X.Y 3" calls Y(3)
			// on an X. A missing type, object or method gives the same error.
			Type type = typeof (Account).Assembly.GetTypes ().FirstOrDefault (t => t.Name == call[0]);
			Component script = type == null ? null : UnityEngine.Object.FindObjectOfType (type) as Component;
			if (script == null || !Engine.Call (script, call[call.Length - 1], w.Skip (1).Select (a => (object)int.Parse (a)).ToArray ()))
				throw new ArgumentException ("no " + w[0] + " in this scene");
			break;
		}
		// Scripts only request a scene through Application.LoadLevelAsync. Building it here, after
		// the command has returned, leaves the old scene intact during the call; NewScene clears
		// the request, so it is applied once.
		if (Engine.levelToLoad != null)
			Scenes.Load (Engine.levelToLoad);
		return Screen ();
	}

	static float Number (string s) { return float.Parse (s, CultureInfo.InvariantCulture); }

	static GameObject Find (string name)
	{
		// Only active objects count, and the first match in Engine.scene wins when names repeat.
		GameObject go = Engine.scene.FirstOrDefault (g => g.name == name && g.activeInHierarchy);
		if (go == null)
			throw new ArgumentException ("no " + name + " in this scene");
		return go;
	}

	// Frames at 1/60 s; a touch begins or moves for one frame and is gone the frame after it ends
	static void Frames (int count)
	{
		for (int i = 0; i < count; i++) {
			Engine.Frame ();
			touches.RemoveAll (t => t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled);
			for (int j = 0; j < touches.Count; j++)
				touches[j] = new Touch { position = touches[j].position, fingerId = touches[j].fingerId, tapCount = touches[j].tapCount, phase = TouchPhase.Stationary };
			// The array is refreshed after every frame, so an ended touch is gone before the next
			// frame's Update.
			Input.touches = touches.ToArray ();
		}
	}

	// The trigger messages between each of the car's enabled colliders and the object's
	static void Hit (GameObject target)
	{
		// The enabled and active checks are repeated per collider, because an earlier
		// OnTriggerEnter may disable the target's collider or deactivate it, which stops the
		// messages from the remaining car colliders.
		Collider own = target.GetComponent<Collider> ();
		// Only direct children of Car are tried, not deeper objects.
		foreach (Transform part in Find ("Car").transform) {
			Collider car = part.GetComponent<Collider> ();
			if (own != null && own.enabled && car != null && car.enabled && target.activeInHierarchy)
				Engine.Send (target, "OnTriggerEnter", car);
		}
	}

	static bool Shown (dfControl c)
	{
		// A control under a hidden ancestor control is left out even when its own IsVisible is
		// true.
		for (Transform t = c.transform; t != null; t = t.parent) {
			dfControl on = t.GetComponent<dfControl> ();
			if (on != null && !on.IsVisible)
				return false;
		}
		return c.gameObject.activeInHierarchy;
	}

	// What the stand-ins were asked since the last screen, each control shown and, in the stadium, the race
	public static string Screen ()
	{
		StringBuilder s = new StringBuilder ();
		// Advancing logShown here prints each entry once, on the first screen after it was
		// recorded.
		for (; logShown < Engine.log.Count; logShown++)
			s.AppendLine ("> " + Engine.log[logShown]);
		foreach (GameObject go in Engine.scene) {
			dfControl c = go.GetComponent<dfControl> ();
			if (c == null || !Shown (c))
				continue;
			Transform parent = go.transform.parent;
			// Controls under another control print as parent/name, for example Power/Cost under
			// the power bar.
			s.Append ("  " + (parent != null && parent.GetComponent<dfControl> () != null ? parent.name + "/" : "") + go.name);
			if (c is dfLabel)
				s.Append (" \"" + ((dfLabel)c).Text + "\"");
			if (c is dfSprite && ((dfSprite)c).SpriteName != "")
				s.Append (" [" + ((dfSprite)c).SpriteName + "]");
			// Any red channel below 1, as in Color.grey, reads as grey.
			if (c is dfSprite && ((dfSprite)c).Color.r < 1)
				s.Append (" grey");
			if (c is dfProgressBar)
				s.Append (" " + ((dfProgressBar)c).Value.ToString ("F2"));
			s.AppendLine (c.IsEnabled ? "" : " (disabled)");
		}
		// The race lines rely on GameManager.instance, which the stadium's GameManager sets in
		// Awake.
		if (GameManager.instance) {
			VELVADOR.CarControllerV2 car = GameManager.instance.playerController;
			s.AppendLine (string.Format ("  car: speed {0:F1} km/h, steerInput {1:F2}, motorInput {2:F2}", car.Speed, car.steerInput, car.motorInput));
			s.AppendLine (string.Format ("  wheel angle {0:F1}, joystick normals {1}", car.steering.GetAngle (), car.joystick.JoystickNormals));
			Animation clips = Find ("Rider").GetComponent<Animation> ();
			// These names must match the clips that the stadium scene added to Rider, because the
			// indexer gives null for an unknown name.
			s.AppendLine ("  clips: " + string.Join (", ", new string[] { "LeanLeft", "LeanRight", "Accelerate", "Decelerate" }.Select (n => n + " " + clips[n].normalizedTime.ToString ("F2"))));
			s.AppendLine (string.Format ("  score {0}, special destructions {1}", ScoreManager.instance.Score, GameManager.instance.SpecialDestructions));
			// Lists the building with its children and grandchildren in scene order, marking
			// inactive objects hidden and enabled animators playing; once no object is named
			// Building, it prints gone.
			GameObject building = Engine.scene.FirstOrDefault (g => g.name == "Building");
			s.AppendLine ("  building: " + (building == null ? "gone" : string.Join (", ", Engine.scene.Where (g => g == building || g.transform.parent == building.transform || (g.transform.parent != null && g.transform.parent.parent == building.transform))
				.Select (g => g.name + (g.activeSelf ? "" : " (hidden)") + (g.GetComponent<Animator> () != null && g.GetComponent<Animator> ().enabled ? " (playing)" : "")))));
		}
		return s.ToString ();
	}
}
