/*
 * When a collider tagged "Car Collider" enters this trigger at a player speed of 25 or more, swaps
 * a static object for an animated one, turns this object relative to the car, and starts each
 * PlayAnimation found on the animated object and its active children. It then runs Destructible if
 * present, counts a special destruction and destroys itself 7.5 seconds later.
 */
using UnityEngine;

public class Construction : MonoBehaviour {

	public int clipLength;
	public int frequency;

	public bool Record;

	private bool startedPlaying = false;

	public GameObject animationObject;
	public GameObject staticObjectStart;

	public int turnModifier;

	// Use this for initialization
	void Start () {
	}
	
	void OnTriggerEnter(Collider other){
			
		if(!enabled)
			return;

		if(!Record && !startedPlaying)
		{
			if(other.collider.tag == "Car Collider")
			{
				if(GameManager.instance.playerController.Speed < 25)
					return;

				// Yaw example: car yaw 90 with turnModifier 0 gives 90 - 180 = -90, facing against
				// the car; turnModifier 30 gives -60.
				transform.eulerAngles = new Vector3(transform.rotation.eulerAngles.x, other.collider.transform.rotation.eulerAngles.y - (180-turnModifier), transform.rotation.eulerAngles.z);

				staticObjectStart.SetActive(false);
				animationObject.SetActive(true);

				if(animationObject.GetComponent<PlayAnimation>() != null)
				{
					animationObject.GetComponent<PlayAnimation>().PlayAnim();
				}

				// Only direct children are visited, not deeper descendants.
				foreach(Transform childTransform in animationObject.transform)
				{
					if(!childTransform.gameObject.activeInHierarchy)
						continue;

					if(childTransform.GetComponent<PlayAnimation>() != null)
					{
						childTransform.GetComponent<PlayAnimation>().PlayAnim();
					}
				}

				if(GetComponent<Destructible>() != null)
				{
					GetComponent<Destructible>().Destruct();
				}
				GameManager.instance.SpecialDestruction();
				// Set so later trigger entries before destruction do nothing.
				startedPlaying = true;
				Invoke("Destroy" , 7.5f);
			}
		}
	}

	public void Destroy()
	{
		Destroy(gameObject);
	}
}
