/*
 * A toggled radiation aura. Activate spawns a visual effect 50 units above the player. While that
 * effect exists and ammo covers a frame, each Update damages every hitbox within 500 units except
 * the player's own, with linear falloff, and drains ammo. Running short of ammo ends the effect.
 */
using UnityEngine;

public class Irradiator : SpecialAbility {

	GameObject e;

	public override void Activate()
	{
		// Activate only needs one frame's worth of ammo and spends none itself. The draining
		// happens in Update.
		if(ammo > ammoUsage * Time.deltaTime)
		{
			e = (GameObject)Instantiate(effect, p.transform.position + Vector3.up*50, p.transform.rotation);
			e.transform.parent = transform;
			lastUse = Time.time;
		}
	}

	public override void Deactivate()
	{
		if(e)
		{
			Destroy(e);
			audio.Stop();
			if(deactivateSounds.Length > 0)
			{
				int i = Random.Range(0, deactivateSounds.Length);
				audio.PlayOneShot(deactivateSounds[i]);
			}
		}
	}

	public void Update()
	{
		if(e && ammo > ammoUsage * Time.deltaTime)
		{
			e.transform.up = Vector3.up;
			// Spins the effect to a random angle about the vertical axis each frame.
			e.transform.Rotate(Vector3.up*999999*Random.value);

			Collider[] c = Physics.OverlapSphere(transform.position, 500);

			foreach(Collider col in c)
			{
				if(col.gameObject != p.gameObject)
				{
					Vector3 v = transform.position - col.ClosestPointOnBounds(transform.position);
					// Damage falls off linearly with distance. At 250 units m = 0.5, so a hitbox
					// there takes 155 damage per second instead of 310.
					float m = 1-Mathf.Clamp01(v.magnitude / 500);
					if(col.gameObject.GetComponent<Hitbox>())
					{
						col.gameObject.GetComponent<Hitbox>().ApplyExplosionDamage(m*310*Time.deltaTime, "radiation", int.Parse(GetComponent<PlayerController>().owner.ToString()));
					}
				}
			}

			ammo -= ammoUsage * Time.deltaTime;
		}

		// Deactivate does nothing once the effect is gone, so calling it every starved frame is
		// harmless.
		if(ammo < ammoUsage * Time.deltaTime)
		{
			Deactivate();
		}
	}
}
