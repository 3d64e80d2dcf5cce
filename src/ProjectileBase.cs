/*
 * Turns a projectile weapon's settings into a weapon config. After the shared reset in WeaponBase,
 * it selects the "ProjectileWeapon" script and copies its damage, firing, ballistic, explosion,
 * visual and sound values onto the config, replacing whatever an earlier base wrote there. The
 * name it reports lists every non-standard component ahead of its own object name.
 */
using UnityEngine;

public class ProjectileBase : WeaponBase {
	
	public float travelTime = 2.0f;
	public float projectileSpeed;
	public float scatter;
	public float inertiaMultiplier;
	public float penetration;
	public int projectileNumber;
	public bool explosive;
	public bool timedDetonation;
	public bool serverSide;
	public GameObject projectile;
	public Texture2D projectileTex;
	public float projectileLength;
	public float projectileWidth;
	public bool animateProjectile;
	
	public override void Activate (WeaponConfig w) {
		
		base.Activate(w);
		
		w.scriptName = "ProjectileWeapon";
		
		w.damage = damage;
		w.damageType = damageType;
		w.shotsPerSecond = shotsPerSecond;
		w.heat = heat;
		
		w.projectileSpeed = projectileSpeed;
		w.scatter = scatter;
		w.inertiaMultiplier = inertiaMultiplier;
		w.penetration = penetration;
		w.projectileNumber = projectileNumber;
		w.travelTime = travelTime;
		w.maxAmmo = maxAmmo;
		w.ammoUsage = ammoUsage;
		w.serverSide = serverSide;
		
		w.explosionRadius = explosionRadius;
		w.explosionDamage = explosionDamage;
		w.explosionDamageType = explosionDamageType;
		w.explosive = explosive;
		w.timedDetonation = timedDetonation;
		
		// These assign the config's projectile and effect references directly, so a reference this
		// base leaves unset becomes null on the config.
		w.projectile = projectile;
		w.projectileTex = projectileTex;
		w.flareColor = flareColor;
		w.projectileLength = projectileLength;
		w.projectileWidth = projectileWidth;
		w.animateProjectile = animateProjectile;
		
		w.effect = hitEffect;
		w.muzzleFlare = muzzleFlare;
		w.explosionDetail = explosionDetail;
		w.explosionColor = explosionColor;
		w.sparksDetailMultiplier = sparksDetailMultiplier;
		w.shockwave = shockwave;
		w.smoke = smoke;
		w.glow = glow;
		w.explosionDuration = explosionDuration;
		w.explosionObjectDuration = explosionObjectDuration;
		
		w.weaponVolume = weaponVolume;
		w.loopSound = loopSound;
		w.stopSounds = stopSounds;
		w.shotSounds = shotSounds;
		w.explosionSounds = explosionSounds;
		w.explosionVolume = explosionVolume;
		
	}
	
	/// <summary>
	/// Each component not named "standard" adds its name and a space, in order; components
	/// "standard" and "Rapid" on a base named "Cannon" give "Rapid Cannon". Appending to the null
	/// start works like appending to an empty string.
	/// </summary>
	public override string GetName(WeaponConfig w) {
		string returnString = null;
		for (int i = 0; i < w.components.Length; i++) {
			if (w.components[i].name != "standard") {
				returnString += w.components[i].name + " ";
			}
		}
		returnString += this.name;
		return returnString;
	}
	
}
