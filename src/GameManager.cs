using UnityEngine;

// Runs the race scene: starts the account there and counts the special destructions.
public class GameManager : MonoBehaviour {

	public static GameManager instance;
	public VELVADOR.CarControllerV2 playerController;
	public int DeformablePoints;
	public int SpecialDestructions = 0;

	void Awake () {
		instance = this;
	}

	void Start () {
		// Account.Start leaves the account set-up to the GameManager when one is in the scene.
		(FindObjectOfType(typeof(Account)) as Account).startAccount();
	}

	public void SpecialDestruction () {
		SpecialDestructions++;
	}
}
