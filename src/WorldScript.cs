/*
 * Holds the level's shared state: players, waves with the index w, and the live enemy count, all
 * reset in Start. OnGUI shows any non-empty message with a Play Again button that reloads the
 * level, but not while the menu is paused.
 */
using UnityEngine;

public class WorldScript : MonoBehaviour {
	public PlayerController[] players;
	public int maxEnemies = 10;
	public int currentEnemies = 0;
	public Wave[] waves;
	protected int w;
	protected float waveCountDown = 2.0f;
	public GUISkin skin;
	protected Menu mainMenu;
	public string message = string.Empty;
	
	public string mapname;
	
	public float score;
	
	protected void Start () {
		message = string.Empty;
		w = 0;
		currentEnemies = 0;
		mainMenu = GameObject.FindWithTag("Menu").GetComponent<Menu>();
	}
	
	protected void OnGUI(){
		GUI.skin = skin;
		if(message != string.Empty && mainMenu.menuMode != "pause"){
			GUI.Box(new Rect(Screen.width/2-150, Screen.height/2-20, 300, 75), message);
			if(GUI.Button(new Rect(Screen.width/2-60, Screen.height/2+5, 120, 40), "Play Again!")){
				Application.LoadLevel(Application.loadedLevel);
			}
		}
	}
	
	public virtual void DeathMessage(){
		message = "You are dead.";
	}
}
