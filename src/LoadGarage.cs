/*
 * Handles a tap on Play: swaps it for the loading sprite, plays the click sound and loads the
 * Garage scene asynchronously.
 */
using UnityEngine;
using System.Collections;

public class LoadGarage : MonoBehaviour {

	public dfButton Play;
	public dfSprite Loading;
	public AudioSource Button;
	
	public void OnMouseDown(dfControl control, dfMouseEventArgs mouseEvent){
		Play.IsVisible = false;
		Loading.IsVisible = true;
		Button.Play();
		StartCoroutine ( loadlevel ( ) );
	}

	IEnumerator loadlevel ( ) {
		AsyncOperation async = Application.LoadLevelAsync("Garage");
		yield return async;
	}
	
}
