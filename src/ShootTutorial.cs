/*
 * Runs the tutorial as a stage number that Update moves forward on one condition at a time. The
 * conditions are: the first target gone, a countdown ending, a wave cleared, or a weapon key
 * released. Most steps also call SpawnWave. OnGUI draws the prompt for the current stage, and
 * stage 8 returns to the menu.
 */
using UnityEngine;

public class ShootTutorial : SinglePlayer {
	
	/// <summary>
	/// Counts down every frame. Each stage change resets it, and OnGUI shows it as a countdown or
	/// hides a short prompt once it goes negative.
	/// </summary>
	private float timer = 3.5f;
	public int stage = 0;
	private bool finished = false;
	public GameObject firstTarget;
	

	// Update is called once per frame
	void Update () {
		timer -= Time.deltaTime;
		// A destroyed Unity object tests as false, so stage 0 ends when the first target is
		// destroyed.
		if(!firstTarget && stage == 0){
			stage = 1;
			timer = 5;
		}
		if(stage == 1 && timer <= 0){
			stage = 2;
			SpawnWave();
			timer = 2;
		}	
		// Cleared-wave stages wait for currentEnemies to reach zero, and SpawnEnemy adds one per
		// enemy.
		if(stage == 2 && currentEnemies == 0){
			stage = 3;
		}
		if(stage == 3 && Input.GetButtonUp("Weapon2")){
			stage = 4;
			SpawnWave();
			timer = 1;
		}
		if(stage == 4 && currentEnemies == 0){
			stage = 5;
		}
		if(stage == 5 && Input.GetButtonUp("SwitchSecondary")){
			stage = 6;
			SpawnWave();
			timer = 1;
		}
		if(stage == 6 && currentEnemies == 0){
			stage = 7;
			SpawnWave();
			timer = 4;
		}
		if(stage == 7 && currentEnemies == 0){
			stage = 8;
			timer = 3;
		}
		if(stage == 8 && timer <= 0 && !finished){
			mainMenu.menuMode = "tutorial";
			finished = true;
		}
	}
	
	protected void OnGUI(){
		GUI.skin = skin;
		if(players[0]){
			// Screen y counts up from the bottom and GUI rects count down from the top, so each
			// prompt flips y and adds 50 pixels to sit below the player.
			Vector3 screenPos = Camera.main.WorldToScreenPoint(players[0].transform.position);
			if(stage == 0)
				GUI.Button(new Rect(screenPos.x - 100, Screen.height - screenPos.y + 50, 200, 60), "Aim at the target and click to fire.");
			if(stage == 1)
				GUI.Button(new Rect(screenPos.x - 100, Screen.height - screenPos.y + 50, 200, 60), "Enemies incoming: " + (int)timer);
			if(stage == 2 && timer >= 0)
				GUI.Button(new Rect(screenPos.x - 100, Screen.height - screenPos.y + 50, 180, 25), "EXTERMINATE!");	
			if(stage == 3)
				GUI.Button(new Rect(screenPos.x - 100, Screen.height - screenPos.y + 50, 200, 60), "Switch to the flamethrower by pressing 2");
			if(stage == 5)
				GUI.Button(new Rect(screenPos.x - 100, Screen.height - screenPos.y + 50, 200, 60), "Switch secondary weapon to missiles by pressing tab/q");	
			if(stage == 6 && timer >= 0)
				GUI.Button(new Rect(screenPos.x - 100, Screen.height - screenPos.y + 50, 200, 60), "Fire missiles by right clicking or pressing ctrl");	
			if(stage == 7 && timer >= 0)
				GUI.Button(new Rect(screenPos.x - 100, Screen.height - screenPos.y + 50, 200, 60), "Charge your shockwave core by holding space");
			if(stage == 8)
				GUI.Button(new Rect(screenPos.x - 100, Screen.height - screenPos.y + 50, 200, 60), "Well done. Returning to menu in: " + (int)timer);
		}
		base.OnGUI();
	}
}
