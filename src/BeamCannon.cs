/*
 * A charge-and-release beam. startShooting pays 15% of ammoUsage up front and creates a charge
 * flare. While shooting, Update grows charge by the seconds held, adds heat and drains ammo.
 * stopShooting fires through Shoot, then resets charge and destroys the flare. Shoot draws the
 * beam scaled by charge and sphere-casts along the aim direction. On a hit it runs Explode,
 * locally when offline or by RPC to all peers when server. Explode damages hitboxes in a radius,
 * pushes rigidbodies, then configures and spawns the explosion effect. Explode scales everything
 * by the charge field of the instance it runs on.
 */
using UnityEngine;
using System.Linq;
using System;

public class BeamCannon : Weapon
{
    float charge = 0;
    GameObject chargeFlare;
	
    public override void Shoot() {
	    // Range grows with charge. For example, travelTime 200 and charge 1 give 200*1.35+100 =
	    // 370.
	    float travelTime = w.travelTime * (charge+0.35f)+100;
	    playerController.coolTime = 0.5f;
	    RaycastHit hit = new RaycastHit();
	    // Inverting the OR of both bits lets the cast hit every layer except the shooter's own and
	    // layer 2.
	    int layerMask = ~(1<<playerController.gameObject.layer | 1<<2);//2 for skybox
	    //where the beam comes from
	    //the muzzle flash
	    GameObject flashFlare = (GameObject) Instantiate(w.effect, transform.position - transform.forward*3, Quaternion.LookRotation(playerController.aimDirection));
	    flashFlare.renderer.material.SetColor("_TintColor", w.flareColor);
	    flashFlare.GetComponent<LineRenderer>().material.mainTexture = w.projectileTex;
	    flashFlare.GetComponent<LineRenderer>().SetPosition(0, transform.position);
	    flashFlare.GetComponent<LineRenderer>().material.mainTextureOffset = new Vector2(UnityEngine.Random.value,0); 
	    // Width is proportional to charge, so a zero charge draws a zero-width beam.
	    flashFlare.GetComponent<LineRenderer>().SetWidth(w.minBeamWidth*charge,w.minBeamWidth*charge);
	    flashFlare.GetComponent<Sparks>().effectDuration = charge*0.15F+0.2F;
	    flashFlare.GetComponent<ParticleEmitter>().minEmission = charge*250;
	    flashFlare.GetComponent<ParticleEmitter>().maxEmission = charge*250;
	    // The flash copies the player's velocity so it travels with the ship.
	    flashFlare.rigidbody.velocity = playerController.rigidbody.velocity;
	    flashFlare.light.color = w.flareColor;
	    flashFlare.light.range = charge*15;
	    //where the beam hit
	    if (Physics.SphereCast(transform.position,w.minBeamWidth/2,playerController.aimDirection,out hit,travelTime,layerMask)){
		    if (hit.collider != null)
		    {
			    // Falloff runs from 1 at point blank to 0.5 at full range. A hit at half of
			    // travelTime gives 0.75.
			    float distanceMultiplier = Mathf.Lerp(1,0.5F,hit.distance/travelTime);

			    // Offline games explode locally. The server broadcasts to all peers, including
			    // itself. Clients do neither here and wait for the server's RPC.
			    if(Network.peerType == NetworkPeerType.Disconnected) {
				    Explode(hit.point, distanceMultiplier);
			    }
			    if(Network.isServer) {
				    networkView.RPC("Explode", RPCMode.All, hit.point, distanceMultiplier);
			    }

			    // Singularity beams get no push here; their pull comes from Explode.
			    if(hit.rigidbody & !w.singularity) hit.rigidbody.AddForce(transform.forward*(w.damage*charge*distanceMultiplier)*800);
			    flashFlare.GetComponent<LineRenderer>().SetPosition(1, hit.point);
			    Vector3 diff = hit.point-transform.position;
			    // Tiling is the beam length over five widths, so the texture keeps its proportions
			    // as length and charge change.
			    flashFlare.GetComponent<LineRenderer>().material.mainTextureScale = new Vector2(diff.magnitude/(5*w.minBeamWidth*charge),1);
			    flashFlare.GetComponent<Sparks>().beamHit = true;

		    }


	    }
	    else{
		    // On a miss there is no hit point, so a fixed length of 200 is used for tiling.
		    flashFlare.GetComponent<LineRenderer>().material.mainTextureScale = new Vector2(200/(w.minBeamWidth*charge),1);
		    flashFlare.GetComponent<LineRenderer>().SetPosition(1, transform.position + playerController.aimDirection*travelTime);
		    flashFlare.GetComponent<Sparks>().beamHit = false;
	    } 
    }
    [RPC]
    public void Explode(Vector3 explosionPos, float distanceMultiplier) {
	    // The owner's string form must parse as an integer, or int.Parse throws.
	    int key = int.Parse(playerController.owner.ToString());
	    // For example, charge 2 and distanceMultiplier 0.75 give scale 1.5. The radius is then
	    // explosionRadius*1.5, and 1.5 times that again for a singularity.
	    float explosionScale = charge * distanceMultiplier;
	    float radius = w.explosionRadius*explosionScale;
	    if(w.singularity) {
		    radius *= 1.5f;
	    }
	    Collider[] colliders = Physics.OverlapSphere(explosionPos, radius);
	    foreach (Collider col in colliders) {
		    if(col.gameObject.GetComponent<Hitbox>()) {
			    Hitbox hb = col.gameObject.GetComponent<Hitbox>();
			    Vector3 closestPoint = col.ClosestPointOnBounds(explosionPos) - explosionPos;
			    float distance = closestPoint.magnitude;
			    // A zero distance means the explosion point is inside the collider's bounds. That
			    // gets full scaled damage with no falloff or line-of-sight test.
			    if(distance == 0) {
				    hb.ApplyExplosionDamage(w.damage*explosionScale, w.damageType, key);
			    } else {
				    // Falloff spans radius+8. With radius 20 and distance 14, the multiplier is
				    // 1-14/28 = 0.5. This branch multiplies w.damage without explosionScale.
				    float multiplier = 1f - (Mathf.Clamp01(distance/(radius+8)));
				    if(col.gameObject.GetComponent<Projectile>()) {
					    if(col.gameObject.GetComponent<Projectile>().launcher == playerController.gameObject) {
						    // This player's own launched projectiles get zero, which also skips
						    // the linecast.
						    multiplier *= 0.0f;
					    }
				    }
				    RaycastHit hit;
				    // The linecast toward the collider's position finds the first thing in the
				    // way.
				    if(multiplier > 0f && Physics.Linecast(explosionPos, col.transform.position, out hit)) {
					    //if the object hit is not the one being hit, and it has a rigidbody and a lot of mass
					    if(hit.collider.rigidbody) {
						    // If the first collider hit has a rigidbody, the target itself takes
						    // full damage. A blocker under 120 mass lets 40% through, and a
						    // heavier blocker stops it all. A first hit without a rigidbody gives
						    // full damage.
						    if(hit.collider == col.collider) {
							    hb.ApplyExplosionDamage(multiplier*w.damage, w.damageType, key);
						    } else if(hit.collider.rigidbody.mass < 120f) {
							    hb.ApplyExplosionDamage(multiplier*w.damage*0.4f, w.damageType, key);
						    } 
					    } else {
						    hb.ApplyExplosionDamage(multiplier*w.damage, w.damageType, key);
					    }
				    }
			    }
		    }



		    // Force applies to every collider in the sphere, not only hitboxes. Singularity turns
		    // it into a half-strength inward pull. Pickups are skipped.
		    float strength = w.damage*explosionScale*1600;
		    if(w.singularity) strength *= -0.5F;
		    if(col.rigidbody != null && !col.GetComponent<Pickup>()) {
			    col.rigidbody.AddExplosionForce(strength, explosionPos, radius, 0f);
		    }
	    }
	    // These settings are written to the explosionEffect template before Instantiate, so the
	    // clone copies them. They must come before the Instantiate call.
	    w.explosionEffect.GetComponent<Detonator>().size = w.explosionRadius*0.8f*explosionScale+8f;
	    w.explosionEffect.GetComponent<Detonator>().color = w.flareColor;
	    w.explosionEffect.GetComponent<Detonator>().detail = 0.8f+explosionScale/2;
	    w.explosionEffect.GetComponent<DetonatorSparks>().detail = 0.5f;
	    w.explosionEffect.GetComponent<Detonator>().autoCreateShockwave = true;
	    w.explosionEffect.GetComponent<Detonator>().autoCreateSmoke = false;
	    w.explosionEffect.GetComponent<Detonator>().autoCreateGlow = true;
	    w.explosionEffect.GetComponent<Detonator>().duration = 0.5f +explosionScale/5;
	    w.explosionEffect.GetComponent<Detonator>().destroyTime = 2f +explosionScale*3;
	    w.explosionEffect.GetComponent<Detonator>().lightning = w.lightning;
	    w.explosionEffect.GetComponent<DetonatorSound>().sounds = w.explosionSounds;
	    w.explosionEffect.GetComponent<DetonatorSound>().volumeMult = w.explosionVolume * explosionScale;
	    if(w.explosionA) {
		    w.explosionEffect.GetComponent<Detonator>().fireballAMaterial = w.explosionA;
	    } else {
		    w.explosionEffect.GetComponent<Detonator>().fireballAMaterial = null;
	    }

	    if(w.explosionB) {
		    w.explosionEffect.GetComponent<Detonator>().fireballBMaterial = w.explosionB;
	    } else {
		    w.explosionEffect.GetComponent<Detonator>().fireballBMaterial = null;
	    }
	    // Singularity explosions drop sparks and end after explosionScale*0.6 seconds.
	    if(w.singularity) {
		    w.explosionEffect.GetComponent<DetonatorSparks>().detail = 0F;
		    w.explosionEffect.GetComponent<Detonator>().destroyTime = explosionScale*0.6f;
	    }
	    GameObject explosion = (GameObject) Instantiate(w.explosionEffect, explosionPos, Quaternion.identity);
	    if(w.singularity) {
		    // The spawned explosion gets a trigger sphere and a Singularity whose pull scales with
		    // damage and explosionScale.
		    explosion.AddComponent("SphereCollider");
		    explosion.GetComponent<SphereCollider>().isTrigger = true;
		    explosion.AddComponent("Singularity");
		    explosion.GetComponent<Singularity>().pullStrength = w.damage*explosionScale*3500;
	    }
    }

    /// <summary>
    /// Shoot runs before charge is reset, so the beam and explosion use the accumulated charge.
    /// Reversing the order would fire at zero charge.
    /// </summary>
    public override void stopShooting()//see weapon.
    {
	    if (shooting)
	    {	
		    Shoot();
		    shooting = false;
		    charge = 0;
		    audio.pitch = 1;
		    AudioClip clip = w.loopSound;
		    audio.clip = clip;
		    // The loop is stopped only when a loopSound exists.
		    if (clip) audio.Stop();
		    if(w.stopSounds.Length > 0) {
			    int counter = UnityEngine.Random.Range(0, w.stopSounds.Length);
			    audio.PlayOneShot(w.stopSounds[counter]);
		    }
		    Destroy(chargeFlare);
	    }

    }

    public override void startShooting()
    {
	    // Starting a charge needs more than the 15% entry cost in ammo, and that cost is deducted
	    // at once.
	    if(!playerController.overheated && ammo > 0.15F*w.ammoUsage) {
		    shooting = true;
		    if(w.loopSound){
			    // Volume starts at zero; Update raises it with charge.
			    audio.volume = 0F;
			    audio.clip = w.loopSound;
			    audio.loop = true;
			    audio.Play();
		    }
		    ammo-=0.15F*w.ammoUsage;
		    chargeFlare = (GameObject) Instantiate(w.projectile, transform.position+transform.forward*5, Quaternion.identity);
		    chargeFlare.renderer.material.SetColor("_TintColor", w.flareColor);
		    // Parenting keeps the charge flare attached to the weapon.
		    chargeFlare.transform.parent = transform;
	    }

    }
    void Update() {
	    if(shooting) {
		    // Charge counts seconds held. Pitch is 0.7+charge and volume is 0.5*charge, so volume
		    // reaches 1 at two seconds.
		    charge += Time.deltaTime;
		    playerController.addHeat(w.heat*Time.deltaTime);
		    audio.pitch = 0.7f + charge;
		    audio.volume = 0.5f * charge; 
		    chargeFlare.transform.position = transform.position+transform.forward*5;
		    chargeFlare.GetComponent<ParticleEmitter>().minEmission = charge*320;
		    chargeFlare.GetComponent<ParticleEmitter>().maxEmission = charge*320;
		    ammo -= w.ammoUsage*Time.deltaTime;
	    }
	    // Charge is capped at 2.5 seconds. This test runs every frame, but stopShooting does
	    // nothing unless shooting.
	    if(charge >= 2.5 || ammo <= 0 || playerController.overheated) {
		    stopShooting();
	    }
    }

    public override string GetAmmo() {
	    // Ammo is shown as a truncated percentage of maxAmmo*ammoMult. For example, 45 of 100*1.5
	    // shows 30%.
	    return "Primary: " + (int)(ammo/(w.maxAmmo * playerController.ammoMult) * 100f)+"%";
    }
}
