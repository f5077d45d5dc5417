// Stand-in for the Unity engine's object model (UnityEngine.Object, GameObject, Component, Behaviour,
// MonoBehaviour, Transform): only the members the game's scripts call, plus the engine's side in Engine.cs.
// Transform math is real; a GameObject lives in the current scene until it is destroyed.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		string objectName;
		internal bool destroyed;

		public virtual string name { get { return objectName; } set { objectName = value; } }

		/// <summary>
		/// Marks the object, and for a GameObject also its children and components, destroyed and
		/// removes it from the scene at once, where Unity only destroys it at the end of the
		/// current frame.
		/// </summary>
		public static void Destroy (Object obj)
		{
			if (obj == null || obj.destroyed)
				return;
			obj.destroyed = true;
			GameObject go = obj as GameObject;
			if (go != null) {
				Engine.scene.Remove (go);
				foreach (Transform child in go.transform)
					Destroy (child.gameObject);
				foreach (Component c in go.components)
					c.destroyed = true;
			}
			Component component = obj as Component;
			if (component != null)
				component.gameObject.components.Remove (component);
		}

		// The first live component of that type on an active object of the current scene
		public static Object FindObjectOfType (Type type)
		{
			foreach (GameObject go in Engine.scene)
				if (go.activeInHierarchy)
					foreach (Component c in go.components)
						if (type.IsInstanceOfType (c))
							return c;
			return null;
		}

		public static implicit operator bool (Object obj) { return obj != null && !obj.destroyed; }
	}

	public class GameObject : Object
	{
		internal List<Component> components = new List<Component> ();
		bool active = true;
		public string tag = "Untagged";
		public Transform transform;

		public GameObject (string name)
		{
			this.name = name;
			transform = AddComponent<Transform> ();
			Engine.scene.Add (this);
		}

		public Component AddComponent (Type type)
		{
			Component component = (Component)Activator.CreateInstance (type);
			component.gameObject = this;
			components.Add (component);
			return component;
		}

		public T AddComponent<T> () where T : Component { return (T)AddComponent (typeof (T)); }

		public T GetComponent<T> () where T : class
		{
			foreach (Component c in components)
				if (c is T)
					return c as T;
			return null;
		}

		/// <summary>
		/// This only sets the flag, where Unity also calls OnEnable or OnDisable on the object's
		/// scripts.
		/// </summary>
		public void SetActive (bool value) { active = value; }
		public bool activeSelf { get { return active; } }
		public bool activeInHierarchy { get { return active && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }
		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
		public T GetComponent<T> () where T : class { return gameObject.GetComponent<T> (); }
		public Collider collider { get { return GetComponent<Collider> (); } }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody> (); } }
		public Animation animation { get { return GetComponent<Animation> (); } }
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		// Runs the named method of this script once the delay has passed (Engine.Advance)
		public void Invoke (string methodName, float time)
		{
			Engine.invokes.Add (new Engine.Pending { target = this, method = methodName, due = Engine.time + time });
		}

		// Runs the coroutine through at once; the host acts on what it asked for (a scene load) after the call
		public object StartCoroutine (IEnumerator routine)
		{
			// Yielded values such as WaitForSeconds are not waited on, and the call returns null,
			// where Unity resumes the routine on later frames and returns a Coroutine.
			while (routine.MoveNext ()) {
			}
			return null;
		}
	}

	public class Transform : Component, IEnumerable
	{
		Transform parentTransform;
		List<Transform> children = new List<Transform> ();
		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;

		// Keeps the local position, rotation and scale
		public Transform parent {
			get { return parentTransform; }
			// Unity's parent setter instead keeps the world position, rotation and scale.
			set {
				if (parentTransform != null)
					parentTransform.children.Remove (this);
				parentTransform = value;
				if (value != null)
					value.children.Add (this);
			}
		}

		public Vector3 position {
			get { return parent == null ? localPosition : parent.TransformPoint (localPosition); }
			set { localPosition = parent == null ? value : parent.InverseTransformPoint (value); }
		}

		public Quaternion rotation {
			get { return parent == null ? localRotation : parent.rotation * localRotation; }
			set { localRotation = parent == null ? value : Quaternion.Inverse (parent.rotation) * value; }
		}

		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler (value); } }
		public Vector3 localEulerAngles { get { return localRotation.eulerAngles; } set { localRotation = Quaternion.Euler (value); } }

		public Vector3 TransformPoint (Vector3 p)
		{
			Vector3 local = localPosition + localRotation * new Vector3 (p.x * localScale.x, p.y * localScale.y, p.z * localScale.z);
			return parent == null ? local : parent.TransformPoint (local);
		}

		public Vector3 InverseTransformPoint (Vector3 p)
		{
			if (parent != null)
				p = parent.InverseTransformPoint (p);
			Vector3 q = Quaternion.Inverse (localRotation) * (p - localPosition);
			return new Vector3 (q.x / localScale.x, q.y / localScale.y, q.z / localScale.z);
		}

		public void Rotate (float xAngle, float yAngle, float zAngle)
		{
			localRotation = localRotation * Quaternion.Euler (new Vector3 (xAngle, yAngle, zAngle));
		}

		public Transform FindChild (string childName)
		{
			return children.Find (c => c.name == childName);
		}

		public IEnumerator GetEnumerator ()
		{
			return new List<Transform> (children).GetEnumerator ();
		}
	}
}
