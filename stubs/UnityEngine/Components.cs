// Stand-in for the Unity engine's components and assets that the game's scripts touch: they hold the values set
// on them and nothing more. No physics, rendering, animation playback or sound; AudioSource.Play is recorded.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Collider : Component
	{
		public bool enabled = true;
	}

	public class BoxCollider : Collider
	{
	}

	public class Rigidbody : Component
	{
		public Vector3 velocity;
		public bool freezeRotation;
	}

	public class Mesh : Object
	{
		Vector3[] meshVertices = new Vector3[0];

		// A copy each way, as the engine gives it
		public Vector3[] vertices { get { return (Vector3[])meshVertices.Clone (); } set { meshVertices = (Vector3[])value.Clone (); } }

		// Bounds and normals only serve rendering, which is not rebuilt
		public void RecalculateBounds () { }
		public void RecalculateNormals () { }
	}

	public class MeshFilter : Component
	{
		public Mesh sharedMesh;
	}

	public struct Bounds
	{
		public Vector3 size;
	}

	public class Sprite : Object
	{
		public Bounds bounds;
	}

	public class SpriteRenderer : Component
	{
		public Sprite sprite;
	}

	public class Texture2D : Object
	{
	}

	public class Camera : Behaviour
	{
		public float orthographicSize = 5;
	}

	public class AudioSource : Behaviour
	{
		public void Play () { Engine.Record ("AudioSource.Play " + name); }
	}

	public class Animator : Behaviour
	{
		public float speed = 1;
	}

	public enum WrapMode { Default, Once, Loop, PingPong, ClampForever }

	public class AnimationClip : Object
	{
	}

	public struct Keyframe
	{
	}

	public class AnimationState
	{
		public int layer;
		public WrapMode wrapMode;
		public bool enabled;
		public float weight;
		public float normalizedTime;
	}

	public class Animation : Behaviour
	{
		Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState> ();

		public AnimationState this[string clipName] {
			get {
				AnimationState state;
				return states.TryGetValue (clipName, out state) ? state : null;
			}
		}

		public void AddClip (AnimationClip clip, string newName) { states[newName] = new AnimationState (); }
	}

	public class GUITexture : Behaviour
	{
		public Rect pixelInset;

		// The inset, placed at the object's position in screen fractions
		public bool HitTest (Vector3 screenPosition)
		{
			Rect r = pixelInset;
			r.x += transform.position.x * Screen.width;
			r.y += transform.position.y * Screen.height;
			return r.Contains (screenPosition);
		}
	}

	public struct WheelFrictionCurve
	{
		public float extremumSlip, extremumValue, asymptoteSlip, asymptoteValue, stiffness;
	}

	public class AddComponentMenu : Attribute
	{
		public AddComponentMenu (string menuName) { }
	}

	public class RequireComponent : Attribute
	{
		public RequireComponent (Type requiredComponent) { }
	}
}
