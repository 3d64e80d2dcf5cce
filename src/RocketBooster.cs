/*
 * Extends Engine with periodic boosts that raise thrust, turn speed, volume and particle emission
 * for boostDuration. A boost starts only when the booster nearly faces its target and the cooldown
 * has passed. Boost timing, steering and banking run only on the server or offline, and the server
 * mirrors boost start and stop to other peers by RPCs on the parent's network view. Thrust is
 * applied to the parent's rigidbody on every peer, and the light flickers on each call.
 */
using UnityEngine;

public class RocketBooster : Engine
{
	public float lightSize = 6f;
	public float boostCoolDown = 5f;
	public float boostPower = 50000f;
	public float boostDuration = 0.3f;
	public float boostTurnSpeed = 70f;
	public AudioClip[] boostSounds;
	private	float lastBoostTime;
	private float originalTurnSpeed;
	private float initialVolume;
	private float currentSpeed;
	private bool boosting;

	void Start ()
	{
		base.Start ();
		// Pushes the first boost to between 5 and 7 seconds after start with the default cooldown,
		// which staggers boosters.
		lastBoostTime = Time.time + Random.value*2;
		particleEmitter.emit = false;
		originalTurnSpeed = turnSpeed;
		initialVolume = audio.volume;
	}

	public override void ProcessMovement(Vector3 targetDirection, float speedMultiplier)
	{
		// Taken against the previous heading, before it is updated this call.
		float angle = Vector3.Angle(targetDirection, actualDirection);
		
		{
			if (Network.isServer || Network.peerType == NetworkPeerType.Disconnected)
			{
				// With the defaults this ends a boost 0.3 seconds after it began. The reset then
				// repeats on each later call until the next boost.
				if ((Time.time > lastBoostTime + boostDuration))
				{
					particleEmitter.emit = false;
					boosting = false;
					turnSpeed = originalTurnSpeed;
					audio.volume = initialVolume;
					
					if (Network.isServer)
						transform.parent.networkView.RPC("StopBoost", RPCMode.Others);
				}

				// A new boost needs the cooldown (5 seconds by default) since the last one, and a
				// heading within 1.5 degrees of the target.
				if ((Time.time > lastBoostTime + boostCoolDown) && (angle < 1.5f))
				{
					audio.volume = initialVolume * 2;
					if (boostSounds.Length > 0)
					{
						int rand = Random.Range(0, boostSounds.Length);
						audio.PlayOneShot(boostSounds[rand]);
					}
					boosting = true;
					
					turnSpeed = boostTurnSpeed;
					
					particleEmitter.emit = true;
					lastBoostTime = Time.time;
					
					if (Network.isServer)
						transform.parent.networkView.RPC("StartBoost", RPCMode.Others);
				}

				// Lerping at 0.8 keeps turning close to full speed: a multiplier of 0.5 gives 0.9
				// times turnSpeed.
				float scaledTurnSpeed = Mathf.Lerp(turnSpeed*speedMultiplier, turnSpeed, 0.8f);

				//angular movement
				actualDirection = Vector3.RotateTowards(lastTargetDirection, targetDirection, scaledTurnSpeed * Mathf.Deg2Rad * Time.deltaTime, 1);
				actualDirection = new Vector3(actualDirection.x, 0, actualDirection.z);
				
				transform.parent.transform.forward = actualDirection;

				if (AngleDir(targetDirection, transform.forward) == -1)
				{
					Vector3 rotatedAngle = new Vector3(transform.parent.transform.eulerAngles.x, transform.eulerAngles.y, -angle*turnAngle);
					transform.parent.transform.eulerAngles = Vector3.Lerp(transform.parent.transform.eulerAngles, rotatedAngle, 3 * Time.deltaTime);
				}
				else
				{
					Vector3 rotatedAngle = new Vector3(transform.parent.transform.eulerAngles.x, transform.eulerAngles.y, angle*turnAngle);
					transform.parent.transform.eulerAngles = Vector3.Lerp(transform.parent.transform.eulerAngles, rotatedAngle, 3 * Time.deltaTime);
				}
				
				
			}
			
			// The boost term is blended halfway toward full boostPower. With a multiplier of 0.5
			// and the defaults, that is 10000 plus 37500, giving 47500.
			if (boosting) currentSpeed = enginePower*speedMultiplier + Mathf.Lerp(boostPower*speedMultiplier, boostPower, 0.5f);
			else currentSpeed = enginePower*speedMultiplier;

			transform.parent.rigidbody.AddForce(transform.parent.transform.forward * currentSpeed * Time.deltaTime);
		
			// Stored on every peer, but only the server or offline branch advances
			// actualDirection.
			lastTargetDirection = actualDirection;
		}

		light.intensity = Random.value*lightSize;
	}
	
	/// <summary>
	/// Target of the StartBoost RPC on other peers. It mirrors the server's boost without touching
	/// lastBoostTime.
	/// </summary>
	public void StartBoost()
	{
		boosting = true;
		turnSpeed = boostTurnSpeed;
		particleEmitter.emit = true;
		audio.volume = initialVolume * 2;
		
		if (boostSounds.Length > 0)
		{
			int rand = Random.Range(0, boostSounds.Length);
			audio.PlayOneShot(boostSounds[rand]);
		}
	}
	
	public void StopBoost()
	{
		particleEmitter.emit = false;
		boosting = false;
		turnSpeed = originalTurnSpeed;
		audio.volume = initialVolume;
	}
}
