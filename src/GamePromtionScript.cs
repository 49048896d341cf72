/*
 * Opens whatever URL string it is given through Application.OpenURL.
 */
using UnityEngine;

public class GamePromtionScript : MonoBehaviour {

	void Start () {
		
	}
	
	void Update () {
		
	}

	public void GamePromtionsURLFunc(string url){
		Application.OpenURL (url);
	}
}
