using UnityEngine;

public class PlayAnimation : MonoBehaviour {

	public Animator animator;
	public SaveToAnimation saveToAnimation;
	public PlayAnimation connection;

	public Construction parentManager;

	private bool alreadyDone = false;

	// Use this for initialization
	void Start () {
	}

	void OnTriggerEnter(Collider other){
		// Only a Player-tagged collider triggers this, and only until the piece has played.
		if(!alreadyDone && other.collider.tag == "Player"){
			transform.eulerAngles = new Vector3(transform.rotation.eulerAngles.x, other.collider.transform.rotation.eulerAngles.y - 180, transform.rotation.eulerAngles.z);
			PlayAnim();
		}
	}

	/// <summary>
	/// The linked piece plays first, so a chain of connections starts together; each piece plays
	/// once and counts one special destruction.
	/// </summary>
	public void PlayAnim(){
		if(alreadyDone)
			return;
		alreadyDone = true;

		if(connection != null)
			connection.PlayAnim();

		GameManager.instance.SpecialDestruction();

		animator.enabled = true;
		animator.speed = 1;
	}
}
