/*
 * Lays mines from a magazine that refills one round at a time from the reserve ammo. Update
 * handles both firing and reloading, and the pace of each depends on shotsPerSecond. Shoot picks a
 * flat, scattered velocity and spawns the mine directly when offline. On the server it instead
 * sends an RPC to all peers with a view ID it allocates. SpawnMine sets up each mine from the
 * config and takes one round from the magazine.
 */
using UnityEngine;

public class MineLayer : Weapon {
	private int magazine = 0;
	private float lastReload = 0;
	private float lastShot = 0;

	public override void Shoot() {
        Vector3 vel = transform.parent.parent.rigidbody.velocity.normalized * w.projectileSpeed;
		vel += Random.insideUnitSphere * w.scatter * 4f;
		// Zeroing y keeps mines moving in the horizontal plane.
		vel = new Vector3(vel.x, 0, vel.z);

        if (Network.peerType == NetworkPeerType.Disconnected) {
            SpawnMine (transform.position, vel);
        }

        if (Network.isServer) {
			NetworkViewID id = Network.AllocateViewID();
			networkView.RPC("SpawnMineRPC",  RPCMode.All, transform.position, vel, id);
		}
	}

	public void Update() {
		// Shots are spaced 0.3/shotsPerSecond apart, e.g. 0.15 s at 2 shots per second. Firing
		// from a full magazine resets the reload timer, so the first reload waits a full interval.
		if (shooting && magazine > 0 && Time.time - lastShot >= (0.3f / w.shotsPerSecond)) {
			if (magazine == w.projectileNumber) {
				lastReload = Time.time;
			}
			Shoot();
			lastShot = Time.time;
		}
		// Moves one round from ammo into the magazine every 1/shotsPerSecond seconds, up to
		// projectileNumber.
		if (magazine < w.projectileNumber && Time.time - lastReload >= (1f / w.shotsPerSecond) && ammo > 0) {
            ammo -= 1;
            magazine ++;
			lastReload = Time.time;
		}
	}

	public override string GetAmmo() {
		string moduleType = w.weaponBase.components[1].moduleType;
		moduleType = char.ToUpper(moduleType[0]) + moduleType.Substring(1);
		return (moduleType + ": " + magazine + "/" + (int)ammo);
	}

	private GameObject SpawnMine(Vector3 pos, Vector3 vel){
		GameObject mine = (GameObject)Instantiate(w.projectile, pos, Quaternion.identity);
		mine.rigidbody.drag = w.drag;
		int owner = System.Int32.Parse(playerController.owner.ToString());
		mine.GetComponent<Mine>().LaunchProjectile(vel, playerController.gameObject, w, owner);
		if(mine.transform.Find("Point light"))
		{
			mine.transform.Find("Point light").light.color = w.mineColor;
			mine.transform.Find("Point light").light.intensity *= w.scale;
		}
		if(mine.transform.Find("Detonator")){mine.transform.Find("Detonator").GetComponent<SphereCollider>().radius *= Mathf.Lerp(w.scale, 1, 0.5f);}
		mine.transform.Find("Mesh").transform.localScale *= w.scale;
		if(w.travelTime != 0){mine.GetComponent<Mine>().travelTime = w.travelTime;}
		// Runs inside SpawnMine, so each peer executing the RPC decrements its own magazine.
		magazine--;
		return mine;
	}

	[RPC]
	private void SpawnMineRPC (Vector3 spawnPoint, Vector3 spawnVel, NetworkViewID view) {
		GameObject mine = SpawnMine (spawnPoint, spawnVel);
		mine.AddComponent<NetworkView>();
		mine.networkView.viewID = view;
		mine.networkView.observed = mine.GetComponent<Mine>();
	}
}
