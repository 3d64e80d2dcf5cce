/*
 * Runs WeaponBase's Activate, then overwrites the setup with the mine's own damage, ammo,
 * explosion and sound values. It forces one projectile with no spread, inertia or lock, and
 * selects MineLayer. GetName builds the weapon name from component names.
 */
using UnityEngine;

public class MineBase : WeaponBase {
	
	public float health = 40;
	public float travelTime;
	public float drag;
	public float launchVelocity;
	public GameObject mine;
	public Color mineColor;
	
	public override void Activate (WeaponConfig w) 
	{	
		base.Activate (w);
		
		w.damage = damage;
		w.damageType = damageType;
		w.shotsPerSecond = shotsPerSecond;
		// The launch velocity is stored negated.
		w.projectileSpeed = -launchVelocity;
		w.inertiaMultiplier = 0;
		w.projectileNumber = 1;
		w.scatter = 0;
		w.travelTime = travelTime;
		w.drag = drag;
		w.maxAmmo = maxAmmo;
		w.ammoUsage = ammoUsage;
		w.lockTime = 0;
		
		w.serverSide = true;
		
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
		
		w.scriptName = "MineLayer";
		
		w.weaponVolume = weaponVolume;
		w.shotSounds = shotSounds;
		
		w.explosionSounds = explosionSounds;
		w.explosionVolume = explosionVolume;
		
		w.projectile = mine;
		w.mineColor = mineColor;
		
		w.scale = 1;
		
		w.projectileHealth = health;
	}
	
	public override string GetName(WeaponConfig w)
	{
		string name = null;
		
		// The name is weapon component 1, weapon component 0, then this base's own
		// components[1].moduleType, space-separated. Appending to null yields just the text. Both
		// lists need at least two entries.
		name += w.components[1].name + " ";
		
		name += w.components[0].name + " ";
		
		name += components[1].moduleType;
		
		return name;
	}
}
