/*
 * A missile steered by two child components. configureMissile spawns a GuidanceSystem and an
 * Engine, activates the guidance, and copies the travel time. Each physics step the guidance's
 * normalized direction is handed to the engine, and height is pinned at 40. It explodes when its
 * time runs out or its health is gone. On removal it detaches its smoke trail.
 */
using UnityEngine;

public class Missile : Projectile {
	public GuidanceSystem guidanceSystem;
	public Engine engine;

	public void FixedUpdate()
	{
		engine.ProcessMovement(guidanceSystem.findMoveDirection().normalized);
		transform.position = new Vector3(transform.position.x, 40, transform.position.z);
	}
	
	public void Update()
	{
		timeSpentAlive += Time.deltaTime;
		if(timeSpentAlive > travelTime)
		{
			Explode();
		}
		if(health <= 0)
		{
			Explode();
		}
	}
	
	/// <summary>
	/// Needs w assigned beforehand, because the engine offset and travel time both read from it.
	/// </summary>
	public void configureMissile(Transform gS, Transform E)
	{		
		Transform t = (Transform)Instantiate(gS, transform.position, transform.rotation);
		t.parent = transform;
		guidanceSystem = t.GetComponent<GuidanceSystem>();
		guidanceSystem.Activate();
		// The engine is placed 9 units behind the missile, scaled by the weapon's scale.
		Transform t1 = (Transform)Instantiate(E, transform.position - 9 * transform.forward * w.scale, transform.rotation);
		t1.parent = transform;
		engine = t1.GetComponent<Engine>();

		travelTime = w.travelTime;
	}
	
	public void LostTarget()
	{
		// Restarts the lifetime with 1–2 seconds left, so a missile without a target
		// self-destructs shortly.
		timeSpentAlive = 0;
		travelTime = 1 + Random.value;
	}
	
	public override void RemoveMe()
	{
		// The smoke trail stops emitting and is unparented, so it can fade out after the missile
		// is destroyed.
		if(engine.transform.Find("missileSmoke"))
		{
			engine.transform.Find("missileSmoke").GetComponent<ParticleEmitter>().emit = false;
			engine.transform.Find("missileSmoke").GetComponent<Sparks>().enabled = true;
			engine.transform.Find("missileSmoke").transform.parent = null;
		}
		
		base.RemoveMe();
	}
}
