/*
 * Spawns the weapon's projectile right at the player's current target, at most once every
 * 1/shotsPerSecond seconds. GetAmmo reads the same lastShot timer to report whether the next shot
 * is ready.
 */
using UnityEngine;

public class AssaultTeleporter : Weapon
{
    float lastShot;
    public override void Shoot()
    {
	    if(Time.time-lastShot>=1/w.shotsPerSecond && playerController.Target!=null) {
		    Character target = playerController.Target;
		    GameObject projectile = (GameObject) Instantiate(w.projectile, target.transform.position, target.transform.rotation);
		    // Parenting the spawned object to the target makes it move with the target.
		    projectile.transform.parent = target.transform;
		    if(projectile.GetComponent<AngryBears>()) projectile.GetComponent<AngryBears>().launcher = playerController;
		    if(projectile.GetComponent<Projectile>()) projectile.GetComponent<Projectile>().w = w;
		    lastShot = Time.time;
	    }
    }

    public override string GetAmmo() {
	    if(Time.time-lastShot>=1/w.shotsPerSecond) {
		    return 	"Bears: Ready";
	    } else {
		    return "Bears: Rampaging";
	    }
    }
}
