/*
 * Sets heat, fire rate, projectile, lock time and fixed kinetic explosion values, then selects the
 * AssaultTeleporter script. It does not call base.Activate.
 */
using UnityEngine;

public class ATBase : WeaponBase {
	
	public float lockTime;
	
	public override void Activate (WeaponConfig w) 
	{	
		w.heat = heat;
		w.shotsPerSecond = shotsPerSecond;
		
		w.projectile = hitEffect;
		
		w.lockTime = lockTime;
		
		w.explosionDamage = 1000;
		w.explosionRadius = 120;
		w.damageType = "kinetic";
		w.explosionDamageType = "kinetic";
		
		w.shotSounds = shotSounds;
		
		w.scriptName = "AssaultTeleporter";
	}
}
