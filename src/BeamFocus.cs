/*
 * Scales heat, damage and ammo usage, sets the beam's width, pulse and flicker, swaps effects and
 * sounds where given, and can switch the weapon to the BeamCannon script.
 */
using UnityEngine;

public class BeamFocus : Module {
	
	public GameObject muzzleFlare;
	public GameObject beamCannonFlare;
	public float heatMultiplier = 1;
	public float damageMultiplier = 1;
	public float ammoUsageMultiplier = 1;
	
	public bool beamCannon;
	
	public float beamWidth = 3.5f;
	public float beamPulsate = 2;
	public float beamFlicker = 1;
	
	public AudioClip loopSound;
	public AudioClip[] stopSounds;
	public AudioClip[] explosionSounds;
	
	public override void Activate (WeaponConfig w) 
	{	
		w.heat *= heatMultiplier;
		w.damage *= damageMultiplier;
		
		// Singularity beams, flagged by an earlier module, get a further ×1.5. Damage 40 with
		// multiplier 1.2 becomes 48, then 72.
		if(w.singularity)
			w.damage *= 1.5f;
		
		w.minBeamWidth = beamWidth;
		w.beamPulsate = beamPulsate;
		w.beamFlicker = beamFlicker;
		
		w.ammoUsage *= ammoUsageMultiplier;
		
		if(muzzleFlare)
			w.effect = muzzleFlare;
		
		if(beamCannonFlare)
			w.projectile = beamCannonFlare;
		
		if(loopSound)
			w.loopSound = loopSound;
		
		if(stopSounds.Length>0)
			w.stopSounds = stopSounds;
		
		// Replaced unconditionally, even with an empty array.
		w.explosionSounds = explosionSounds;
		
		if(beamCannon)
			w.scriptName = "BeamCannon";
	}
}
