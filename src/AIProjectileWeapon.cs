/*
 * Runs an AI gun that fires physical projectile objects instead of hitscan shots. Start derives
 * the weapon's range from the projectile's speed and travel time before the base burst timer
 * starts. Each Shoot call plays a random shot sound and spawns a projectile 5 units ahead of the
 * muzzle. It then launches the projectile with a scattered velocity and hands it a detonation
 * distance when timed detonation is on. A tinted muzzle flare that moves with the parent's body is
 * added when one is set.
 */
using UnityEngine;

public class AIProjectileWeapon : AIWeapon {
	public float scatter;
	public float penetration;
	
	public bool timedDetonation;
	
	public Texture2D projectileTex;
	
	public float projectileSpeed = 500f;
	
	public float projectileHealth = 200f;
	
	public float travelTime = 2f;
	
	public float explosionDamage = 50;
	public string explosionDamageType = "kinetic";
	
	public float projectileLength = 10;
	public float projectileWidth = 2;

	public void Start () {
		// Range is how far a projectile flies in its travel time, e.g. 500 units/s × 2 s = 1000
		// units.
		maxRange = projectileSpeed * travelTime;
		
		base.Start ();
	}
	
	public override void Shoot () {
		//audio
		if ( shotSounds.Length > 0 ) {
			int clip = Random.Range ( 0, shotSounds.Length );
			audio.PlayOneShot ( shotSounds [ clip ] );
		}
		
		Vector3 position = transform.position + transform.forward.normalized * 5f;
		
		GameObject o = (GameObject)Instantiate ( projectile, position, Quaternion.LookRotation ( transform.forward ) );
		
		//vector = muzzle velocity into direction, each directive with some deviation
		position = transform.forward * projectileSpeed;
		// Scatter only disturbs the horizontal axes, each by up to ±scatter/2, so shots stay in
		// the plane.
		position.x += scatter * ( Random.value - 0.5f );
		position.z += scatter * ( Random.value - 0.5f );
		o.GetComponent <AIProjectile> ().LaunchProjectile ( position, transform.parent.gameObject, this );
		
		if ( timedDetonation ) {
			// The value passed on is the squared distance from the muzzle to the aim point, not
			// the plain distance.
			position = aimPoint - transform.position;
			o.GetComponent <AIProjectile> ().setDetonationDistance ( position.sqrMagnitude );
		}
	
		//muzzle flare
		if ( muzzleFlare != null ) {
			GameObject mz = (GameObject)Instantiate ( muzzleFlare, transform.position, transform.rotation );
			// The flare copies the parent's velocity, so the parent transform must have a
			// rigidbody.
			mz.rigidbody.velocity = transform.parent.rigidbody.velocity;
			mz.renderer.material.SetColor ( "_TintColor", explosionColor );
		}
		
		lastShotTime = Time.time;
	}
}
