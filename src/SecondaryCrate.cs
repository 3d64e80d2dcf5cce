/*
 * Adds secondary ammo to the player, then runs the normal pickup collection.
 */
using UnityEngine;

public class SecondaryCrate : Pickup {
	
	public override void Collect(PlayerController Other) {
		Other.AddSecondaryAmmo();
		base.Collect(Other);
	}
}
