/*
 * Moves the tutorial forward to this trigger's stage when a player enters, and never moves it
 * back.
 */
using UnityEngine;

public class MoveTutorialTrigger : MonoBehaviour {
	public MoveTutorial tutorial;
	public int stage;
	
	void OnTriggerEnter (Collider other)  {
		if (other.GetComponent<PlayerController>() & tutorial.stage < stage) {
			tutorial.stage = stage;
		}
	}
}				
