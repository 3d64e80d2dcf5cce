/*
 * Runs a timed bear attack attached under a target Character. On Start it shows a random taunt and
 * a teleport effect, and ties particle lifetime to the target's current health. While active it
 * shoves the parent's rigidbody in random directions at short random intervals. Once the sound
 * clip's length has passed, it deals its damage credited to the launcher's owner, awards the
 * launcher ammo, and removes itself.
 */
using UnityEngine;

public class AngryBears : MonoBehaviour {
	float spawnTime;
	float biffCounter;
	public float damage;
	public AudioClip soundEffect;
	public PlayerController launcher;
	public Texture2D bearIcon;
	public GameObject teleportEffect;

	private void Start()
	{
		biffCounter = 0.2f;
		spawnTime = Time.time;
		
		// Higher target health gives longer-lived particles. For example, 4000 health gives a
		// minimum energy of 0.57 and a maximum of 0.9.
		particleEmitter.minEnergy = 0.07f + transform.parent.GetComponent<Character>().health / 8000;
		particleEmitter.maxEnergy = 0.1f + transform.parent.GetComponent<Character>().health  / 5000;
		
		string message = "RAWR!";
		if(Random.value > 0.5f)
		{
			message = "OMNOMNOM!";
		}
		
		Dialogue.SetMessage(message, 2.5f, bearIcon);
		Dialogue.SetFont("bigText");
		
		Instantiate(teleportEffect, transform.position, Quaternion.identity);
	}
	
	private void Update()
	{
		biffCounter -= Time.deltaTime;
		
		if(Time.time > spawnTime + soundEffect.length)
		{
			// Damage is credited by parsing the launcher's owner value as an integer player
			// number.
			transform.parent.GetComponent<Hitbox>().ApplyDamage(damage, int.Parse(launcher.owner.ToString()));
			
			// Grants primary ammo about 70% of the time and secondary ammo otherwise.
			if(Random.value < 0.7f)
			{
				launcher.AddPrimaryAmmo();
			}
			else
			{
				launcher.AddSecondaryAmmo();
			}
			Instantiate(teleportEffect, transform.position, Quaternion.identity);
			Destroy(gameObject);
		}
		
		if(biffCounter <= 0)
		{
			// The next shove comes after a random gap between 0.1 and about 0.433 seconds.
			biffCounter = Random.value/3;
			biffCounter += 0.1f;
			Vector3 v = Random.insideUnitSphere*50000;
			transform.parent.rigidbody.AddForce(v);
			// The shove changes velocity directly as well as adding force, so it shows at once.
			transform.parent.rigidbody.velocity += v/400;
		}
	}	
}
