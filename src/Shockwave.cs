/*
 * A charge-and-release blast. Activate pays ammoUsage, starts charge at 1, and starts a looping
 * sound. While charging, Update drains ammo and raises charge by 2 per second. The blast fires
 * when charge passes 3 (about one second) or ammo runs short. Deactivate can also fire it early,
 * scaling the effect, radius, force and damage by charge.
 */
using UnityEngine;

public class Shockwave : SpecialAbility {
	
	bool charging;
	float charge;
	AudioSource chargeSound;

	public override void Activate()
	{
		if(ammo > ammoUsage)
		{
			charging = true;
			charge = 1;
			ammo -= ammoUsage;

			GameObject g = new GameObject("chargeSound");
			g.transform.position = transform.position;
			chargeSound = g.AddComponent<AudioSource>();
			chargeSound.clip = loopSound;
			chargeSound.Play();
			chargeSound.rolloffMode = AudioRolloffMode.Linear;
			chargeSound.maxDistance = 700;
			chargeSound.transform.parent = transform;
		}
	}
	
	public void Update()
	{
		if(charging && ammo > ammoUsage*Time.deltaTime)
		{
			ammo -= ammoUsage * Time.deltaTime;
			charge += 2 * Time.deltaTime;
			// As charge goes from 1 to 3, pitch falls from 3 to 1 and volume rises from 0.4 to
			// 1.2.
			chargeSound.pitch = 4-charge;
			chargeSound.volume = 0.4f*charge;
		}
		
		// Releases at full charge or when ammo cannot cover another frame.
		if(charging && (ammo <ammoUsage*Time.deltaTime || charge > 3))
		{
			Deactivate();
		}
	}
	
	public override void Deactivate()
	{
		if(charging)
		{
			effect.GetComponent<Detonator>().size = charge * 75f;
			Instantiate(effect, p.transform.position, p.transform.rotation);

			// Colliders are gathered within 150×charge, but falloff uses 200×charge, so even the
			// edge of the radius takes a quarter of full damage.
			Collider[] c = Physics.OverlapSphere(transform.position, 150 * charge);
			
			foreach(Collider col in c)
			{
				float explosionDamage = 185 * charge;
							
				if(col.gameObject != p.gameObject)
				{			
					Vector3 v = transform.position - col.ClosestPointOnBounds(transform.position);
					// Example: at charge 2, a collider 100 away gets m = 1 − 100/400 = 0.75. That
					// is 0.75 × 370 = 277.5 damage.
					float m = 1-Mathf.Clamp01(v.magnitude / (200* charge));
					
					if(col.rigidbody != null && !col.GetComponent<Pickup>())
					{
						col.rigidbody.AddExplosionForce(1000000 * charge, transform.position, 150 * charge,0);
					}
					
					// Damage is applied only offline or on the server. Force is applied on every
					// peer.
					if(col.gameObject.GetComponent<Hitbox>() && ((Network.peerType == NetworkPeerType.Disconnected) || Network.isServer))
					{
						col.gameObject.GetComponent<Hitbox>().ApplyExplosionDamage(m * explosionDamage, "shock", int.Parse(GetComponent<PlayerController>().owner.ToString()));
					}
				}
			}
						
			charge = 0;
			charging = false;
			// Resetting charging makes later Deactivate calls do nothing until the next Activate.
			Destroy(chargeSound.gameObject);
		}
	}
}
