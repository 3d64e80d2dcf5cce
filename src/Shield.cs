/*
 * A toggled shield. Activate pays a fifth of ammoUsage up front, spawns the shield effect and
 * makes the player invulnerable. Each physics step keeps the shield behind the player, jitters its
 * parts, and drains ammo. Deactivate, called on release or when ammo runs out, removes the shield
 * and clears invulnerability.
 */
using UnityEngine;

public class Shield : SpecialAbility {

	GameObject e;

	public override void Activate()
	{
		// The null check stops a second shield being spawned while one exists.
		if(ammo > ammoUsage * 0.2f && e == null)
		{
			e = (GameObject)Instantiate(effect, p.transform.position, p.transform.rotation);
			e.layer = gameObject.layer;
			e.transform.parent = transform;
			lastUse = Time.time;
			// Stops the player from colliding with their own shield.
			Physics.IgnoreCollision(p.collider, e.collider);
			p.invulnerable = true;
			ammo -= ammoUsage * 0.2f;
		}
	}

	public override void Deactivate()
	{
		if(e)
		{
			Destroy(e);
			audio.Stop();
			// Invulnerability is cleared only here, so every shield removal must go through
			// Deactivate.
			p.invulnerable = false;
			if(deactivateSounds.Length > 0)
			{
				int i = Random.Range(0, deactivateSounds.Length);
				audio.PlayOneShot(deactivateSounds[i]);
			}
		}
	}

	public void FixedUpdate()
	{
		if(e && ammo > ammoUsage * Time.deltaTime)
		{
			e.transform.position = transform.position;
			// The shield is held 6 units behind the player's facing direction.
			e.transform.position -= p.transform.forward*6f;
			ammo -= ammoUsage * Time.deltaTime;

			foreach(Transform t in e.transform)
			{
				t.rotation = Quaternion.LookRotation(Random.insideUnitSphere);
				// Child parts are scaled between 0.9 and 1.1 and randomly rotated each step,
				// giving a shimmer.
				float x = 0.9f+(Random.value/5f);
				t.localScale = new Vector3(x,x,x);
			}
		}

		if(ammo < ammoUsage * Time.deltaTime)
		{
			Deactivate();
		}
	}
}
