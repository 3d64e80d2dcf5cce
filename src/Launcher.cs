/*
 * A missile launcher with a magazine. While below projectileNumber, Update reloads one missile
 * from ammo every 1/shotsPerSecond seconds. While shooting it fires from the magazine every
 * 0.3/shotsPerSecond seconds, alternating sides. Offline, Shoot spawns locally. On the server it
 * allocates a NetworkViewID and RPCs every peer to build the same missile under that ID.
 * SpawnMissile configures the missile and scales and tints its engine effects.
 */
using UnityEngine;
using System.Linq;
using System;

public class Launcher : Weapon
{
    Vector3 spawnPoint;
    int magazine = 0;
    float lastReload = 0;
    float lastShot = 0;
    protected bool lastMissileRight = true;
    public override void Shoot() {
	    // The decrement comes before spawning; Update calls Shoot only when the magazine is above
	    // zero.
	    magazine--;
	    spawnPoint = transform.position;
	    // Spawn points alternate 10 units either side along the player's right axis.
	    if(lastMissileRight) {//launch 1 missile from each side
		    spawnPoint += playerController.transform.right.normalized*10;
		    lastMissileRight = false;
	    } else {
		    spawnPoint -= playerController.transform.right.normalized*10;
		    lastMissileRight = true;
	    }
	    // Velocity is random scatter plus the player's velocity plus forward launch speed, with y
	    // zeroed.
	    Vector3 spawnVel = UnityEngine.Random.insideUnitSphere*w.scatter*10;
	    spawnVel += playerController.rigidbody.velocity + transform.forward*w.projectileSpeed;
	    spawnVel = new Vector3(spawnVel.x, 0, spawnVel.z);
	    if(Network.peerType == NetworkPeerType.Disconnected) {
		    SpawnMissile(spawnPoint, spawnVel);
	    }
	    if(Network.isServer) {
		    NetworkViewID viewID = Network.AllocateViewID();
		    networkView.RPC("SpawnMissileRPC", RPCMode.All, spawnPoint, spawnVel, viewID);
	    }
	    base.Shoot();//do the shelling
    }
	
    // Update is called once per frame
    public void Update() {
	    // For example, shotsPerSecond 2 gives 0.15 seconds between shots and one reload every 0.5
	    // seconds.
	    if(shooting && magazine > 0 && Time.time-lastShot >= 0.3f/w.shotsPerSecond) {
		    // Starting from a full magazine resets the reload timer, so reloading begins a full
		    // interval after the first shot.
		    if(magazine == w.projectileNumber) lastReload = Time.time; //so you have to reload first
		    Shoot();
		    lastShot = Time.time;
	    }
	    // Each reload moves one unit of ammo into the magazine.
	    if(magazine < w.projectileNumber && Time.time-lastReload>= 1/w.shotsPerSecond && ammo > 0) {
		    ammo--;
		    magazine++;
		    lastReload = Time.time;
	    }
    }

    public override string GetAmmo() {
	    return "Missiles: " + magazine + "/" + (int)ammo;
    }
    GameObject SpawnMissile(Vector3 spawnPoint, Vector3 spawnVel) {
	    GameObject projectile = (GameObject) Instantiate(w.projectile, spawnPoint, transform.rotation);
	    Missile m = projectile.GetComponent<Missile>();
	    int key = int.Parse(playerController.owner.ToString());
	    m.LaunchProjectile(spawnVel, playerController.gameObject, w, key);
	    m.serverPosition = spawnPoint;
	    m.configureMissile(w.guidanceSystem, w.engine);
	    //when upgraded
	    m.transform.Find("Mesh").transform.localScale *= w.scale;
	    m.engine.GetComponent<ParticleEmitter>().minSize *= w.scale;
	    m.engine.GetComponent<ParticleEmitter>().maxSize *= w.scale;
	    //change color of the thruster sparks.
	    m.engine.light.color = w.explosionColor;

	    // The first four color entries are retinted, then the array is assigned back to the
	    // animator. Lerp with t 0.1 keeps 90% of the explosion tint.
	    Color[] colors = m.engine.GetComponent<ParticleAnimator>().colorAnimation;
	    colors[0] = new Color(w.explosionColor.r, w.explosionColor.g, w.explosionColor.b, 0.6f);
	    colors[1] = Color.Lerp(new Color(w.explosionColor.r, w.explosionColor.g, w.explosionColor.b, 0.3f), colors[1], (0.1f));
	    colors[2] = Color.Lerp(new Color(w.explosionColor.r, w.explosionColor.g, w.explosionColor.b, 0.1f), colors[2], (0.3f));
	    colors[3] = Color.Lerp(new Color(w.explosionColor.r, w.explosionColor.g, w.explosionColor.b, 0.05f), colors[3], (0.6f));
	    m.engine.GetComponent<ParticleAnimator>().colorAnimation = colors;
	    //the orange burst
	    m.engine.transform.Find("missileSmoke").GetComponent<ParticleEmitter>().minSize *= w.scale;
	    m.engine.transform.Find("missileSmoke").GetComponent<ParticleEmitter>().maxSize *= w.scale;
	    m.engine.transform.Find("missileSmoke").GetComponent<ParticleEmitter>().minEmission *= w.scale;
	    m.engine.transform.Find("missileSmoke").GetComponent<ParticleEmitter>().maxEmission *= w.scale;

	    colors = m.engine.transform.Find("missileSmoke").GetComponent<ParticleAnimator>().colorAnimation;
	    colors[0] = w.flareColor;
	    colors[1] = Color.Lerp(new Color(w.flareColor.r, w.flareColor.g, w.flareColor.b, 0.8f), colors[1], (0.1f));
	    colors[2] = Color.Lerp(new Color(w.flareColor.r, w.flareColor.g, w.flareColor.b, 0.4f), colors[2], (0.2f));
	    colors[3] = Color.Lerp(new Color(w.flareColor.r, w.flareColor.g, w.flareColor.b, 0.1f), colors[3], (0.3f));
	    m.engine.transform.Find("missileSmoke").GetComponent<ParticleAnimator>().colorAnimation = colors;
	    m.audio.volume *= w.scale;
	    // A random increase of 0 to 70, divided by scale, is added to priority. Larger missiles
	    // get a smaller increase.
	    m.audio.priority += (int)((UnityEngine.Random.value*70)/w.scale);
	    return projectile;
    }
    [RPC]
    private void SpawnMissileRPC(Vector3 spawnPoint, Vector3 spawnVel, NetworkViewID view) {
	    GameObject projectile = SpawnMissile(spawnPoint, spawnVel);
	    // The server-allocated view ID, shared by all peers, lets the NetworkView sync the Missile
	    // component's state.
	    projectile.AddComponent<NetworkView>();
	    projectile.networkView.viewID = view;
	    projectile.networkView.observed = projectile.GetComponent<Missile>();
    }
}
