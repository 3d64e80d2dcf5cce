/*
 * Scales a weapon setup's damage, explosion damage and radius, speed, spread, heat, fire rate,
 * ammo and projectile size, then sets the weapon pitch.
 */
using UnityEngine;

public class Barrel : Module {
	
	public float damageMultiplier;
	
	public float ammoMultiplier = 1;
	
	public float fireRateMultiplier = 1;
	public float speedMultiplier;
	public float scatterMultiplier;
	public float heatMultiplier;
	public float projectileLengthMultiplier;
	public float projectileWidthMultiplier;
	
	public float weaponPitch = 1;
	
	public override void Activate (WeaponConfig w) 
	{	
		w.damage *= damageMultiplier;
		w.explosionDamage *= damageMultiplier;
		
		// The radius changes by 30% of the damage change. Multiplier 1.5 and radius 100 give 100 +
		// 0.5 × 100 × 0.3 = 115; multipliers below 1 shrink it.
		w.explosionRadius += ((damageMultiplier-1) * w.explosionRadius) * 0.3f;
		w.projectileSpeed *= speedMultiplier;
		w.scatter *= scatterMultiplier;
		w.heat *= heatMultiplier;
		w.shotsPerSecond *= fireRateMultiplier;
		
		w.maxAmmo *= ammoMultiplier;
		
		w.projectileLength *= projectileLengthMultiplier;
		w.projectileWidth *= projectileWidthMultiplier;
		
		w.weaponPitch = weaponPitch;
	}
}
