/*
 * Calls the player's MegaHealth, then runs the normal pickup effect and removal.
 */
using UnityEngine;

public class HealthCrate : Pickup {
	
	public override void Collect(PlayerController Other) {
		Other.MegaHealth();
		
		base.Collect(Other);
	}
}
