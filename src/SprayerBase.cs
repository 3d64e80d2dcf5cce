/*
 * Sets up a weapon config for a short-range sprayer. After WeaponBase's reset, it copies the base
 * stats, selects the "Sprayer" script, fixes travel time at 0.5 and clears singularity so that an
 * ammo module can set it again.
 */
using UnityEngine;

public class SprayerBase : WeaponBase {

	public float projectileSpeed;
	public GameObject projectile;
	public float scatter = 15.0f;
	
	public override void Activate (WeaponConfig w) {
		
		base.Activate(w);
		
		w.projectileSpeed = projectileSpeed;
		w.heat = heat;
		w.damage = damage;
		w.damageType = damageType;
		w.projectile = projectile;
		w.maxAmmo = maxAmmo;
		w.ammoUsage = ammoUsage;
		w.loopSound = loopSound;
		w.stopSounds = stopSounds;
		w.weaponVolume = weaponVolume;
		w.shotSounds = shotSounds;
		w.scriptName = "Sprayer";
		w.muzzleFlare = muzzleFlare;
		
		w.travelTime = 0.5f;
		
		w.scatter = scatter;
		w.singularity = false;
		
	}
	
	/// <summary>
	/// Names the weapon with the second component's name, unless that name is "standard", followed
	/// by the first component's weapName.
	/// </summary>
	public override string GetName(WeaponConfig w) {
		string returnString = null;
		if (w.components[1].name != "standard") {
			returnString += w.components[1].name + " ";
		}
		returnString += w.components[0].weapName;
		return returnString;
	}
	
}
