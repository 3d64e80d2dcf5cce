/*
 * Runs a co-op wave mode on top of the base multiplayer mode. The server alone times enemy spawns.
 * It broadcasts each spawn to every peer, so all of them create the same enemy with the same
 * network view ID. A player who joins later gets the existing enemies replayed to them. Other
 * players are placed under "allies" rather than "enemies".
 */
using UnityEngine;

public class Coop : MultiPlayer {
	private float lastSpawn;
	
	void Update () {				
		if (Network.isServer) {
			if (Time.time-lastSpawn > waves[w].spawnTime && currentEnemies < maxEnemies)
			{			
				int randomEnemy = Random.Range(0, waves[w].enemies.Length);
				// The random point inside a 5000-radius sphere is flattened onto the play height
				// of 40.
				Vector3 spawnLocation = Random.insideUnitSphere * 5000;
				spawnLocation = new Vector3(spawnLocation.x,40,spawnLocation.z);
				NetworkViewID id = Network.AllocateViewID();
				// RPCMode.All also runs SpawnEnemy on the server, so each peer counts
				// currentEnemies itself.
				networkView.RPC("SpawnEnemy", RPCMode.All, randomEnemy, spawnLocation,id);
				lastSpawn = Time.time;
			}
		}
		
		base.Update();		
	}
	
	[RPC]
	protected void SpawnEnemy(int e, Vector3 spawnLocation, NetworkViewID id) {
		// An out-of-range wave or enemy index is ignored, so no enemy is created or counted.
		if (w < 0 || w >= waves.Length || e < 0 || e >= waves[w].enemies.Length) {
			return;
		}
		GameObject tempEnemy = (GameObject)Instantiate(waves[w].enemies[e], spawnLocation, Quaternion.identity);
		tempEnemy.transform.parent = transform.Find("enemies");
		tempEnemy.networkView.viewID = id;
		currentEnemies++;
		tempEnemy.GetComponent<AICharacter>().enemyNo = e;
		tempEnemy.GetComponent<AICharacter>().serverPos = spawnLocation;
	}
	
	protected void OnPlayerConnected(NetworkPlayer player) {		
		foreach (Transform child in transform.Find("enemies")) {
			if (child.GetComponent<AICharacter>()) {
				// Only the new player gets these, with each enemy's current position instead of
				// where it spawned.
				networkView.RPC("SpawnEnemy", player, child.GetComponent<AICharacter>().enemyNo, child.position, child.networkView.viewID);
			}
		}
		
		base.OnPlayerConnected(player);
	}
	
	protected override void AssignFaction(Transform t) {
		t.parent = transform.Find("allies");
	}
	
	public override void AddScore(int killed, int killer) {
		
	}
}
