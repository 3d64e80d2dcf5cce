/*
 * Turns a turret toward its parent AICharacter's target each physics step and fires its weapons.
 * Within 300 units it aims straight at the target and always fires. Farther out it leads the
 * target using the first weapon's projectile speed, and fires only when nearly aligned, within
 * range, and while the parent's speedMultiplier exceeds 0.5. Explode spawns the configured
 * Detonator effect and destroys the turret.
 */
using UnityEngine;

public class Turret : MonoBehaviour
{
	public AIProjectileWeapon[] Weapons;
	protected Vector3 hitLocation;
	protected Vector3 targetDirection;
	protected float maxRange;
	public GameObject explosionEffect;
	public Color explosionColor;
	public float explosionRadius;
	public float explosionVolume;
	public AudioClip[] explosionSounds;
	
	void Start ()
	{
		foreach (AIProjectileWeapon Weapon in Weapons)
		{
			// Range is 65% of the farthest any weapon's projectile travels: speed 100 with
			// travelTime 3 gives 195. With no weapons, maxRange stays zero.
			if (Weapon.projectileSpeed*Weapon.travelTime*0.65f > maxRange)
			{
				maxRange = Weapon.projectileSpeed*Weapon.travelTime*0.65f;
			}
		}
	}

	void FixedUpdate ()
	{
		if (transform.parent.GetComponent<AICharacter>().Target)
		{

			GameObject target = transform.parent.GetComponent<AICharacter>().Target;
		
			Vector3 direction = target.transform.position - transform.position;
			direction = new Vector3(direction.x, 0, direction.z);

			// 90000 is 300 squared, so this is the 300-unit close range.
			if (direction.sqrMagnitude < 90000)
			{
				// Passing deltaTime as the radian step limits turning to one radian per second.
				direction = Vector3.RotateTowards(transform.forward, direction, Time.deltaTime, 1f);
			
				transform.rotation = Quaternion.LookRotation(direction);
				
					for (int i = 0; i < Weapons.Length; i++)
					{
						Weapons[i].startShooting();
						Weapons[i].aimPoint = target.transform.position;
					}
			}
			else
			{
				// Weapons must be non-empty here. For a still target the expression is minus
				// pSpeed squared, so the lead time comes out as 1 second.
				float pSpeed = Weapons[0].projectileSpeed;
				float tSpeed = target.rigidbody.velocity.magnitude;
			
				float angle = Vector3.Angle(target.rigidbody.velocity, target.transform.position - transform.position);
				float discriminant = (tSpeed*tSpeed) - (pSpeed*pSpeed) - (2*tSpeed*pSpeed*Mathf.Cos(angle*Mathf.Deg2Rad));
			
				discriminant = Mathf.Sqrt(Mathf.Abs(discriminant));
			
				float time;
			
				if (discriminant > 0)
				{
					time = (discriminant/(pSpeed));
				}
				else
				{
					time = 0;
				}
			
				{
					hitLocation = target.transform.position + (target.rigidbody.velocity*time);
					targetDirection = hitLocation - transform.position;

					// Fires only within 4 degrees of the lead point, inside maxRange, and while
					// the parent's speedMultiplier is above 0.5.
					if (Vector3.Angle(targetDirection, transform.forward) < 4 && direction.sqrMagnitude < maxRange*maxRange && transform.parent.GetComponent<Character>().speedMultiplier > 0.5f)
					{
						for (int i = 0; i < Weapons.Length; i++)
						{
							Weapons[i].startShooting();
							Weapons[i].aimPoint = hitLocation;
						}
					}
					
				}
			
				// Flattened and turned at the same one-radian-per-second rate as the close-range
				// case.
				targetDirection = new Vector3(targetDirection.x, 0, targetDirection.z);
				targetDirection = Vector3.RotateTowards(transform.forward, targetDirection, Time.deltaTime, 1f);

				transform.rotation = Quaternion.LookRotation(targetDirection);
			}
		}
	}

	/// <summary>
	/// Sets the Detonator components on explosionEffect itself, then instantiates a copy at the
	/// turret and destroys this object.
	/// </summary>
	public void Explode()
	{
		explosionEffect.GetComponent<Detonator>().size = explosionRadius*1.3f;
		explosionEffect.GetComponent<Detonator>().color = explosionColor;


		explosionEffect.GetComponent<Detonator>().detail = 1;
		explosionEffect.GetComponent<DetonatorSparks>().detail = 1;
		explosionEffect.GetComponent<Detonator>().autoCreateSmoke = true;
		explosionEffect.GetComponent<Detonator>().duration = 0.5f;
		

		explosionEffect.GetComponent<Detonator>().destroyTime = 2;

		explosionEffect.GetComponent<DetonatorSound>().sounds = explosionSounds;
		explosionEffect.GetComponent<DetonatorSound>().volumeMult = explosionVolume;
		Instantiate(explosionEffect, transform.position, transform.rotation);
		Destroy(gameObject);
	}
}
