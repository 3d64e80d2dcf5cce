/*
 * Fires projectiles while catching up on frame time. Each Shoot spends one shot plus those the
 * frame's length allows, and spawns projectileNumber projectiles per shot. Later projectiles in a
 * burst are pushed forward along their velocity, so they spread out as if fired across the frame.
 * Server-side weapons spawn directly offline, or through a server RPC carrying a shared view ID.
 * Other weapons spawn locally on each machine. base.Shoot then plays the sound and flare once per
 * call.
 */
using UnityEngine;

public class ProjectileWeapon : Weapon {

	public GameObject projectile;

    public override void Shoot ()
    {
        if (shotCounter > 0)
        {
            int shotNum = 1;
            // E.g. deltaTime 0.05 at 40 shots per second gives 1 + 2 = 3 shots. Ammo, counter and
            // heat are all charged for all three.
            shotNum += (int)(Time.deltaTime * w.shotsPerSecond);
            ammo -= w.ammoUsage * shotNum;
            shotCounter -= shotNum;
            playerController.GetComponent<PlayerController>().addHeat(w.heat * shotNum);


            shotNum *= w.projectileNumber;
            for (int i = 0; i < shotNum; i++)
            {
                //do (shotnum) shots
                Vector3 spawnPoint = transform.position;
                Vector3 spawnVel = playerController.aimDirection * w.projectileSpeed;
                spawnVel.x += w.scatter * ((Random.value) - 0.5f);
                spawnVel.z += w.scatter * ((Random.value) - 0.5f);
                spawnVel += playerController.rigidbody.velocity * w.inertiaMultiplier;
                // Randomly scales speed by between 0.97 and 1.03.
                spawnVel *= 0.97f + (Random.value * 0.06f);

                // Projectile i is offset by i/shotNum of one frame's travel, so projectile 0 stays
                // at the muzzle.
                float backStep = Time.deltaTime * i * w.projectileSpeed / shotNum;

                if (backStep > 0)
                {
                    //backstep if no obstructions
                    int lmask = ~((1 << playerController.gameObject.layer) | (1 << 2)); //raycast all bult not player and ignore sprite/UI's
                    // Skips the forward offset when something lies within that distance along the
                    // aim, so the projectile does not appear beyond it.
                    if (!Physics.Raycast((transform.position), playerController.aimDirection, backStep, lmask))//make sure not shooting astroid that is already past
                    {
                        spawnPoint += spawnVel.normalized * backStep;
                    }
                }


                if (w.serverSide)
                {
                    if (Network.peerType == NetworkPeerType.Disconnected)
                    {
                        SpawnBullet(spawnPoint, spawnVel);
                    }

                    if (Network.isServer)
                    {
                        NetworkViewID id = Network.AllocateViewID();
                        networkView.RPC("SpawnBulletRPC", RPCMode.All, spawnPoint, spawnVel, id);
                    }
                }
                else
                {
                    SpawnBullet(spawnPoint, spawnVel);
                }


            }
            base.Shoot();
        }
    }

	protected GameObject SpawnBullet(Vector3 pos, Vector3 dir){
        GameObject bullet = (GameObject)Instantiate(w.projectile, pos, Quaternion.LookRotation(playerController.aimDirection));
		int owner = System.Int32.Parse(playerController.owner.ToString());
		bullet.GetComponent<Projectile>().LaunchProjectile(dir, playerController.gameObject, w, owner);//launch
        if (w.timedDetonation)
        {
            Vector3 aimToPoint = playerController.Crosshair.transform.position - transform.position;
            // Passes the squared distance to the crosshair.
            bullet.GetComponent<Projectile>().setDetonationDistance(aimToPoint.sqrMagnitude);//detonate at location - set distance

        }
		return bullet;
	}

	[RPC]
	protected void SpawnBulletRPC(Vector3 pos, Vector3 dir, NetworkViewID id){
		GameObject bullet = SpawnBullet(pos, dir);
		bullet.AddComponent<NetworkView>();
		bullet.networkView.viewID = id;
		bullet.networkView.observed = bullet.GetComponent<Projectile>();
	}
}
