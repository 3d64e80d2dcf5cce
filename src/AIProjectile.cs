/*
 * Drives a single AI-fired projectile from launch to removal. LaunchProjectile copies every stat
 * and effect setting from the weapon, and tells the physics engine to ignore collisions with the
 * launcher's active colliders. Each tick it moves along its direction on the XZ plane. On network
 * clients it is also pulled toward the position received from the server. It ends in one of three
 * ways: a trigger hit on a sturdy enough Character, running out of travel time, or passing an
 * optional detonation distance. Explosive projectiles then call Explode; the rest are destroyed.
 */
using UnityEngine;

public class AIProjectile : MonoBehaviour {
	public float splashResist;
	public bool animate;
	public AIProjectileWeapon w;
	public GameObject launcher;

	public float health = 50;

	protected Vector3 serverPosition;
	protected Vector3 projectileDirection;
	/// <summary>
	/// Recorded at Start so the optional detonation distance is measured from the spawn point, not
	/// from the launcher.
	/// </summary>
	private Vector3 startPoint;
	
	protected float timeSpentAlive;
	public float travelTime;
	
	public float damage;
	public string damageType;
	public float penetration;
	
	public float explosionDamage;
	public string explosionDamageType;
	
	public bool explosive;
	private bool timedDetonation;
	/// <summary>
	/// Starts huge so the distance check can never fire before setDetonationDistance is called.
	/// </summary>
	private float sqrDetonationDistance = 1e13f;
	public float explosionRadius;

	public Color explosionColor;
	public float explosionDetail;
	public float sparksDetailMultiplier;
	
	public bool shockwave;
	public bool smoke;
	public float explosionDuration;
	public float explosionObjectDuration;
	public Material explosionA;
	public Material explosionB;
	public AudioClip[] explosionSounds;
	public float explosionVolume;
	
	public GameObject hitEffect;

	public GameObject explosionEffect;
	
	private void Start()
	{
		// Positions are cached here rather than in LaunchProjectile, so the client lerp target
		// starts at the spawn point.
		gameObject.active = true;
		serverPosition = transform.position;
		startPoint = transform.position;
		
		if(animate && renderer)
		{
			// The texture is a strip of six frames. Scale shows one sixth of it, and the offset
			// starts half a frame in.
			renderer.material.mainTextureScale = new Vector2(0.16666f, 1);
			renderer.material.mainTextureOffset = new Vector2(0.0833f, 0);
		}
	}
	
	private void Update()
	{
		if(animate && renderer && Random.value > 0.4f)
		{
			// Advances two frames (a third of the strip) on roughly 60% of frames, giving an
			// irregular flicker instead of a steady loop.
			renderer.material.mainTextureOffset += new Vector2(0.33333f, 0);
		}
		
		if(timedDetonation)
		{
			// Compared directly with the squared distance from startPoint, so the stored value is
			// used as-is.
			if((transform.position - startPoint).sqrMagnitude >= sqrDetonationDistance)
			{
				Explode();
			}
		}
		
		timeSpentAlive += Time.deltaTime;
		// Lifetime expiry: explosive rounds still detonate where they are, while plain ones simply
		// vanish.
		if(timeSpentAlive > travelTime)
		{
			if(explosive)
			{
				Explode();
			}
			else
			{
				Destroy(gameObject);
			}
		}
	}
		
	/// <summary>
	/// Remote call that lets another peer redirect the projectile. It only changes the vector
	/// FixedUpdate moves along.
	/// </summary>
	[RPC]
	public void setDirection(Vector3 newProjectileDirection)
	{
		projectileDirection = newProjectileDirection;
	}
	
	public void LaunchProjectile(Vector3 dir, GameObject l, AIProjectileWeapon weap)
	{
		projectileDirection = dir;
		launcher = l.gameObject;
		// Must run before any physics contact, or the projectile could hit its own launcher on
		// spawn.
		collisionIterator(l.transform);
		
		if(rigidbody)
			rigidbody.velocity = dir;
		w = weap;
		// All stats are copied from the weapon, so later changes to the weapon do not affect
		// projectiles already in flight.
		health = w.projectileHealth;
		
		if(animate)
		{
			// Only animated projectiles are resized and retextured, using the weapon's width and
			// length.
			transform.localScale = new Vector3(w.projectileWidth, 1, w.projectileLength);
			renderer.material.mainTexture = w.projectileTex;
		}

		travelTime = w.travelTime;
		damage = w.damage;
		damageType = w.damageType;
		penetration = w.penetration;
		explosionEffect = w.explosionEffect;
		hitEffect=w.hitEffect;
		explosionDamage = w.explosionDamage;
		explosionDamageType = w.explosionDamageType;
		explosive = w.explosive;
		explosionRadius = w.explosionRadius;
		explosionColor = w.explosionColor;
		explosionDetail = w.explosionDetail;	
		sparksDetailMultiplier = w.sparksDetailMultiplier;
		shockwave = w.shockwave;
		smoke = w.smoke;
		explosionDuration = w.explosionDuration;
		explosionObjectDuration = w.explosionObjectDuration;
		explosionA = w.explosionA;
		explosionB = w.explosionB;
		explosionSounds = w.explosionSounds;
		explosionVolume = w.explosionVolume;
	}
	
	public void FixedUpdate()
	{
		// The Y component is dropped, so the projectile always moves on the horizontal plane at
		// its spawn height.
		Vector3 v = new Vector3(projectileDirection.x*Time.deltaTime, 0, projectileDirection.z*Time.deltaTime);
		transform.position += v;
		
		if(Network.isClient && networkView != null)
		{
			// Blends 5×deltaTime of the way toward the last server position each step, smoothing
			// the correction instead of snapping.
			transform.position = Vector3.Lerp(transform.position, serverPosition, 5*Time.deltaTime);
		}
	}
	
	public void Explode()
	{
		Collider[] c = Physics.OverlapSphere(transform.position, explosionRadius);
		
		// These settings are written onto the explosionEffect object before Instantiate, so the
		// spawned copy inherits them.
		explosionEffect.GetComponent<Detonator>().size = explosionRadius * 0.8f;
		explosionEffect.GetComponent<Detonator>().color = explosionColor;
		explosionEffect.GetComponent<Detonator>().detail = explosionDetail;
		explosionEffect.GetComponent<DetonatorSparks>().detail = sparksDetailMultiplier;
		explosionEffect.GetComponent<Detonator>().autoCreateShockwave = shockwave;
		explosionEffect.GetComponent<Detonator>().autoCreateSmoke = smoke;
		explosionEffect.GetComponent<Detonator>().autoCreateGlow = true;
		explosionEffect.GetComponent<Detonator>().duration = explosionDuration;
		explosionEffect.GetComponent<Detonator>().destroyTime = explosionObjectDuration;
		explosionEffect.GetComponent<Detonator>().fireballAMaterial = explosionA;
		explosionEffect.GetComponent<Detonator>().fireballBMaterial = explosionB;
		explosionEffect.GetComponent<DetonatorSound>().sounds = explosionSounds;
		explosionEffect.GetComponent<DetonatorSound>().volumeMult = explosionVolume;
		
		Instantiate(explosionEffect, transform.position, Quaternion.identity);
		
		foreach(Collider col in c)
		{
			float ExplosionDamage = explosionDamage*150f;
			
			if(explosionDamageType == "kinetic")
			{
				ExplosionDamage *= 3;
			}
			
			Vector3 v = transform.position - col.ClosestPointOnBounds(transform.position);
			// Falloff from the nearest bounds point. With radius 20 and a collider 5 units away, m
			// = 1 − 5/20 = 0.75.
			float m = 1-Mathf.Clamp01(v.magnitude / explosionRadius);
			
			// Pickups and objects with an "Effect" child are not pushed.
			if(col.rigidbody != null && !col.GetComponent<Pickup>() && !col.transform.Find("Effect"))
			{
				// Force is explosionDamage×150 (tripled for "kinetic"), applied out to 1.3× the
				// damage radius. Example: explosionDamage 10 gives 1500, or 4500 if kinetic.
				col.rigidbody.AddExplosionForce(ExplosionDamage, transform.position, explosionRadius * 1.3f,0);
			}
			
			RaycastHit r;
			Vector3 rayTarget = col.transform.position - transform.position;
			// Line-of-sight test: damage is applied only when the first thing hit toward the
			// collider's centre is that collider itself.
			if(Physics.Raycast(transform.position, rayTarget.normalized, out r, rayTarget.magnitude) && r.collider == col && col.gameObject.GetComponent<Hitbox>())
			{
				col.gameObject.GetComponent<Hitbox>().ApplyExplosionDamage(m * explosionDamage, explosionDamageType);
			}
		}

		Destroy(gameObject);
	}
	
	public void OnTriggerEnter(Collider Other)
	{
		if(Other.gameObject.GetComponent<Hitbox>() != null)
		{
			// Direct damage is applied on every hitbox contact, before deciding whether the
			// projectile stops.
			Other.gameObject.GetComponent<Hitbox>().ApplyDamage(damage, damageType);
			
			// The projectile only stops if the hit Character's health still exceeds penetration.
			// Otherwise it passes through and can hit more targets.
			if(Other.gameObject.GetComponent<Character>() && Other.gameObject.GetComponent<Character>().health > penetration)
			{
				if(explosive)
				{
					Explode();
				}
				        
				else
				{	            	
					Destroy(gameObject);
				}
			}
			
			// Knockback is damage×200, tripled for "kinetic". Example: damage 5 gives 1000, or
			// 3000 if kinetic.
			float knockbackForce = damage * 200;
			
			if(damageType == "kinetic")
			{
				knockbackForce *= 3;
			}
			
			if(Other.rigidbody)
			{
				Other.rigidbody.AddForce(transform.forward* knockbackForce);
			}
			
			// The hit effect is spawned only when there is no networkView or the game is offline.
			if(hitEffect != null && (networkView == null || Network.peerType == NetworkPeerType.Disconnected))
			{	
				GameObject h = (GameObject)Instantiate(hitEffect, transform.position+transform.forward*collider.bounds.extents.z, Quaternion.LookRotation(-projectileDirection));
				h.renderer.material.SetColor("_TintColor", explosionColor);
			}
		}
	}
	
	/// <summary>
	/// Recurses through only the active children, so inactive parts of the launcher keep their
	/// collisions.
	/// </summary>
	public void collisionIterator(Transform t)
	{
		if(t.collider)
		{
			Physics.IgnoreCollision(collider, t.collider);
		}
		foreach(Transform child in t)
		{
			if(child.gameObject.active)
			{
				collisionIterator(child);
			}
		}
	}	
	
	public void ApplyDamage(float damage)
	{
		health -= damage;
	}
	
	/// <summary>
	/// Both branches must serialize position and then forward in the same order, or the values
	/// would be swapped.
	/// </summary>
	private void OnSerializeNetworkView(BitStream stream, NetworkMessageInfo info)
	{
		if(stream.isWriting)
		{
			Vector3 pos = transform.position;
			Vector3 forward = transform.forward;
			stream.Serialize(ref pos);
			stream.Serialize(ref forward);
		}
		else
		{
			Vector3 receivedPos = Vector3.zero;
			Vector3 receivedForward = Vector3.zero;
			stream.Serialize(ref receivedPos);
			stream.Serialize(ref receivedForward);
						
			serverPosition = receivedPos;	
			// Rotation is applied immediately, while position is only stored for FixedUpdate to
			// approach gradually.
			transform.rotation = Quaternion.LookRotation(receivedForward);
		}
	}
	
	public void setDetonationDistance(float dist)
	{
		sqrDetonationDistance = dist;
		timedDetonation = true;
	}
}
