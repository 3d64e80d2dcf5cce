/*
 * Holds every setting of one weapon and rebuilds them from a weapon base plus a list of modules.
 * RefreshWeapon clears a few flags, lets the base write its values, and then lets each non-null
 * module adjust them in array order, so module multipliers act on the base's numbers. Initialize
 * binds the config to a mount on the player, refreshes it, attaches the script the base chose,
 * hands that script this config and sets its audio pitch.
 */
using UnityEngine;

public class WeaponConfig : MonoBehaviour {

	public WeaponBase weaponBase;
	public Module[] components;
	public GameObject weaponObject;
	public string scriptName;
	public bool serverSide;
	public bool empty, ammo, backups;
	public float heat, damage;
	public string damageType;
	public bool singularity;
	public float weaponVolume, explosionVolume;
	public AudioClip loopSound;
	public AudioClip[] stopSounds, explosionSounds, shotSounds;
	public bool timedDetonation, explosive;
	public Color explosionColor;
	public float shotsPerSecond = 1.25f, maxAmmo = 1000, ammoUsage = 1, weaponPitch = 1;
	public int projectileNumber = 1;
	public float explosionRadius = 30, explosionDamage = 100, explosionDetail;
	public string explosionDamageType = "explosive";
	public float sparksDetailMultiplier;
	public float travelTime = 2.0f, inertiaMultiplier = 1.0f;
	public float projectileHealth = 300.0f;
	public float projectileLength = 4, projectileWidth = 1;
	public bool shockwave, smoke, glow;
	public float explosionDuration, explosionObjectDuration;
	public Material explosionA, explosionB;
	public GameObject explosionEffect;
	public bool lightning;
	
	public Transform guidanceSystem, warhead, engine;
	public float lockTime;
	
	public Color mineColor;
	
	public float drag;
	
	//Projectile variables
	public float projectileSpeed;
	public float scatter;
	public float penetration;
	public GameObject effect, projectile;
	public Texture2D projectileTex;
	public bool animateProjectile = true;
	public GameObject muzzleFlare;
	public Color flareColor = Color.white;
	public PlayerController playerController;
	
	//Hitscan
	public float minBeamWidth = 3.5f, beamPulsate = 2.0f, beamFlicker = 1.0f;
	
	public float scale = 1;
	
	public void RefreshWeapon () {
		
		singularity = false;
		explosive = false;
		timedDetonation = false;
		
		weaponBase.Activate(this);
		foreach (Module mod in components) {
			if (mod) {
				mod.Activate(this);
			}
		}
		
	}
	
	public void Initialize(PlayerController p, string n, string type) {
		// Primary weapons are found under the player's weaponPath plus n, and secondaries under
		// "Torso" plus n; any other type leaves weaponObject as it was.
		if (type == "primary") {
			weaponObject = p.transform.Find(p.weaponPath + n).gameObject;
		}
		if (type == "secondary") {
			weaponObject = p.transform.Find("Torso" + n).gameObject;
		}
		
		playerController = p;
		
		// This must run before AddComponent, because the base chooses scriptName during
		// activation.
		RefreshWeapon();
		weaponObject.AddComponent(scriptName);
		weaponObject.GetComponent<Weapon>().SetConfig(this, p);
		
		weaponObject.audio.pitch = weaponPitch;
		
	}
	
}
