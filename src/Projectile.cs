using UnityEngine;

/// <summary>
/// Runs a projectile from launch until it is destroyed. LaunchProjectile must run first, because it
/// stores the weapon config w that Update, Explode and the hit handlers read. Each physics step
/// moves the projectile and on clients pulls it toward the server position. It then sweeps the path
/// with a raycast so fast shots still trigger OnTriggerEnter. Hits deal direct damage, push
/// rigidbodies, may plant a singularity, and either stop the projectile or let it pass through.
/// Explode runs on the server or offline and applies splash damage that falls off with distance and
/// is reduced by obstacles, along with a blast force. Clients then spawn the explosion visual by
/// RPC.
/// </summary>
public class Projectile : MonoBehaviour {
	public float splashResist;
	public bool animate;
	public GameObject launcher;
	public int playerNo;
	public WeaponConfig w;
	public Vector3 serverPosition;
	
	//timers and quick references
	protected Vector3 projectileDirection;

	/// <summary>
	/// A squared distance from startPoint; it is compared with squared displacement, so callers
	/// must pass a squared value.
	/// </summary>
	private float sqrDetonationDistance;
	
	private Vector3 startPoint;
	
	protected float timeSpentAlive;
	public float travelTime;
	
	public float health = 200f;
	
	private Vector3 previousPosition;
	
	/// <summary>
	/// Smallest half-extent of the collider; any step longer than this could skip past thin
	/// geometry, so it triggers a raycast.
	/// </summary>
	private float minimumExtent;
	/// <summary>
	/// Example: extents of (1, 0.5, 5) give a minimum of 0.5, a partial extent of 0.45 and a
	/// squared minimum of 0.25.
	/// </summary>
	private float partialExtent; //in case hits get too close, modulo value used to prevent checks on current collission
	private float sqrMinimumExtent;
	
	/// <summary>
	/// Remembers the last collider hit by the sweep, so the projectile is only snapped back the
	/// first time it meets a given collider.
	/// </summary>
	private Collider lastCollidedWith;
	
	void Start () {
		gameObject.active = true;
		
		serverPosition = transform.position;
		
		startPoint = transform.position;
		
		if ( animate && renderer ) {
			// Shows one sixth of the texture across, with an offset of 0.0833 (half of a sixth).
			renderer.material.mainTextureScale = new Vector2 ( 1f / 6f, 1f );
			renderer.material.mainTextureOffset = new Vector2 ( 0.0833f, 0 );
		}
	}
	
	public void Update () {
		if ( animate && renderer && Random.value > 0.4f ) {
			// On about 60% of frames the strip advances by a third of the texture.
			renderer.material.mainTextureOffset += new Vector2 ( 1f / 3f, 0 );
		}
		
		// Timed detonation only triggers for weapons that are also explosive.
		if ( w.timedDetonation && w.explosive ) {
			if ( ( transform.position - startPoint ).sqrMagnitude >= sqrDetonationDistance ) {
				Explode ();
			}
		}
		
		if ( health <= 0f ) {
			Explode ();
		}
		
		timeSpentAlive += Time.deltaTime;
		
		// Lifetime is read from the weapon config's travelTime, not from this object's travelTime
		// field.
		if ( timeSpentAlive > w.travelTime ) {
			if ( w.explosive ) {
				Explode ();
			} else {
				RemoveMe ();
			}
		}
	}
	
	/// <summary>
	/// dir is a velocity in units per second. It is used as-is for the rigidbody and is applied per
	/// step for non-rigidbody movement.
	/// </summary>
	public void LaunchProjectile ( Vector3 dir, GameObject l, WeaponConfig weap, int pNo ) {
		serverPosition = transform.position;
		
		projectileDirection = dir;
		launcher = l.gameObject;
		
		//disable collisions for launcher
		collisionIterator ( l.transform );
		
		// Every other method reads w, so nothing may use this projectile before this assignment.
		w = weap;
		
		if ( rigidbody ) {
			rigidbody.velocity = dir;
		}
		
		health = w.projectileHealth;
		
		if ( animate ) {
			transform.localScale = new Vector3 ( w.projectileWidth, 1, w.projectileLength );
			renderer.material.mainTexture = w.projectileTex;
		}
		
		// Resetting this stops the first sweep from reaching back to the spawn position.
		previousPosition = transform.position;
		
		minimumExtent = Mathf.Min ( Mathf.Min ( collider.bounds.extents.x, collider.bounds.extents.y ), collider.bounds.extents.z );
		partialExtent = minimumExtent * 0.9f;
		sqrMinimumExtent = minimumExtent * minimumExtent;
		
		//fix to resist back hits on server
		playerNo = pNo;
	}
	
	public void FixedUpdate () {
		//if no rigidbody, move rigidbody in air
		if ( !rigidbody ) {
			// Without a rigidbody, movement is horizontal only, and any vertical component of the
			// direction is dropped.
			Vector3 direction = new Vector3 ( projectileDirection.x * Time.deltaTime, 0, projectileDirection.z * Time.deltaTime );
			transform.position += direction;
		}
		
		if ( Network.isClient && networkView != null ) {
			// On clients the networked copy moves 10% of the way toward the last received server
			// position each step.
			transform.position = Vector3.Lerp ( transform.position, serverPosition, 0.1f );
		}
		
		Vector3 movementThisStep = transform.position - previousPosition;
		float movementSqrMagnitude = movementThisStep.sqrMagnitude;
		
		// Steps shorter than the smallest extent cannot skip a collider, so they need no raycast.
		if ( movementSqrMagnitude > sqrMinimumExtent ) {
			float movementMagnitude = Mathf.Sqrt ( movementSqrMagnitude );
			RaycastHit hitInfo;
			
			if ( Physics.Raycast ( previousPosition, movementThisStep, out hitInfo, movementMagnitude ) ) {
				if ( hitInfo.collider != lastCollidedWith ) {
					// Places the projectile partialExtent short of the hit point along its path,
					// e.g. a hit 12 units ahead leaves it 11.55 units ahead.
					transform.position = hitInfo.point - ( movementThisStep / movementMagnitude * partialExtent );
				}
				
				lastCollidedWith = hitInfo.collider;
				// The hit is handled as if a trigger had fired, so swept hits and physics contacts
				// share one code path.
				OnTriggerEnter ( hitInfo.collider );
			}
		}
		previousPosition = transform.position;
	}
	
	/// <summary>
	/// Only runs with no network view or on the server; clients get the visual from the RPC and
	/// never apply damage.
	/// </summary>
	public void Explode () {
		//explode locally
		if ( ( !networkView || Network.isServer ) ) {
			//spawn locally
			GameObject explosionObject = SpawnExplosionEffect ( transform.position );
			
			//if on server with network enabled, command clients to spawn explosion
			if ( Network.isServer && networkView ) {
				networkView.RPC ( "SpawnExplosionEffect", RPCMode.Others, transform.position );
			}
			
			//do explosive damage
			float radius = w.explosionRadius;
			// A singularity widens the splash radius by 30%.
			if ( w.singularity ) {
				radius *= 1.3f;
			}
			Collider[] colliders = Physics.OverlapSphere ( transform.position, radius );
			
			foreach ( Collider c in colliders ) {
				// The Hitbox check and the force block below are separate, so colliders without a
				// Hitbox can still be pushed.
				if ( c.gameObject.GetComponent <Hitbox> () && c != this ) {
					Hitbox colliderHitbox = c.gameObject.GetComponent <Hitbox> ();
					// Distance is measured to the nearest point of the target's bounds, not to its
					// centre.
					Vector3 offset = ( c.ClosestPointOnBounds ( transform.position ) - transform.position );
					float distance = offset.magnitude;
					
					// Linear falloff, e.g. radius 50 and distance 20 give 0.6 of explosionDamage.
					float percentAffected = 1f - ( distance / radius );
					if ( distance >= radius ) {
						percentAffected = 0f;
					}
					// A zero distance means the blast centre lies inside the target's bounds, so
					// it takes full damage with no obstruction check.
					if ( distance == 0f ) {
						if ( !c.gameObject.GetComponent <Projectile> () ) {
							colliderHitbox.ApplyExplosionDamage ( w.explosionDamage, w.explosionDamageType, playerNo );
						} else {
							if ( c.gameObject.GetComponent <Projectile> ().launcher != launcher ) {
								colliderHitbox.ApplyExplosionDamage ( w.explosionDamage, w.explosionDamageType, playerNo );
							}
						}
					} else {
						// Projectiles from the same launcher are never hurt by the splash.
						if ( c.gameObject.GetComponent <Projectile> () ) {
							if ( c.gameObject.GetComponent <Projectile> ().launcher == launcher ) {
								//same launcher -> no affection
								percentAffected = 0f;
							}
						}
						if ( percentAffected > 0f ) {
							// Moves this projectile to layer 2 (Unity's Ignore Raycast) so the
							// linecast below cannot hit the projectile itself.
							gameObject.layer = 2;
							//if an object is not taking direct damage, do a linecast for it, and reduce damage if obstructed
							RaycastHit hit;
							// Traces from the target toward the blast to find what lies in
							// between.
							if ( Physics.Linecast ( c.transform.position, transform.position, out hit ) ) {
								if ( hit.collider.rigidbody ) {
									// When the first thing hit is the target itself, the path is
									// open and the target takes the full falloff damage.
									if ( hit.collider == c.collider ) {
										//linecast to root found same collider, meaning no blockage in line
										colliderHitbox.ApplyExplosionDamage ( percentAffected * w.explosionDamage, w.explosionDamageType, playerNo );
									} else {
										//if collider has less than 120kg, it is not considered a protector from splash
										if ( hit.collider.rigidbody.mass < 120f ) {
											// A light body in the way lets 40% of the falloff
											// damage through; a body of 120 or more mass blocks it
											// all.
											colliderHitbox.ApplyExplosionDamage ( percentAffected * w.explosionDamage * 0.4f, w.explosionDamageType, playerNo );
											print ( "Explosion damage to " + c.name + " reduced by " + hit.collider.gameObject.name );
										} else {
											print ( "Explosion damage to " + c.name + " blocked by " + hit.collider.gameObject.name );
										}
									}
								} else {
									// A blocker without a rigidbody does not reduce the damage.
									colliderHitbox.ApplyExplosionDamage ( percentAffected * w.explosionDamage, w.explosionDamageType, playerNo );
								}
							} else {
								colliderHitbox.ApplyExplosionDamage ( percentAffected * w.explosionDamage, w.explosionDamageType, playerNo );
							}
						}
					}
				}
				
				//apply explosive force to rigidbodies
				if ( c.rigidbody && !c.GetComponent <Pickup> () && !c.transform.Find ( "Effect" ) ) {
					// Example: explosionDamage 50 gives 25000, or 100000 for the kinetic type.
					float force = w.explosionDamage * 500;
					
					//kinetic type explosions get some bonus
					if ( w.explosionDamageType == "kinetic" ) {
						force *= 4f;
					}
					
					// A negative force makes a singularity pull bodies inward instead of pushing
					// them out.
					if ( w.singularity ) {
						force *= -1;
					}
					
					c.rigidbody.AddExplosionForce ( force, transform.position, 0 );
				}
			}
			
			//if is black hole, add singularity
			if ( w.singularity ) {
				// The object carrying the singularity is not named "singularityObject", so
				// Singularity's timed self-destroy does not apply to it.
				explosionObject.AddComponent ( "SphereCollider" );
				explosionObject.GetComponent <SphereCollider> ().isTrigger = true;
				explosionObject.AddComponent ( "Singularity" );
				explosionObject.GetComponent <Singularity> ().pullStrength = w.explosionDamage * 1600f;
			}
		}
	}
	
	/// <summary>
	/// Runs locally on the server or offline and, through the RPC, on each client. It destroys this
	/// projectile; Unity defers the destruction, so Explode still finishes afterwards.
	/// </summary>
	[RPC]
	private GameObject SpawnExplosionEffect ( Vector3 pos ) {
		RemoveMe ();
		
		// The settings are written onto w.explosionEffect itself before it is cloned, so they also
		// remain for later explosions that use it.
		w.explosionEffect.GetComponent <Detonator> ().size = w.explosionRadius * 0.8f;
		
		w.explosionEffect.GetComponent <Detonator> ().color = w.flareColor;
		w.explosionEffect.GetComponent <Detonator> ().detail = w.explosionDetail;
		
		w.explosionEffect.GetComponent <DetonatorSparks> ().detail = w.sparksDetailMultiplier;
		
		w.explosionEffect.GetComponent <Detonator> ().autoCreateShockwave = w.shockwave;
		w.explosionEffect.GetComponent <Detonator> ().autoCreateSmoke = w.smoke;
		w.explosionEffect.GetComponent <Detonator> ().autoCreateGlow = w.glow;
		
		w.explosionEffect.GetComponent <Detonator> ().duration = w.explosionDuration;
		w.explosionEffect.GetComponent <Detonator> ().destroyTime = w.explosionObjectDuration;
		
		if ( w.explosionA ) {
			w.explosionEffect.GetComponent <Detonator> ().fireballAMaterial = w.explosionA;
		} else {
			w.explosionEffect.GetComponent <Detonator> ().fireballAMaterial = null;
		}
		if ( w.explosionB ) {
			w.explosionEffect.GetComponent <Detonator> ().fireballBMaterial = w.explosionB;
		} else {
			w.explosionEffect.GetComponent <Detonator> ().fireballBMaterial = null;
		}
		
		w.explosionEffect.GetComponent <Detonator> ().lightning = w.lightning;
		
		w.explosionEffect.GetComponent <DetonatorSound> ().sounds = w.explosionSounds;
		w.explosionEffect.GetComponent <DetonatorSound> ().volumeMult = w.explosionVolume;
		
		//dont spawn sparks for singularity effects
		if ( w.singularity ) {
			// Placed after the earlier sparks assignment, so singularity effects always end up
			// with no sparks.
			w.explosionEffect.GetComponent <DetonatorSparks> ().detail = 0f;
		}
		
		GameObject exp = (GameObject)Instantiate ( w.explosionEffect, pos, Quaternion.identity );
		return exp;
	}
	
	public virtual void RemoveMe () {
		Destroy ( gameObject );
	}
	
	public void OnCollisionEnter ( Collision Other ) {
		OnTriggerEnter ( Other.collider );
	}
	
	/// <summary>
	/// Direct-hit handler, called by physics triggers, by collisions and by the swept raycast in
	/// FixedUpdate.
	/// </summary>
	public void OnTriggerEnter ( Collider Other ) {
		//dont bump into same weapon
		if ( Other.gameObject.GetComponent <Projectile> () != null ) {
			// Shots from the same launcher pass through each other.
			if ( Other.gameObject.GetComponent <Projectile> ().launcher == launcher ) {
				return;
			}
		}
		
		if ( Other.gameObject.GetComponent <Hitbox> () != null ) {
			if ( Other.gameObject.GetComponent <Hitbox> ().invulnerable ) {
				// Invulnerable targets take no damage but still stop the projectile.
				if ( w.explosive ) {
					Explode ();
				} else {
					RemoveMe ();
				}
				
				if ( w.effect ) {
					GameObject eff = (GameObject)Instantiate ( w.effect, transform.position + transform.forward * collider.bounds.extents.z, Quaternion.LookRotation ( -projectileDirection ) );
					eff.renderer.material.SetColor ( "_TintColor", w.flareColor );
				}
			} else {
				Other.gameObject.GetComponent <Hitbox> ().ApplyDamage ( w.damage, w.damageType, playerNo );
				
				// Only characters whose health exceeds the weapon's penetration stop the
				// projectile; anything else is damaged and the shot flies on.
				if ( Other.gameObject.GetComponent <Character> () && Other.gameObject.GetComponent <Character> ().health > w.penetration ) {
					//fully collidable, compared to bullets
					if ( w.explosive ) {
						Explode ();
					} else {
						RemoveMe ();
					}
				}
				
				//black hole dynamics
				if ( Other.gameObject.GetComponent <Character> () && ( Other.gameObject.GetComponent <Character> ().currentHealth > 0 ) && w.singularity ) {
					GameObject singularityArc;
							
					//generate singularity effect component on the other object
					if ( !Other.transform.Find ( "singularityObject" ) ) {
						
						// One shared "singularityObject" child per target; further hits reuse it
						// instead of stacking new ones.
						singularityArc = new GameObject ();
						singularityArc.name = "singularityObject";
						singularityArc.AddComponent ( "SphereCollider" );
						singularityArc.GetComponent <SphereCollider> ().isTrigger = true;
						singularityArc.AddComponent ( "Singularity" );
						singularityArc.transform.position = Other.transform.position;
						singularityArc.transform.parent = Other.transform;
					} else {
						singularityArc = Other.transform.Find ( "singularityObject" ).gameObject;
					}
					
					// Pull accumulates over hits while each hit resets the lifetime to 3 s, so
					// sustained fire builds a stronger pull.
					singularityArc.GetComponent <Singularity> ().pullStrength += w.damage * 1500f;
					singularityArc.GetComponent <Singularity> ().timeLeft = 3f;
				}
				
				// Example: damage 10 gives 3000, or 9000 for the kinetic type.
				float force = w.damage * 300;
				
				//kinetic type splash gets some bonus
				if ( w.damageType == "kinetic" ) {
					force *= 3f;
				}
				
				if ( Other.rigidbody ) {
					Other.rigidbody.AddForce ( transform.forward * force );
				}
				
				if ( w.effect != null ) {
					GameObject eff = (GameObject)Instantiate ( w.effect, transform.position + transform.forward * collider.bounds.extents.z, Quaternion.LookRotation ( -projectileDirection ) );
					eff.renderer.material.SetColor ( "_TintColor", w.flareColor );
				}
			}
		}
	}

	//recursively ignores all collisions with these specific colliders
	public virtual void collisionIterator ( Transform t ) {
		// Makes the projectile ignore the launcher's collider and every active descendant's;
		// inactive subtrees are skipped entirely.
		if ( t.collider ) {
			Physics.IgnoreCollision ( collider, t.collider );
		}
		
		foreach ( Transform n in t ) {
			if ( n.gameObject.active ) {
				collisionIterator ( n );
			}
		}
	}
	
	//used by splash damage preventers
	public void ApplyDamage ( float damage ) {
		// Update explodes the projectile once health reaches zero or below.
		health -= damage;
	}
	
	private void OnSerializeNetworkView ( BitStream stream, NetworkMessageInfo info ) {
		// The server writes its position; clients store it in serverPosition, and FixedUpdate then
		// lerps toward it.
		if ( stream.isWriting ) {
			Vector3 pos = transform.position;
			
			stream.Serialize ( ref pos );
		} else {
			Vector3 pos = transform.position;
			
			stream.Serialize ( ref pos );
			
			serverPosition = pos;
		}
	}
	
	/// <summary>
	/// Expects a squared distance, because Update compares it with squared displacement.
	/// </summary>
	public void setDetonationDistance ( float dist ) {
		sqrDetonationDistance = dist;
	}
}
