/*
 * Finds the tagged player, camera and menu on Start. Each SpawnWave call spawns the whole current
 * wave around the player and counts its enemies, until every wave is used and the win message is
 * set.
 */
using UnityEngine;

public class SinglePlayer : WorldScript{
	protected void Start () {
		base.Start();
		players = new PlayerController[1];
		players[0] = GameObject.FindWithTag("Player").GetComponent<PlayerController>();
		GameObject.FindWithTag("MainCamera").GetComponent<PlayerCamera>().SetTarget(players[0]);
		mainMenu = GameObject.FindWithTag("Menu").GetComponent<Menu>();
	}
	
	protected void SpawnWave(){
		// w grows by one per spawned wave, so this holds once the last wave has been released.
		if(w==waves.Length){
			message = "YOU WIN!";
		}else if(waveCountDown<=0){
			waveCountDown-=Time.deltaTime;
		}else{
			for(int i = 0; i<waves[w].enemies.Length; i++){
				SpawnEnemy(i);
			}	
			w++;
			waveCountDown = 2;
		}
	}
	
	protected void SpawnEnemy(int e){
		// The offset is normalized, so only its direction is random and the distance runs from
		// 1100 to 2200 units. For example, Random.value 0.5 gives 1650.
		float dist = 1100*(1+Random.value);
		Vector3 loc = players[0].transform.position;
		loc += new Vector3(0.5f-Random.value, 0, 0.5f-Random.value).normalized * dist;
		GameObject instance = (GameObject) Instantiate(waves[w].enemies[e], loc, Quaternion.identity);
		instance.transform.parent = transform.Find("enemies");
		currentEnemies++;
	}
	
	protected void SpawnBoss(int e){
		float dist = 1100*(1+Random.value);
		Vector3 loc = players[0].transform.position;
		loc += new Vector3(0.5f-Random.value, 0, 0.5f-Random.value).normalized * dist;
		GameObject instance = (GameObject) Instantiate(waves[w].bosses[e], loc, Quaternion.identity);
		instance.transform.parent = transform.Find("enemies");
		currentEnemies++;
	}
	
}
