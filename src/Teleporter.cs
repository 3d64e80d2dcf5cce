/*
 * Blinks the player to the crosshair position.
 */
using UnityEngine;

public class Teleporter : SpecialAbility {

	public override void Activate()
	{
		// Needs both the cooldown to have passed and more ammo than one use costs.
		if(Time.time - lastUse >= cooldown && ammo > ammoUsage)
		{
			// A teleport effect is spawned at both the departure point and the arrival point.
			Instantiate(effect, p.transform.position, p.transform.rotation);
			p.transform.position = p.Crosshair.transform.position;
			Instantiate(effect, p.transform.position, p.transform.rotation);
			
			lastUse = Time.time;
			ammo -= ammoUsage;
			// Clearing readySoundPlayed lets the ready cue play again once the cooldown has
			// passed.
			readySoundPlayed = false;
		}
	}
}
