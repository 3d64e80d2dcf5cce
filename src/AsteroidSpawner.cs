/*
 * Fills the scene with asteroids, either as local decoration or as networked physics objects.
 * Cosmetic asteroids are scattered around and parented to the spawner with no networking.
 * Otherwise the server, or an offline game, places each asteroid on a random ring around the
 * spawner with a random drift, spin, scale and height offset. On a server, each spawn gets a
 * network view ID and is repeated on the other peers by RPC. Players who join later receive an RPC
 * for every child asteroid, carrying its current state. Every spawned asteroid goes through
 * SpawnAsteroid, so local and remote copies are set up in the same way.
 */
using UnityEngine;

public class AsteroidSpawner : MonoBehaviour {
	public GameObject asteroidToSpawn;
	public int number;
	public bool cosmetic;
	
	public float speed;
	
	void Start () {
		if ( cosmetic ) {
			for ( int i = 0; i < number; i++ ) {
				// Cosmetic asteroids fall within a 15000-unit-radius footprint and up to 800 units
				// below the spawner.
				Vector3 position = ( Random.insideUnitSphere * 15000f );
				position = new Vector3 ( position.x, transform.position.y - Random.value * 800f, position.z );
				
				GameObject o = (GameObject)Instantiate ( asteroidToSpawn, position, Quaternion.LookRotation ( Random.insideUnitSphere ) );
				
				o.transform.parent = transform;
			}
		} else if ( !Network.isClient ) {
			for ( int i = 0; i < number; i++ ) {
				// The distance from the spawner ranges from 600 up to nearly 6600 units.
				float distance = 6000f * ( 0.1f + Random.value );
				
				Vector3 position = transform.position + new Vector3 ( 0.5f - Random.value, 0f, 0.5f - Random.value ).normalized * distance;
				Vector3 velocity = ( Random.insideUnitSphere * speed );
				velocity = new Vector3 ( velocity.x, 0, velocity.z );
				
				Vector3 angularVelocity = Random.insideUnitSphere * 0.5f;
				
				float scale = 0.8f + Random.value * 0.4f;
				// The height offset lies in [-0.5, 0.5); Asteroid turns it into a y position.
				float height = Random.value - 0.5f;
				
				GameObject o = SpawnAsteroid ( position, velocity, angularVelocity, scale, height );
				
				if ( Network.isServer ) {
					// The view ID is allocated here and sent in the RPC, so every peer's copy
					// shares one network identity.
					NetworkViewID viewID = Network.AllocateViewID ();
					o.networkView.viewID = viewID;
					
					networkView.RPC ( "SpawnAsteroidRPC", RPCMode.Others, 
						position,
						velocity,
						angularVelocity,
						scale, height,
						viewID
					);
				}
			}
		}
	}
	
	private GameObject SpawnAsteroid ( Vector3 pos, Vector3 vel, Vector3 angVel, float scale, float height ) {
		GameObject o = (GameObject)Instantiate ( asteroidToSpawn, pos, Quaternion.LookRotation ( Random.insideUnitSphere ) );
		
		o.GetComponent <Character> ().serverPos = pos;
		o.transform.position = pos;
		o.rigidbody.velocity = vel;
		o.rigidbody.angularVelocity = angVel;
		
		if ( o.GetComponent <Asteroid> () ) {
			o.GetComponent <Asteroid> ().scale = scale;
			o.transform.localScale *= scale;
			// Health grows with the square of scale and mass grows linearly, e.g. a scale of 1.2
			// gives 1.44× health and 1.2× mass.
			o.GetComponent <Asteroid> ().health *= scale * scale;
			o.GetComponent <Asteroid> ().height = height;
			o.rigidbody.mass *= scale;
		}
		
		// Parenting keeps the asteroid under the spawner, which OnPlayerConnected relies on when
		// it walks the children.
		o.transform.parent = transform;
		
		return o;
	}
	
	private void OnPlayerConnected ( NetworkPlayer player ) {
		if ( !cosmetic ) {
			foreach ( Transform t in transform ) {
				// These defaults are used for children without an Asteroid component.
				float scale = 1;
				float height = 40;
				
				if ( t.GetComponent <Asteroid> () ) {
					scale = t.GetComponent <Asteroid> ().scale;
					height = t.GetComponent <Asteroid> ().height;
				}
				
				networkView.RPC ( "SpawnAsteroidRPC", player,
					t.position,
					t.rigidbody.velocity,
					t.rigidbody.angularVelocity,
					scale, height,
					t.networkView.viewID
				);
			}
		}
	}
	
	[RPC]
	private void SpawnAsteroidRPC ( Vector3 pos, Vector3 vel, Vector3 angVel, float scale, float height, NetworkViewID view ) {
		GameObject o = SpawnAsteroid ( pos, vel, angVel, scale, height );
		
		o.networkView.viewID = view;
	}
}
