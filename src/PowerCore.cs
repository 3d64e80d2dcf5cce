/*
 * Recharges the player's special by 50, then runs the normal pickup collection.
 */
using UnityEngine;

public class PowerCore : Pickup {

	public override void Collect(PlayerController Other) {
		Other.RechargeSpecial(50);
		
		base.Collect(Other);
	}
}
