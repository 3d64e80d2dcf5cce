/*
 * Adjusts a weapon config that its base already filled: it scales ammo, travel time and scatter,
 * and replaces guidance, engine or lock time only when this module sets them.
 */
using UnityEngine;

public class MissileComponent : Module {

	public float ammoMultiplier = 1.0f, travelTimeMultiplier = 1.0f, scatterMultiplier = 1.0f;
	public float lockTime;
	public Transform guidanceSystem, engine;
	
	public override void Activate (WeaponConfig w) {
		
		w.maxAmmo *= ammoMultiplier;
		w.travelTime *= travelTimeMultiplier;
		w.scatter *= scatterMultiplier;
		
		if (guidanceSystem != null) {
			w.guidanceSystem = guidanceSystem;
		}
		if (engine != null) {
			w.engine = engine;
		}
		// A lock time of zero leaves the config's lock time unchanged.
		if (lockTime != 0) {
			w.lockTime = lockTime;
		}
		
	}
	
}
