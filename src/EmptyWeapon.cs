/*
 * A placeholder slot that does nothing when fired or updated, reports "Empty", and returns all
 * ammo offered.
 */
using UnityEngine;

public class EmptyWeapon : Weapon
{

    public override void startShooting()
    {

    }

    public override void stopShooting()
    {

    }
    public override void Update() {

    }

    public override string GetAmmo() {
	    return "Empty";
    }

    public override float AddAmmo(float a) {
	    //returns how much ammo isn't used
	    return a;
    }
}
