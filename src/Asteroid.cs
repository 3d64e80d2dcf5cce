/*
 * Makes an asteroid a physics character that is kept on a fixed plane. Its speed is capped, and it
 * removes itself once its current health reaches zero. Collisions with hitboxes deal damage from
 * the impact speed scaled by mass, and may spawn sparks. Typed damage applies only on the server
 * or when offline. Network serialization sends position, velocity and current health, and the
 * receiving side adopts them.
 */
using UnityEngine;

public class Asteroid : Character {
	public float scale;
	public float height;
	
	protected Vector3 angularVelocity;
	
	void Start () {
		// Shifts the material colour 10% toward a random reddish tone, so each asteroid differs
		// slightly.
		renderer.material.color = Color.Lerp ( 
			renderer.material.color, 
			new Color ( Random.value, Random.value / 3f, Random.value / 4f ),
			0.1f
		);
		
		base.Start ();
	}
	
	protected void Update () {
		if ( currentHealth <= 0 ) {
			GetComponent <Character> ().RemoveMe ();
		}
	}
	
	protected void FixedUpdate () {
		// Caps speed at 500 units/s by comparing squared values, which avoids a square root.
		if ( rigidbody.velocity.sqrMagnitude > 500f * 500f ) {
			rigidbody.velocity = rigidbody.velocity.normalized * 500f;
		}
		
		// After the base step, y is pinned to height × health × 0.02 + 40, e.g. height 0.25 and
		// health 200 give y = 41.
		base.FixedUpdate ();
		
		//stop y deviation
		transform.position = new Vector3 ( transform.position.x, height * health * 0.02f + 40f, transform.position.z );
	}
	
	public override void ApplyDamage ( float damage, string type ) {
		// Clients ignore typed damage and get their health from the server's stream.
		if ( Network.isServer || Network.peerType == NetworkPeerType.Disconnected ) {
			currentHealth -= damage;
		}
	}
	
	public override void ApplyDamage ( float damage ) {
		currentHealth -= damage;
	}
	
	public void OnCollisionEnter ( Collision Other ) {
		if ( Other.gameObject.GetComponent <Hitbox> () != null ) {
			float relVel = Other.relativeVelocity.sqrMagnitude;
			float massMod = Other.rigidbody.mass / rigidbody.mass;
			
			// Pulls the mass ratio 40% of the way toward 1, so a ratio of 2 becomes 1.6.
			massMod = Mathf.Lerp ( massMod, 1f, 0.4f );
			
			relVel *= massMod;
			// Example: a relative speed of 200 gives 40000, and × 1.6 × 0.0001 gives 6.4 damage,
			// which is enough for sparks.
			relVel *= 0.0001f;
			
			ApplyDamage ( relVel );
			
			if ( collisionSparks && relVel > 2f ) {
				GameObject sp = (GameObject)Instantiate ( collisionSparks, transform.position, Quaternion.identity );
				sp.rigidbody.velocity = rigidbody.velocity;
			}
		}
	}
	
	private void OnSerializeNetworkView ( BitStream stream, NetworkMessageInfo info ) {
		if ( stream.isWriting ) {
			//id tracking
			Vector3 position = transform.position;
			Vector3 velocity = rigidbody.velocity;
			float rootHealth = currentHealth;
			
			// Write and read must serialize the same fields in the same order and with the same
			// precision.
			stream.Serialize ( ref position, 0.0001f );
			stream.Serialize ( ref velocity, 0.01f );
			stream.Serialize ( ref rootHealth, 0.1f );
		} else {
			//id tracking
			Vector3 position = Vector3.zero;
			Vector3 velocity = Vector3.zero;
			float rootHealth = 0f;
			
			stream.Serialize ( ref position, 0.0001f );
			stream.Serialize ( ref velocity, 0.01f );
			stream.Serialize ( ref rootHealth, 0.1f );
			
			// Position is not set directly; it is stored as serverPos for the base class to use.
			serverPos = position;
			rigidbody.velocity = velocity;
			
			currentHealth = rootHealth;
		}
	}
}
