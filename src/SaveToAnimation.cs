/*
 * Holds recording settings and a list of objects, each with keyframe arrays for position and
 * rotation axes; the class declares fields only and has no methods.
 */
using UnityEngine;

using System.Collections.Generic;

public class SaveToAnimation : MonoBehaviour {


	public Animator thisAnimator;
	public AnimationClip SaveToClip;

	private AnimationClip clip;

	private float Timer;
	private int keyframeCounter;

	public int clipLength;
	public int frequency;

	private int freqcounter;

	private bool started = false;

	public string objectsName = "Object";
	public List<DestructionObject> destructionObjects = new List <DestructionObject>();

	/// <summary>
	/// Serializable so the nested entries can be edited and saved in the inspector.
	/// </summary>
	[System.Serializable]
	public class DestructionObject{
		public GameObject thisObject;

		public Keyframe[] posX;
		public Keyframe[] posY;
		public Keyframe[] posZ;

		public Keyframe[] rotX;
		public Keyframe[] rotY;
		public Keyframe[] rotZ;
		/// <summary>
		/// Four rotation arrays hold the X, Y, Z and W parts of a quaternion.
		/// </summary>
		public Keyframe[] rotW;
	}

}
