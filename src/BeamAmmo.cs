/*
 * Sets beam heat, damage and damage type outright, stores beamRange in travelTime, and scales ammo
 * usage, explosion radius and the beam width, pulse and flicker. Explosion materials and the loop
 * sound replace the weapon's only when given.
 */
using UnityEngine;

public class BeamAmmo : Module {
	
	public float heat;
	public float damage;
	
	public string damageType;
	
	public Texture2D beamEffect;
	public Color flareColor = Color.white;
	public float beamRange;
	public float beamSizeMultiplier = 1;
	
	public float ammoUsageMultiplier = 1;
	
	public bool singularity;
	
	public bool lightning;
	
	public float radiusMult = 1;
	
	public AudioClip loopSound;
	public AudioClip[] stopSounds;
	
	public Material explosionA;
	public Material explosionB;
	
	public float weaponPitch = 1;
	
	public override void Activate (WeaponConfig w) 
	{	
		w.heat = heat;
		w.damage = damage;
		w.damageType = damageType;
		w.projectileTex = beamEffect;
		w.flareColor = flareColor;
		w.travelTime = beamRange;
		w.ammoUsage *= ammoUsageMultiplier;
		
		w.singularity = singularity;
		w.explosionRadius *= radiusMult;
		w.lightning = lightning;
		
		w.minBeamWidth *= beamSizeMultiplier;
		w.beamPulsate *= beamSizeMultiplier;
		w.beamFlicker *= beamSizeMultiplier;
		
		if(explosionA)
			w.explosionA = explosionA;
		
		if(explosionB)
			w.explosionB = explosionB;
		
		if(loopSound)
			w.loopSound = loopSound;
		
		// An empty array keeps the weapon's existing stop sounds.
		if(stopSounds.Length>0)
			w.stopSounds = stopSounds;
		
		w.weaponPitch = weaponPitch;
	}
}
