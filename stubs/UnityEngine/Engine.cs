// Stand-in for the Unity engine's runtime (UnityEngine.Time, Screen, SystemInfo, Debug, Input, Application,
// PlayerPrefs) and, in Engine, the host's side that only the example and the tests drive: the current scene,
// the messages the engine sends, the passing of time and a log of what the stand-ins were asked.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
	public static class Engine
	{
		internal class Pending
		{
			public MonoBehaviour target;
			public string method;
			public float due;
		}

		public static List<GameObject> scene = new List<GameObject> ();
		public static List<string> log = new List<string> ();
		public static float time;
		public static string levelToLoad;
		internal static List<Pending> invokes = new List<Pending> ();

		public static void Record (string what) { log.Add (what); }

		// Unloads the current scene: its objects are destroyed and its pending Invoke calls dropped
		public static void NewScene ()
		{
			foreach (GameObject go in scene) {
				go.destroyed = true;
				foreach (Component c in go.components)
					c.destroyed = true;
			}
			scene.Clear ();
			invokes.Clear ();
			levelToLoad = null;
		}

		// Sends a message to every script on the object, whatever the method's access, as the engine does;
		// Start and Update skip disabled scripts
		public static void Send (GameObject go, string message, params object[] args)
		{
			foreach (Component c in go.components.ToArray ())
				Call (c, message, args);
		}

		// False when the script has no such method
		public static bool Call (Component c, string message, params object[] args)
		{
			Behaviour b = c as Behaviour;
			if (c.destroyed || (b != null && !b.enabled && (message == "Start" || message == "Update")))
				return true;
			for (Type t = c.GetType (); t != null; t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods (BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (m.Name == message && m.GetParameters ().Length == args.Length) {
						try {
							m.Invoke (c, args);
						} catch (TargetInvocationException e) {
							ExceptionDispatchInfo.Capture (e.InnerException).Throw ();
						}
						return true;
					}
			return false;
		}

		// To every active object of the scene
		public static void Broadcast (string message)
		{
			foreach (GameObject go in scene.ToArray ())
				if (go.activeInHierarchy)
					Send (go, message);
		}

		// One frame: Update everywhere, then Time.deltaTime passes
		public static void Frame ()
		{
			Broadcast ("Update");
			Advance (Time.deltaTime);
		}

		// Time passes; Invoke calls that fall due run in order
		public static void Advance (float seconds)
		{
			time += seconds;
			invokes.Sort ((a, b) => a.due.CompareTo (b.due));
			while (invokes.Count > 0 && invokes[0].due <= time) {
				Pending p = invokes[0];
				invokes.RemoveAt (0);
				Call (p.target, p.method);
			}
		}
	}

	public static class Time
	{
		public static float deltaTime = 1f / 60;
	}

	public static class Screen
	{
		public static int width = 1280, height = 720;
	}

	public static class SystemInfo
	{
		public static string deviceUniqueIdentifier = "stand-in-device-id";
	}

	public static class Debug
	{
		public static void Log (object message) { Engine.Record ("Debug.Log " + message); }
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public enum KeyCode { Escape }

	public struct Touch
	{
		public int fingerId;
		public Vector2 position;
		public TouchPhase phase;
		public int tapCount;
	}

	// The host sets the fields; the scripts read them through the engine's calls
	public static class Input
	{
		public static Touch[] touches = new Touch[0];
		public static bool[] mouseButtons = new bool[3];
		public static Vector3 mousePosition;
		public static Dictionary<string, float> axes = new Dictionary<string, float> ();
		public static HashSet<KeyCode> keys = new HashSet<KeyCode> ();

		public static int touchCount { get { return touches.Length; } }
		public static Touch GetTouch (int index) { return touches[index]; }
		public static bool GetMouseButton (int button) { return mouseButtons[button]; }
		public static bool GetKey (KeyCode key) { return keys.Contains (key); }

		public static float GetAxis (string axisName)
		{
			float value;
			return axes.TryGetValue (axisName, out value) ? value : 0;
		}
	}

	public enum RuntimePlatform { WindowsPlayer, Android }

	public class AsyncOperation
	{
	}

	public static class Application
	{
		public static RuntimePlatform platform = RuntimePlatform.WindowsPlayer;

		public static void OpenURL (string url) { Engine.Record ("Application.OpenURL " + url); }
		public static void Quit () { Engine.Record ("Application.Quit"); }

		// The host builds the scene named once the current call returns
		public static AsyncOperation LoadLevelAsync (string levelName)
		{
			Engine.Record ("Application.LoadLevelAsync " + levelName);
			Engine.levelToLoad = levelName;
			return new AsyncOperation ();
		}
	}

	// Kept in memory, or in a plain text file (one "type key value" line each, tab-separated) when the host names one
	public static class PlayerPrefs
	{
		static Dictionary<string, object> prefs = new Dictionary<string, object> ();
		static string file;

		public static void UseFile (string path)
		{
			file = path;
			prefs.Clear ();
			if (path == null || !File.Exists (path))
				return;
			foreach (string line in File.ReadAllLines (path)) {
				string[] part = line.Split ('\t');
				if (part[0] == "int")
					prefs[part[1]] = int.Parse (part[2], CultureInfo.InvariantCulture);
				else if (part[0] == "float")
					prefs[part[1]] = float.Parse (part[2], CultureInfo.InvariantCulture);
				else
					prefs[part[1]] = part[2];
			}
		}

		static T Get<T> (string key, T defaultValue)
		{
			object value;
			return prefs.TryGetValue (key, out value) && value is T ? (T)value : defaultValue;
		}

		static void Set (string key, object value)
		{
			prefs[key] = value;
			if (file == null)
				return;
			List<string> lines = new List<string> ();
			foreach (KeyValuePair<string, object> p in prefs)
				lines.Add ((p.Value is int ? "int" : p.Value is float ? "float" : "string") + "\t" + p.Key + "\t" + Convert.ToString (p.Value, CultureInfo.InvariantCulture));
			File.WriteAllLines (file, lines);
		}

		public static int GetInt (string key, int defaultValue = 0) { return Get (key, defaultValue); }
		public static float GetFloat (string key, float defaultValue = 0) { return Get (key, defaultValue); }
		public static string GetString (string key, string defaultValue = "") { return Get (key, defaultValue); }
		public static void SetInt (string key, int value) { Set (key, value); }
		public static void SetFloat (string key, float value) { Set (key, value); }
		public static void SetString (string key, string value) { Set (key, value); }
	}
}
