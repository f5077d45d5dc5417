/*
 * A single instance, registered in Awake, that adds each combo's points to a running total.
 */
using UnityEngine;

// Keeps the race's score.
public class ScoreManager : MonoBehaviour {

	public static ScoreManager instance;
	public int Score = 0;

	void Awake () {
		instance = this;
	}

	public void GiveComboScore (int points) {
		Score += points;
	}
}
