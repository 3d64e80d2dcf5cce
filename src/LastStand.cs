/*
 * Runs an endless-style single-player mode in which scoring moves the game through waves. While
 * the player is alive, enemies spawn on each wave's interval. Points from AddScore fill
 * currentWave, and when it passes nextWave the wave either starts its bosses or finishes. Each
 * finished wave raises the threshold. After the last wave the score is submitted once and the GUI
 * offers a replay or a return to the menu.
 */
using UnityEngine;
using System.Collections;

public class LastStand : SinglePlayer {
	public float currentWave;
	public float nextWave = 80;
	private float lastSpawn;
	private bool bossFight = false;
	private string textWaveComplete;
	private float timerWaveComplete;
	private float multiplier = 1;
	private bool scoreSubmitted;
	
	// Update is called once per frame
	void Update () {
		if (players[0]) {
			// Normal spawning stops during a boss fight and once every wave is done.
			if (w < waves.Length && Time.time-lastSpawn > waves[w].spawnTime && !bossFight) {			
				int randomEnemy = Random.Range(0, waves[w].enemies.Length);
			
				SpawnEnemy(randomEnemy);
			
				lastSpawn = Time.time;
			}
			// A wave that has bosses spawns all of them at once and waits for them to be killed;
			// otherwise it ends at once.
			if (currentWave > nextWave && !bossFight && w < waves.Length) {				
				if (waves[w].bosses.Length > 0) {
					bossFight = true;

					for (int i = 0; i<waves[w].bosses.Length; i++) {
						SpawnBoss(i);
					}	
				} else {
					if (waves.Length > w) {
						// The threshold grows by 15% plus 50, for example from 80 to 80 + 12 + 50
						// = 142.
						nextWave += nextWave*0.15f;
						nextWave += 50;
						currentWave = 0;
						w++;
						textWaveComplete = "Wave "+w+" Complete!";
						timerWaveComplete = 3.5f;
						score += w*100;
					}					
				}
			}
					
			// The boss fight ends when no enemies remain, and that counter is lowered outside this
			// class.
			if (currentEnemies == 0 & bossFight) {	
				if (waves.Length > w) {
					// Growth after a boss wave is 16.5% plus 30, for example from 142 to about
					// 195.4.
					nextWave += nextWave*0.165f;
					nextWave += 30;
					currentWave = 0;
					w++;
					bossFight = false;
					textWaveComplete = "Wave "+w+" Complete!";
					timerWaveComplete = 2f;
				}
			}
		
			// The scoreSubmitted flag keeps the win submission to a single time.
			if (w >= waves.Length & !scoreSubmitted) {
				textWaveComplete = "You Win!";
				Kongregate.SubmitStatistic("Score",(int)score);
				if (mainMenu.loggedIn) {
					StartCoroutine(SubmitScore());
				}
				
				timerWaveComplete = 5;
				scoreSubmitted = true;
			}
		
			timerWaveComplete -= Time.deltaTime;
		}
	}
	
	void OnGUI() {
		GUI.skin = skin;
		if (timerWaveComplete > 0) {
			GUI.Label(new Rect(Screen.width/2-150, Screen.height/2-20, 300, 75), textWaveComplete, GUI.skin.GetStyle("bigText"));
		}
		
		GUI.Box(new Rect(Screen.width/2-150, 0, 148, 25), "Multiplier: "+(int)multiplier);
		GUI.Box(new Rect(Screen.width/2+2, 0, 148, 25), " Score: "+(int)score);
		
		if (w >= waves.Length) {
			if (GUI.Button(new Rect(Screen.width/2-60, Screen.height/2+10, 120, 40), "Play Again!")) {
				Application.LoadLevel(Application.loadedLevel);
			}
			if (GUI.Button(new Rect(Screen.width/2-60, Screen.height/2+53, 120, 40), "Main Menu")) {
				GameObject.FindWithTag("Menu").GetComponent<Menu>().Back();
			}
		}
		base.OnGUI();
	}
	
	public override void DeathMessage () {
		message = "You got to wave "+(w+1)+" with "+(int)score+" points.";
		Kongregate.SubmitStatistic("Score",(int)score);
		if (mainMenu.loggedIn) {
			StartCoroutine(SubmitScore());
		}
	}
	
	public void AddScore(float points) {
		if (players[0]) {
			score += points*multiplier;
			currentWave += points*multiplier;
			// The multiplier grows with the log of the points and grows less when it is already
			// high. For example, 10 points at multiplier 1 adds 16.47 / (2.642 × 3) ≈ 2.08, which
			// gives 3.08. The score above uses the old multiplier.
			multiplier += Mathf.Log(points, 1.15f) / (Mathf.Log(multiplier*2, 1.3f) * 3);
		}
	}
	
	public void ResetMultiplier () {
		multiplier = 1;
	}
	
	protected IEnumerator SubmitScore()
    {
    	WWWForm form = new WWWForm();
        form.AddField("myform_hash", mainMenu.hash);
        form.AddField("userid", mainMenu.userID);
        form.AddField("mapname", mapname);
        form.AddField("score", (int)score);
        form.AddField("wave", w+1);
        
        string URL = "http://www.scores.example/forums/game_submit_score.php";
        
        WWW www = new WWW(URL, form);
        // The coroutine waits for the POST to finish, then prints any error and the response body.
        yield return www;
		if (www.error != null) print(www.error);
		print(www.text);
    }
}
