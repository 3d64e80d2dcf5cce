/*
 * Turns a weapon config into a multi-projectile pod: it sets projectile count, scatter and scale,
 * and scales damage, explosion, projectile health and fire rate.
 */
using UnityEngine;

public class Pod : Module {

	public float radiusMultiplier, damageMultiplier, scale, ammoReduction, shotsPerSecondMultiplier;
	public float scatter;
	public int projectileNumber;
	
	public override void Activate (WeaponConfig w) {
		
		w.projectileNumber = projectileNumber;
		w.scatter = scatter;
		
		w.explosionRadius *= radiusMultiplier;
		w.explosionDamage *= damageMultiplier;
		
		w.damage *= damageMultiplier;
		
		w.scale = scale;
		
		w.projectileHealth *= damageMultiplier;
		
		// Ammo is reduced before it is multiplied, so 1000 ammo with a reduction of 200 and 3
		// projectiles gives 2400.
		w.maxAmmo -= ammoReduction;
		w.maxAmmo *= projectileNumber;
		
		w.shotsPerSecond *= shotsPerSecondMultiplier;
		w.explosionDuration *= scale;
		
	}
	
}
