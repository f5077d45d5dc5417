using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior (DisableTestParallelization = true)]

// Each test starts a scene through the example's code, as the game runs, with a fresh profile in memory
public abstract class SceneTest
{
	protected SceneTest ()
	{
		CultureInfo.CurrentCulture = new CultureInfo ("en-US");
	}

	// The scene, after these PlayerPrefs (key, value pairs) are saved
	protected static void Start (string scene, params object[] prefs)
	{
		Game.New ("Menu", null);
		for (int i = 0; i < prefs.Length; i += 2)
			if (prefs[i + 1] is string)
				PlayerPrefs.SetString ((string)prefs[i], (string)prefs[i + 1]);
			else
				PlayerPrefs.SetInt ((string)prefs[i], (int)prefs[i + 1]);
		Scenes.Load (scene);
	}

	protected static T Find<T> () where T : class
	{
		return Object.FindObjectOfType (typeof (T)) as T;
	}

	protected static GameObject Named (string name)
	{
		return Engine.scene.First (g => g.name == name);
	}

	protected static bool Asked (string call)
	{
		return Engine.log.Contains (call);
	}
}

// Floats equal to three decimals
public class Near : IEqualityComparer<float>
{
	public bool Equals (float a, float b) { return System.Math.Abs (a - b) < 1e-3f; }
	public int GetHashCode (float f) { return 0; }
}
