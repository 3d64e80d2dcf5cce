/*
 * Runs WeaponBase's Activate, then overwrites the setup with missile damage, launch speed, travel
 * time, ammo, projectile count and explosion values. It always makes the weapon explosive, passes
 * on the guidance system, engine and missile prefab, and selects Launcher. GetName composes the
 * name from four weapon components.
 */
using UnityEngine;

public class MissileBase : WeaponBase {
	
	public float health = 40;
	public float travelTime = 8;
	public float launchSpeed;
	public int projectileNumber;
	public GameObject missile;
	public Transform guidanceSystem;
	public Transform engine;
	
	public override void Activate (WeaponConfig w) 
	{	
		base.Activate(w);
		
		w.damage = damage;
		w.damageType = damageType;
		w.shotsPerSecond = shotsPerSecond;
		w.projectileSpeed = launchSpeed;
		w.inertiaMultiplier = 1;
		w.travelTime = travelTime;
		w.maxAmmo = maxAmmo;
		w.ammoUsage = ammoUsage;
		w.lockTime = 0;
		w.projectileNumber = projectileNumber;
		
		w.serverSide = true;
		w.scale = 1;
		
		w.explosive = true;
		
		w.explosionRadius = explosionRadius;
		w.explosionDamage = explosionDamage;
		w.explosionDamageType = explosionDamageType;
		w.explosionDetail = explosionDetail;
		w.explosionColor = explosionColor;
		w.sparksDetailMultiplier = sparksDetailMultiplier;
		w.shockwave = shockwave;
		w.smoke = smoke;
		w.glow = glow;
		w.explosionDuration = explosionDuration;
		w.explosionObjectDuration = explosionObjectDuration;
		
		w.scriptName = "Launcher";
		
		w.weaponVolume = weaponVolume;
		w.shotSounds = shotSounds;
		
		w.explosionSounds = explosionSounds;
		w.explosionVolume = explosionVolume;
		
		w.guidanceSystem = guidanceSystem;
		w.engine = engine;
		w.projectile = missile;
		w.flareColor = flareColor;
		
		w.projectileHealth = health;
	}
	
	public override string GetName(WeaponConfig w)
	{
		string name = null;
		
		name += w.components[0].name + " ";
		
		// A first component named "laser" adds "guided".
		if(w.components[0].name == "laser")
			name += "guided ";
		
		name += w.components[3].name + " ";
		name += w.components[2].name + " ";
		
		// Component 1 picks the noun: "rocket booster" gives "rockets" and "vectored thruster"
		// gives "missiles". Any other name leaves a trailing space with no noun. For names laser,
		// rocket booster, x, y the result is "laser guided y x rockets".
		if(w.components[1].name == "rocket booster")
			name += "rockets";
		
		if(w.components[1].name == "vectored thruster")
			name += "missiles";
		
		return name;
	}
}
