using UnityEngine;

// Something that scores its points when it is destroyed.
public class Destructible : MonoBehaviour {

	public int Points;

	public void Destruct () {
		ScoreManager.instance.GiveComboScore(Points);
	}
}
