/*
 * Shared base for weapon bases, and itself a module. Activate clears per-weapon state on the
 * config before a subclass writes its own values, and GetName returns the object's name.
 */
using UnityEngine;

public class WeaponBase : Module {
	
	public bool empty;
	public bool ammo;
	public bool backups;
	public float heat, damage;
	public string damageType;
	public float explosionRadius, explosionDamage;
	public string explosionDamageType;
	public float shotsPerSecond;
	public float maxAmmo;
	public float ammoUsage;
	public GameObject muzzleFlare;
	public GameObject hitEffect;
	public Color flareColor = Color.white;
	public float explosionDetail;
	public Color explosionColor;
	public float sparksDetailMultiplier;
	public bool shockwave, smoke, glow;
	public float explosionDuration, explosionObjectDuration;
	public float weaponVolume = 0.6f;
	public AudioClip loopSound;
	public AudioClip[] stopSounds;
	public AudioClip[] shotSounds;
	public AudioClip[] explosionSounds;
	public float explosionVolume;
	public ModuleArray[] components;
	
	public virtual void Activate (WeaponConfig w) {
		// The old Weapon script is destroyed at once, not at the end of the frame, so that the
		// GetComponent call in WeaponConfig.Initialize finds the newly added script and not the
		// old one.
		if (w.weaponObject.GetComponent<Weapon>()) {
			DestroyImmediate(w.weaponObject.GetComponent<Weapon>());
		}
		if (empty || ammo || backups) {
			w.scriptName = "EmptyWeapon";
		}
		// The explosion flags and materials are reset so that values from a previous base don't
		// carry over into this one.
		w.explosive = false;
		w.timedDetonation = false;
		w.explosionA = null;
		w.explosionB = null;
		w.empty = empty;
		w.ammo = ammo;
		w.backups = backups;
	}
	
	public virtual string GetName(WeaponConfig w) {
		return this.name;
	}
	
}
