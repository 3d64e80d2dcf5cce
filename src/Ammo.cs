/*
 * Scales a weapon setup already filled by earlier modules. Most numeric fields multiply an
 * existing value, so a multiplier left at 0 zeroes that stat, while fields that default to 1 leave
 * it unchanged. Damage type, flare colour and projectile texture always replace the weapon's;
 * explosion colour, hit effect, explosion materials and warhead replace it only when set.
 */
using UnityEngine;

public class Ammo : Module {
	
	public float damageMultiplier;
	public string damageType;
	public float speedMultiplier;
	public float scatterMultiplier;
	public int projectileNumber;
	public float speedDamageBonus;
	public float penetrationMultiplier = 1;
	public float heatMultiplier = 1;
	public float explosionReplacementDamage;
	
	public float ammoMultiplier = 1;
	
	public bool singularity;
	
	public bool explosive;
	public float explosiveDamageMultiplier;
	public float explosiveRadiusMultiplier = 1;
	public string explosiveDamageType;
	public bool setTimedDetonation;
	public bool timedDetonation;
	
	public float projectileLengthMultiplier;
	public float projectileWidthMultiplier;
	
	public Texture2D projectileTex;
	public Color flareColor = Color.white;
	public Color explosionColor;
	public GameObject hitEffect;
	public Material explosionA;
	public Material explosionB;
	
	public Color mineColor;
	
	public bool lightning = false;
	
	public Transform warhead;
	
	public override void Activate (WeaponConfig w) 
	{	
		w.damage *= damageMultiplier;
		w.damageType = damageType;
		w.projectileSpeed *= speedMultiplier;
		w.scatter *= scatterMultiplier;
		w.projectileNumber *= projectileNumber;
		// The bonus grows with the already-scaled speed. Damage 10, speed 200 and bonus 0.001 give
		// 10 + 2000 × 0.001 = 12. Penetration below uses the same formula.
		w.damage += (w.projectileSpeed * w.damage) * speedDamageBonus;
		w.penetration *= penetrationMultiplier;
		w.penetration += (w.projectileSpeed * w.penetration) * speedDamageBonus;
		w.heat *= heatMultiplier;
		w.singularity = singularity;
		
		w.maxAmmo *= ammoMultiplier;
    	
		// Non-explosive ammo switches explosions off. If the weapon was explosive, damage first
		// gains the explosionReplacementDamage fraction: 20 with 0.5 becomes 30. Explosive ammo
		// leaves the flag as it was.
		if(!explosive)
		{	
			if(w.explosive)
    		{
    			w.damage += w.damage * explosionReplacementDamage;
    		}
			
			w.explosive = explosive;
		}
		// Explosion scaling runs for every ammo type, even when explosions were just switched off.
		w.explosionDamage *= explosiveDamageMultiplier;
		w.explosionRadius *= explosiveRadiusMultiplier;
		w.explosionDamageType = explosiveDamageType;
		
		if(setTimedDetonation)
			w.timedDetonation = timedDetonation;
		
		w.projectileLength *= projectileLengthMultiplier;
		w.projectileWidth *= projectileWidthMultiplier;
		w.projectileTex = projectileTex;
		
		w.flareColor = flareColor;
		
		// Black counts as unset and keeps the weapon's existing explosion colour.
		if(explosionColor!=Color.black)
			w.explosionColor = explosionColor;
		
		if(hitEffect)
			w.effect = hitEffect;
		
		if(explosionA)
			w.explosionA = explosionA;
		
		if(explosionB)
			w.explosionB = explosionB;
		
		w.lightning = lightning;
		
		if(warhead!=null)
			w.warhead = warhead;
		
		w.mineColor = mineColor;
	}
}
