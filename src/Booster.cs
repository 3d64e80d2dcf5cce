/*
 * Three boost kinds share a base that caches the PlayerController in Start and offers Boost and
 * EndBoost for a caller to invoke. PlasmaThruster spends fuel once for a push along the current
 * input, then fades its smoke. Rocket raises move speed and drains fuel each frame until EndBoost
 * restores it. WarpDrive charges while held and drains fuel, then on EndBoost moves the player by
 * the built-up charge.
 */
using UnityEngine;

public class Booster : MonoBehaviour
{
	public float duration;
	public float power;
	public float coolDown;
	public float fuelUsage;
	/// <summary>
	/// Set in Start, so Boost must not run before Start has.
	/// </summary>
	protected PlayerController	p;
	public bool	boosting;
	public GameObject effect;
	public AudioClip[] boostSounds;
	public AudioClip loopSound;
	
	// Use this for initialization
	void Start ()
	{
		p = GetComponent<PlayerController>();
	}

	public virtual void Boost ()
	{}

	public virtual void EndBoost ()
	{}
}

public class PlasmaThruster : Booster
{
	float boostRemaining;
	Vector3 boostDirection;

	public override void Boost ()
	{
		if(p.fuel >= fuelUsage)
		{
			p.fuel-=fuelUsage;
			// Counts down in seconds in Update, and boosting stays true until it reaches zero.
			boostRemaining = duration;
			boostDirection = p.inputMovement;
			boosting = true;
			rigidbody.AddForce (boostDirection * power);

			if(boostSounds.Length > 0)
			{
				int randInt = Random.Range(0, boostSounds.Length);
				audio.PlayOneShot(boostSounds[randInt]);
			}
		}
	}

	public void Update()
	{
		if(boostRemaining > 0)
		{
			boostRemaining-=Time.deltaTime;
		}
		else
		{
			boosting = false;
		}

		// Lerp clamps t to 0..1, so emission stays at its peak while at least 1 s remains. For
		// example, 0.5 s left gives a = 185 and b = 267.5, and at zero or below a = 20 and b = 35.
		float a = Mathf.Lerp(20, 350, boostRemaining);
		float b = Mathf.Lerp(35, 500, boostRemaining);
		transform.Find("Torso/WingL1/WingL2/WingL3/Smoke").GetComponent<ParticleEmitter>().minEmission = a;
		transform.Find("Torso/WingL1/WingL2/WingL3/Smoke").GetComponent<ParticleEmitter>().maxEmission = a;
		transform.Find("Torso/WingR1/WingR2/WingR3/Smoke").GetComponent<ParticleEmitter>().minEmission = a;
		transform.Find("Torso/WingR1/WingR2/WingR3/Smoke").GetComponent<ParticleEmitter>().maxEmission = a;
		transform.Find("Torso/Tail1/Tail2/Tail3/Tail4/Smoke").GetComponent<ParticleEmitter>().minEmission = b;
		transform.Find("Torso/Tail1/Tail2/Tail3/Tail4/Smoke").GetComponent<ParticleEmitter>().maxEmission = b;
	}
}

public class Rocket : Booster
{
	float initialMoveSpeed;
	AudioSource source;
	bool	fadeAudio;
	
	public override void Boost ()
	{
		if(p.fuel > 0)
		{
			// Saved so EndBoost puts back the exact speed rather than subtracting power.
			initialMoveSpeed = p.config.moveSpeed;
			p.config.moveSpeed+=power;
			boosting = true;
			transform.Find("Torso/WingL1/WingL2/WingL3/Smoke").GetComponent<ParticleEmitter>().minEmission = 40;
			transform.Find("Torso/WingL1/WingL2/WingL3/Smoke").GetComponent<ParticleEmitter>().maxEmission = 80;
			transform.Find("Torso/WingR1/WingR2/WingR3/Smoke").GetComponent<ParticleEmitter>().minEmission = 40;
			transform.Find("Torso/WingR1/WingR2/WingR3/Smoke").GetComponent<ParticleEmitter>().maxEmission = 80;
			transform.Find("Torso/Tail1/Tail2/Tail3/Tail4/Smoke").GetComponent<ParticleEmitter>().minEmission = 50;
			transform.Find("Torso/Tail1/Tail2/Tail3/Tail4/Smoke").GetComponent<ParticleEmitter>().maxEmission = 100;
			fadeAudio = false;
			
			GameObject go = new GameObject("One shot audio");
			go.transform.position = transform.position;
			source = go.AddComponent<AudioSource>();
			source.clip = loopSound;
			source.volume = 0.7f;
			source.loop = true;
			source.rolloffMode = AudioRolloffMode.Linear;
			source.maxDistance = 700;
			// Parenting keeps the loop following the player.
			source.transform.parent = transform;
			source.Play();
		}
	}

	public override void EndBoost ()
	{
		p.config.moveSpeed = initialMoveSpeed;
		boosting = false;
		transform.Find("Torso/WingL1/WingL2/WingL3/Smoke").GetComponent<ParticleEmitter>().minEmission = 16;
		transform.Find("Torso/WingL1/WingL2/WingL3/Smoke").GetComponent<ParticleEmitter>().maxEmission = 25;
		transform.Find("Torso/WingR1/WingR2/WingR3/Smoke").GetComponent<ParticleEmitter>().minEmission = 16;
		transform.Find("Torso/WingR1/WingR2/WingR3/Smoke").GetComponent<ParticleEmitter>().maxEmission = 25;
		transform.Find("Torso/Tail1/Tail2/Tail3/Tail4/Smoke").GetComponent<ParticleEmitter>().minEmission = 18;
		transform.Find("Torso/Tail1/Tail2/Tail3/Tail4/Smoke").GetComponent<ParticleEmitter>().maxEmission = 30;
		if(source)
		{
			fadeAudio = true;
			// Volume falls by 5 per second, so from 0.7 it reaches zero after 0.14 s, before the
			// source is destroyed at 0.2 s.
			Destroy(source.gameObject, 0.2f);
		}
	}

	public void Update()
	{
		if(boosting)
		{
			// Fuel drains at fuelUsage per second, and running dry ends the boost as if released.
			p.fuel-=fuelUsage * Time.deltaTime;
			if(p.fuel <= 0)
			{
				EndBoost();	
			}
		}
		
		if(fadeAudio && source)
		{
			source.volume -=5 * Time.deltaTime;
		}
	}
}

public class WarpDrive : Booster
{
	float boostRemaining;
	Vector3 boostDirection;
	float charge;
	AudioSource chargeSound;
	public override void Boost ()
	{
		// Needs strictly more than 0.6 × fuelUsage and pays that amount up front.
		if(p.fuel > fuelUsage * 0.6f)
		{
			boosting = true;
			// Starting above zero means an immediate release still jumps a short way.
			charge = 0.15f;
			p.fuel-=fuelUsage * 0.6f;
			GameObject go = new GameObject("chargeSound");
			go.transform.position = transform.position;
			chargeSound = go.AddComponent<AudioSource>();
			chargeSound.clip = loopSound;
			chargeSound.Play();
			chargeSound.rolloffMode = AudioRolloffMode.Linear;
			chargeSound.maxDistance = 700;
			chargeSound.transform.parent = transform;
		}
	}

	public override void EndBoost ()
	{
		// A second EndBoost, or one with no prior Boost, does nothing.
		if(boosting)
		{
			boostDirection = p.inputMovement;
			Instantiate(effect,transform.position, transform.rotation);
			// Held 0.5 s, charge is 0.15 + 0.8 = 0.95, so the jump is 0.95 × power × 1.6 along the
			// input vector, with an effect at each end.
			transform.position+=boostDirection * charge * power * 1.6f;
			Instantiate(effect, transform.position, transform.rotation);
			Destroy(chargeSound.gameObject);
			boosting = false;
			charge = 0;
		}
	}

	public void Update()
	{
		if(boosting)
		{
			chargeSound.transform.position = transform.position;
			// Charging burns fuel 1.7 times faster than fuelUsage per second, and pitch and volume
			// rise with charge.
			p.fuel-=fuelUsage * Time.deltaTime * 1.7f;
			charge +=Time.deltaTime * 1.6f;
			chargeSound.pitch = 0.3f + charge;
			chargeSound.volume = 0.2f * charge;
			if(p.fuel <= 0)
			{
				EndBoost();	
			}
		}
	}
}
