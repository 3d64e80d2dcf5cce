/*
 * A flame projectile whose trigger sphere grows with its age, together with the sphere on its
 * parent. Each object entering the trigger takes explosion damage if a ray from the flame reaches
 * it within the current radius. With the weapon's singularity option, the flame also drags
 * rigidbodies toward the launcher's crosshair, or pickups toward the launcher. Movement, lights
 * and removal all act on the parent object.
 */
using UnityEngine;

public class Flame : Projectile {
	public float damage;
	public float growSpeed = 50;
	
	protected void FixedUpdate()
	{
		// Both radii grow linearly. With growSpeed 50 at 0.1 s, the own radius is 6 and the
		// parent's radius is 0.3 + 0.35 = 0.65.
		GetComponent<SphereCollider>().radius = 1 + timeSpentAlive * growSpeed;
		transform.parent.GetComponent<SphereCollider>().radius = 0.3f + timeSpentAlive * growSpeed * 0.07f;
	}
	
	public void OnTriggerEnter(Collider Other)
	{
		RaycastHit r;
		Vector3 rayTarget = Other.transform.position - transform.position;
		// The ray's length is capped at the current radius, so anything reached only past the
		// flame's edge takes no damage.
		if(Physics.Raycast(transform.position, rayTarget.normalized, out r, GetComponent<SphereCollider>().radius) && r.collider == Other && Other.gameObject.GetComponent<Hitbox>() != null)
		{
			Other.gameObject.GetComponent<Hitbox>().ApplyExplosionDamage(damage, w.damageType, playerNo);
		}
		
		if(w.singularity && Other.rigidbody && launcher && !Other.transform.Find("Effect"))
		{
			Vector3 dest = launcher.GetComponent<PlayerController>().Crosshair.transform.position;
			if(Other.GetComponent<Pickup>())
			{
				dest = launcher.transform.position;
			}
			Vector3 force = dest - Other.transform.position;
			// Pull is scaled down by log base 1.6 of mass, with mass floored at 1.6. Any mass up
			// to 1.6 gets the full pull, and a mass of 1.6³ ≈ 4.1 gets a third.
			force = force.normalized * damage/ Mathf.Log(Mathf.Max(Other.rigidbody.mass, 1.6f), 1.6f);
			// Moves the object directly as well as adding velocity, so the pull is felt even by
			// heavy bodies.
			Other.transform.position += force * 0.4f;
			Other.rigidbody.velocity += force * 20;
		}
	}	
	
	public void LaunchProjectile(Vector3 dir, GameObject l, WeaponConfig weap, int pNo)
	{
		projectileDirection = dir;
		launcher = l.gameObject;
		collisionIterator(l.transform);
		w = weap;
		// Velocity goes onto the parent's rigidbody, because the parent is the part that moves.
		transform.parent.rigidbody.velocity = dir;
		health = w.projectileHealth;
		playerNo = pNo;
	}
	
	public override void collisionIterator(Transform t)
	{
		if(t.collider)
		{
			Physics.IgnoreCollision(collider, t.collider);
			// The parent's collider must ignore the launcher too, or the grown parent sphere could
			// collide with it.
			Physics.IgnoreCollision(transform.parent.collider, t.collider);
		}
		foreach(Transform child in t)
		{
			if(child.gameObject.active)
			{
				collisionIterator(child);
			}
		}
	}
	
	public void Update()
	{
		if(transform.parent.transform.light)
		{
			if(transform.parent.transform.Find("Lightning"))
			{
				// Under a "Lightning" child the light flickers between −0.5 and 3.5. Otherwise it
				// stays between 1 and 2.
				transform.parent.light.intensity = Random.value * 4 - 0.5f;
			}
			else
			{
				transform.parent.light.intensity = Random.value + 1;
			}
		}
		
		base.Update();
	}
	
	public override void RemoveMe()
	{		
		// Removing the parent removes the flame with it.
		Destroy(transform.parent.gameObject);
	}
}
