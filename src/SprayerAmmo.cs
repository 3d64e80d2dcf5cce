/*
 * Modifies a sprayer config built by SprayerBase: it scales heat, damage, projectile speed and
 * ammo use, and replaces damage type, projectile, range, penetration, colour, scatter and sounds
 * outright.
 */
using UnityEngine;

public class SprayerAmmo : Module {
	
	/// <summary>
	/// These two fields have no initialiser, so an ammo module that leaves them at 0 sets the
	/// config's heat or damage to zero.
	/// </summary>
	public float heatMultiplier, damageMultiplier;
	public float speedMultiplier = 1.0f, ammoMultiplier = 1.0f;
	public string damageType;
	public GameObject projectile;
	public float travelTime, penetration;
	public bool singularity;
	public Color flareColor = Color.white;
	public float scatter;
	public AudioClip loopSound;
	public AudioClip[] stopSounds;
	
	public override void Activate (WeaponConfig w) {
		
		w.heat *= heatMultiplier;
		w.damage *= damageMultiplier;
		w.damageType = damageType;
		w.projectile = projectile;
		w.projectileSpeed *= speedMultiplier;
		w.travelTime = travelTime;
		w.penetration = penetration;
		w.singularity = singularity;
		w.ammoUsage *= ammoMultiplier;
		w.flareColor = flareColor;
		w.scatter = scatter;
		w.loopSound = loopSound;
		w.stopSounds = stopSounds;
		
	}
	
}
