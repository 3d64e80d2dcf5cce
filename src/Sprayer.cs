/*
 * Sprays flame continuously. Update calls Shoot each frame while shooting, not overheated and
 * holding enough ammo. Ammo, damage and heat are scaled by deltaTime, so the config values act as
 * per-second rates. lightTimer limits attached point lights to one per 0.15 s. Shooting stops once
 * ammo falls below one frame's usage.
 */
using UnityEngine;

public class Sprayer : Weapon {
	private float lightTimer = 0;
	public override void Shoot() {
		GameObject bullet;
		Quaternion bulletDir = Quaternion.LookRotation(playerController.aimDirection);
		// Spawns within a unit sphere around the muzzle for spread.
		bullet = (GameObject)Instantiate(w.projectile, transform.position + Random.insideUnitSphere, bulletDir);
		Vector3 spawnVel = playerController.aimDirection * w.projectileSpeed + playerController.rigidbody.velocity * w.inertiaMultiplier;
		spawnVel.x += w.scatter * ((Random.value) - 0.5f);
		spawnVel.z += w.scatter * ((Random.value) - 0.5f);
		int owner = System.Int32.Parse(playerController.owner.ToString());
		bullet.transform.Find("Effect").GetComponent<Flame>().LaunchProjectile(spawnVel, playerController.gameObject, w, owner);//launch
		bullet.transform.Find("Effect").GetComponent<Flame>().damage = w.damage * Time.deltaTime;
		if(lightTimer <= 0){
			lightTimer = 0.15f;
			bullet.AddComponent("Light");
			Light flareLight = bullet.GetComponent<Light>();
			flareLight.type = LightType.Point;
			flareLight.color = w.flareColor;
			flareLight.range = 200;
			flareLight.intensity = 1.5f;
		}
		ammo -= w.ammoUsage * Time.deltaTime;
		playerController.GetComponent<PlayerController>().addHeat(w.heat * Time.deltaTime);
	}
	public void Update(){
		if(shooting){
			if(!playerController.overheated && ammo >= w.ammoUsage * Time.deltaTime){
				Shoot();
			}
			if(ammo < w.ammoUsage * Time.deltaTime){
				stopShooting();
			}
		}
		lightTimer -= Time.deltaTime;
	}
	public override string GetAmmo(){
		// Ammo as a truncated percentage of capacity, which is maxAmmo times ammoMult.
		return "Primary: " + (int)((ammo / (w.maxAmmo * playerController.ammoMult)) * 100) + "%";
	}
}
