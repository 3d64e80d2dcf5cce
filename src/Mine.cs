/*
 * A mine held at height 40 that blinks its light while waiting. It explodes when its optional
 * lifetime runs out or its health reaches zero. The detonator child triggers it on proximity.
 */
using UnityEngine;

public class Mine : Projectile {
	
	float blinkTime;
	
	public void Update()
	{
		// A travelTime of 0 means the mine never times out.
		if(travelTime != 0 && timeSpentAlive > travelTime)
		{
			Explode();
		}
		if(health <= 0)
		{
			Explode();
		}
		
		// Toggles the light once more than 0.4 s has built up, giving a steady blink.
		if(blinkTime > 0.4f && transform.Find("Point light"))
		{
			transform.Find("Point light").light.enabled = !transform.Find("Point light").light.enabled;
			blinkTime = 0;
		}
		
		blinkTime += Time.deltaTime;
		timeSpentAlive += Time.deltaTime;
		
		transform.position = new Vector3(transform.position.x, 40, transform.position.z);
	}
	
	public void FixedUpdate()
	{
		// Height is pinned in both loops so neither physics nor frame updates can move it off the
		// plane.
		transform.position = new Vector3(transform.position.x, 40, transform.position.z);
	}
	
	public void LaunchProjectile(Vector3 dir, GameObject l, WeaponConfig weap, int pNo)
	{
		// Must be set before any trigger contact so the mine ignores its own layer.
		transform.Find("Detonator").GetComponent<MineDetonator>().launcher = l;
		
		projectileDirection = dir;
		launcher = l;
		collisionIterator(l.transform);
		w = weap;
		
		if(rigidbody.isKinematic == false)
		{
			// Kinematic mines are placed, not thrown, so velocity is left alone.
			rigidbody.velocity = dir;
		}
		
		health = w.projectileHealth;
		playerNo = pNo;
	}
}
