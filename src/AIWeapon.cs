/*
 * Drives the burst timing, cooldowns and audio shared by AI weapons. Its fields also hold the
 * damage and explosion settings that subclasses read. startShooting opens a burst, and Update then
 * calls the virtual Shoot whenever the shot cooldown has passed. When the burst duration runs out,
 * Update stops shooting and the looping sound and plays a stop sound. Subclasses override Shoot to
 * create the actual shot, and they must set lastShotTime for the shot cooldown to apply.
 */
using UnityEngine;

public class AIWeapon : MonoBehaviour {
	//effects
	public GameObject muzzleFlare;
	public GameObject projectile;
	
	//sound
	public AudioClip loop;
	public AudioClip[] shotSounds;
	public AudioClip[] stopSounds;
	
	//shooting
	public bool shooting;
	public bool loaded;
	/// <summary>
	/// Time the current or most recent burst began; both the burst length and the burst cooldown
	/// are measured from it.
	/// </summary>
	protected float burstStart;
	public float burstDuration;
	public float burstCooldown;
	protected float lastShotTime;
	public float shotCooldown;
	
	public float damage = 10;
	public string damageType = "kinetic";
	public bool explosive;

	public Color explosionColor;
	public float explosionRadius = 50;
	public float explosionDetail = 1;
	public float sparksDetailMultiplier = 0.5f; //scale as number

	public bool shockwave;
	public bool smoke;

	public Material explosionA;
	public Material explosionB;

	public AudioClip[] explosionSounds;
	
	public GameObject hitEffect;
	public GameObject explosionEffect;
	
	public float explosionDuration = 0.3f;
	public float explosionObjectDuration = 1f;

	public float explosionVolume = 0.6f;

	public float maxRange;
	
	public Vector3 aimPoint;
	
	public void Start () {
		burstStart = Time.time;
	}
	
	void Update () {
		// lastShotTime is only advanced by overriding Shoot methods, so this base Shoot alone
		// would fire every frame.
		if ( shooting && Time.time > lastShotTime + shotCooldown ) {
			Shoot ();
		}
		
		if ( Time.time > burstStart + burstDuration && shooting ) {
			loaded = false;
			shooting = false;
			
			// The loop clip is only stopped if it is still the one assigned, leaving other clips
			// alone.
			if ( audio.clip == loop ) {
				audio.Stop ();
			}
			
			if ( stopSounds.Length > 0 ) {
				int clip2 = Random.Range ( 0, stopSounds.Length );
				audio.PlayOneShot ( stopSounds [ clip2 ] );
			}
		}
	}
	
	//for ease of adaption
	public virtual void Shoot () {
		//audio
		if ( shotSounds.Length > 0 ) {
			int clip = Random.Range ( 0, shotSounds.Length );
			audio.PlayOneShot ( shotSounds [ clip ] );
		}
	}
	
	public void startShooting () {
		// The cooldown counts from the previous burst's start, e.g. duration 2 and cooldown 5 let
		// a new burst begin 3 s after the last one ended.
		if ( Time.time > burstCooldown + burstStart && !shooting ) {
			
			burstStart = Time.time;
			shooting = true;

			//start loopable audio
			if ( loop ) {
				audio.loop = true;
				audio.clip = loop;
				audio.Play ();
			}
		}
	}
}
