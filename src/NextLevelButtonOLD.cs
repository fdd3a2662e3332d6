/*
 * Forwards a button press to the game manager's next-level call, logging first.
 */
using UnityEngine;

public class NextLevelButtonOLD : MonoBehaviour {

	void Start () {
	
	}

	public void NextLevel()
	{
		Debug.Log("NextLevel");
		GameManagerScript.Get().NextLevel();
	}
}
