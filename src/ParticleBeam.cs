/*
 * Fills a weapon config for a beam weapon after the shared reset in WeaponBase, selects the
 * "BeamWeapon" script, and puts the beam range into travel time.
 */
using UnityEngine;

public class ParticleBeam : WeaponBase {
	
	public Texture2D beamEffect;
	public float minBeamWidth = 3.5f, beamPulsate = 2.0f, beamFlicker = 1.0f, beamRange = 1500.0f;
	public Material explosionA, explosionB;
	
	public override void Activate (WeaponConfig w) {

		base.Activate(w);
		
		w.shotsPerSecond = 0.0001f;
		w.heat = heat;
		w.damage = damage;
		w.damageType = damageType;
		w.effect = hitEffect;
		
		w.muzzleFlare = hitEffect;
		w.projectileTex = beamEffect;
		w.flareColor = flareColor;
		
		w.maxAmmo = maxAmmo;
		w.ammoUsage = ammoUsage;
		
		w.explosionRadius = explosionRadius;
		
		w.scriptName = "BeamWeapon";
		
		w.loopSound = loopSound;
		w.stopSounds = stopSounds;
		w.shotSounds = null;
		w.weaponVolume = weaponVolume;
		
		w.minBeamWidth = minBeamWidth;
		w.beamPulsate = beamPulsate;
		w.beamFlicker = beamFlicker;
		w.travelTime = beamRange;
		
		w.lightning = true;
		
		// The base reset both explosion materials to null, so they stay null unless this beam
		// assigns its own.
		if (explosionA) {
			w.explosionA = explosionA;
		}
		if (explosionB) {
			w.explosionB = explosionB;
		}
		
	}
	
	/// <summary>
	/// Needs at least two components; a second component named "Heavy" and a first with weapName
	/// "Lance" give "Heavy Lance", and a second named "standard" adds no prefix.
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
