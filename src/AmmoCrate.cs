/*
 * Pickup that grants primary ammo to the collecting player, then runs base collection.
 */
using UnityEngine;

public class AmmoCrate : Pickup
{
	public override void Collect (PlayerController Other)
	{
		Other.AddPrimaryAmmo();
		base.Collect(Other);
	}
}
