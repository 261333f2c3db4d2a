/*
 * Loads the main level scene by name when LaunchGame is called.
 */
using UnityEngine;

public class GameStart : MonoBehaviour {

	public void LaunchGame(){
		Application.LoadLevel("HandMadeFinalLevel");
	}
}
