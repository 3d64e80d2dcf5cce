/*
 * Runs a scripted movement tutorial on top of single-player mode. Update moves the stage forward
 * from the player's rotation, input and camera setting. MoveTutorialTrigger objects can also set
 * the stage. OnGUI draws the hint for the current stage under the player's ship. Reaching stage 7
 * switches the menu to its tutorial mode once.
 */
using UnityEngine;

public class MoveTutorial : SinglePlayer {
	public Texture2D drPlutonium;
	public Texture2D grimdarkian;
	public Texture2D tutorialWASD;
	public Texture2D tutorialShoot;
	public int stage;
	private bool finished;
	float timer = 3.5f;
	float blinkTimer;
	bool blink;
	
	// Use this for initialization
	protected new void Start () {
		base.Start();
		// Relative movement is set on here, so stage 4 can notice when the player switches the
		// camera mode off.
		mainMenu.relativeMovement = true;
	}
	
	// Update is called once per frame
	void Update () {
		timer -= Time.deltaTime;
		
		blinkTimer -= Time.deltaTime;
		// The flag stays on for 0.7 seconds and off for 0.3 seconds, and this drives the blinking
		// WASD image.
		if (blinkTimer < 0) {
			if (blink) {
				blinkTimer = 0.3f;
			} else {
				blinkTimer = 0.7f;
			}
			blink = !blink;
		}
		
		// Facing a yaw between 160 and 200 degrees counts as having turned around, and it skips
		// straight to stage 2.
		if (players[0].transform.eulerAngles.y > 160 & players[0].transform.eulerAngles.y < 200 & stage == 0) {
			stage = 2;
		}
		
		if ((Input.GetAxis("Horizontal") > 0.2f || Input.GetAxis("Vertical")> 0.2f ) && stage == 1) {
			stage = 3;
		}
		
		if (stage == 3 & Input.GetButtonUp("Boost")) {
			stage = 4;
		}
		
		if (stage == 4 & !mainMenu.relativeMovement) {
			stage = 5;
			// The fixed-camera hint stays for 4 seconds before the minimap hint replaces it.
			timer = 4;
		}
		
		if (stage == 5 & timer < 0) {
			stage = 6;
		}
		
		if (stage == 7 & !finished) {
			mainMenu.menuMode = "tutorial";
			finished = true;
		}
	}
	
	protected void OnGUI() {
		GUI.skin = skin;
		if (players[0]) {
			// GUI space has its origin at the top, so the code uses Screen.height minus the screen
			// y.
			Vector3 pos = Camera.main.WorldToScreenPoint(players[0].transform.position);
			if (blink & stage == 1) {
				GUI.DrawTexture(new Rect(pos.x-128, Screen.height-pos.y-128, 256, 266), tutorialWASD);
			}
			
			if (stage == 0) {
				// The button here is only a hint box, and its click result is ignored.
				GUI.Button(new Rect(pos.x-100, Screen.height-pos.y+50, 200, 60),"Turn around by moving the mouse towards the edge of the screen");
			}
			
			if (stage == 1) {
				GUI.Button(new Rect(pos.x-100, Screen.height-pos.y+50, 200, 60),"Use the WASD keys or arrows to move.");
			}
			
			if (stage == 2) {				
				GUI.Button(new Rect(pos.x-100, Screen.height-pos.y+50, 200, 60),"Follow the path between the markers.");
			}
			
			if (stage == 3) {						
				GUI.Button(new Rect(pos.x-100, Screen.height-pos.y+50, 200, 60),"Press Shift and a movment key to boost.");
			}
			
			if (stage == 4) {						
				GUI.Button(new Rect(pos.x-100, Screen.height-pos.y+50, 200, 60),"You can change camera mode with middle mouse or the menu.");
			}
			
			if (stage == 5) {						
				GUI.Button(new Rect(pos.x-140, Screen.height-pos.y+50, 280, 70),"Now the camera is fixed, and ignores your ships rotation. You can also zoom with the mousewheel.");
			}			
			
			if (stage == 6) {						
				GUI.Button(new Rect(pos.x-140, Screen.height-pos.y+50, 280, 70),"There is a minimap in the bottom left corner of the screen. Fly to the marker on it to complete this tutorial.");
			}						
		}
		base.OnGUI();
	}
}
