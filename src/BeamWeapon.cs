/*
 * A continuous beam. Each frame, Update sets the line start and a jittered, flattened beam
 * direction. While shooting it calls Shoot, drains ammo, scrolls the texture, spawns muzzle
 * flares, and stops at zero ammo. Shoot sphere-casts, applies per-second damage scaled by
 * deltaTime, and pushes or, for singularity configs, drags hit bodies. It sets hitThisFrame, which
 * tells Update whether to draw the beam fading out to full range. startShooting and stopShooting
 * switch this object's LineRenderer and the parent's in opposite directions.
 */
using UnityEngine;
using System;

public class BeamWeapon : Weapon
{
    protected bool hitThisFrame = false;
    Vector3 beamDir;
    public override void SetConfig(WeaponConfig weap, PlayerController p) {
	    base.SetConfig(weap, p);
	    GetComponent<LineRenderer>().material.mainTexture = w.projectileTex;
    }
    public override void Shoot() {
	    playerController.coolTime = 0.5f;
	    RaycastHit hit = new RaycastHit();
	    // Width pulses sinusoidally with amplitude beamPulsate, plus random flicker of up to
	    // beamFlicker.
	    float beamWidth = w.minBeamWidth+w.beamPulsate*Mathf.Sin(Time.time*12)+UnityEngine.Random.value*w.beamFlicker;
	    GetComponent<LineRenderer>().SetWidth(beamWidth,beamWidth);
	    // Heat builds per second of firing, scaled by frame time.
	    playerController.GetComponent<PlayerController>().addHeat(w.heat*Time.deltaTime);
	    int layerMask = ~(1<<playerController.gameObject.layer | 1<<2);//2 for skybox
	    if (Physics.SphereCast(transform.position,w.minBeamWidth/2,beamDir,out hit,w.travelTime,layerMask)){
		    if (hit.collider != null)
		    {
			    float distanceMultiplier = Mathf.Lerp(1F,0.5F,hit.distance/w.travelTime);
			    if(hit.collider.gameObject.GetComponent<Hitbox>() != null) {
				    int key = int.Parse(playerController.owner.ToString());
				    // Damage is per second. For example, damage 40, falloff 0.75 and 60 fps give
				    // 0.5 per frame.
				    hit.collider.gameObject.GetComponent<Hitbox>().ApplyExplosionDamage((w.damage*distanceMultiplier)*Time.deltaTime, w.damageType, key);
			    }

			    if(hit.rigidbody) {
				    if(w.singularity) {
					    Vector3 center = playerController.Crosshair.transform.position;//pull toward cursor pos
					    if(hit.collider.gameObject.GetComponent<Pickup>()) {
						    //but for pickups, don't bob and fling
						    center = playerController.transform.position;
					    }
					    Vector3 dir = center - hit.transform.position;
					    // The step divides by log base 1.6 of the mass, with mass floored at 1.6.
					    // Mass 1.6 or less divides by 1, and mass 2.56 divides by 2.
					    dir = dir.normalized*w.damage*Time.deltaTime/(Mathf.Log(Mathf.Max(hit.rigidbody.mass, 1.6F), 1.6F));
					    // The body is both moved directly and given extra velocity toward the
					    // center.
					    hit.transform.position += dir*0.2f;
					    hit.rigidbody.velocity += dir*10f;
					    //attach a singularity to the object.
					    GameObject sSphere;
					    // An existing child named singularityObject is reused, so repeated frames
					    // never stack spheres. Its timeLeft is refreshed to 3 seconds on every hit
					    // frame.
					    if(!hit.transform.Find("singularityObject")) {
						    sSphere = new GameObject();
						    sSphere.name = "singularityObject";
						    sSphere.AddComponent("SphereCollider");
						    sSphere.GetComponent<SphereCollider>().isTrigger = true;
						    sSphere.AddComponent("Singularity");
						    sSphere.transform.position = hit.transform.position;
						    sSphere.transform.parent = hit.transform;
					    } else {
						    sSphere = hit.transform.Find("singularityObject").gameObject;
					    }
					    sSphere.GetComponent<Singularity>().pullStrength = w.damage*1750;
					    sSphere.GetComponent<Singularity>().timeLeft = 3f;
				    } else {
					    // Without singularity, the body is pushed along the weapon's forward axis,
					    // scaled by falloff and frame time.
					    hit.rigidbody.AddForce(transform.forward*w.damage*distanceMultiplier*300*Time.deltaTime);
				    }
			    }






			    //smoke and sparks
			    GameObject effect = (GameObject) Instantiate(w.effect, hit.point, Quaternion.LookRotation(-playerController.aimDirection));
			    effect.renderer.material.SetColor("_TintColor", w.flareColor);
			    GetComponent<LineRenderer>().SetPosition(1, hit.point);
			    // Hits draw a fully opaque beam. Update draws misses fading to transparent.
			    GetComponent<LineRenderer>().SetColors(Color.white, Color.white);
			    Vector3 diff = hit.point-transform.position;
			    GetComponent<LineRenderer>().material.mainTextureScale = new Vector2(diff.magnitude/(5*beamWidth),1);
			    hitThisFrame = true;
		    }
	    }
	    else{
		    // On a miss there is no hit point, so a fixed length of 200 is used for tiling.
		    GetComponent<LineRenderer>().material.mainTextureScale = new Vector2(200/(beamWidth),1);
		    hitThisFrame = false;
	    }

    }

    public override void stopShooting()
    {
	    if (shooting)
	    {
		    AudioClip clip = w.loopSound;
		    audio.clip = clip;
		    if (clip) audio.Stop();
		    if(w.stopSounds.Length > 0) {
			    int counter = UnityEngine.Random.Range(0, w.stopSounds.Length);
			    audio.PlayOneShot(w.stopSounds[counter]);
		    }
	    }
	    // The reset runs even when not shooting; only the stop sound depends on having been
	    // shooting.
	    shooting = false;
	    GetComponent<LineRenderer>().enabled = false;
	    GetComponent<LineRenderer>().material.mainTextureScale = new Vector2(200,1);
	    hitThisFrame = false;
	    if (particleEmitter != null)
	    {

		    particleEmitter.emit = false;
	    }
	    // Re-enables the parent's line, which startShooting hides.
	    transform.parent.GetComponent<LineRenderer>().enabled = true;
    }

    public override void startShooting()
    {
	    // Firing needs at least one frame's worth of ammo.
	    if(!playerController.overheated && ammo > w.ammoUsage*Time.deltaTime) {
		    shooting = true;
		    GetComponent<LineRenderer>().enabled = true;
		    if (particleEmitter != null)
		    {

			    particleEmitter.emit = true;
		    }
		    transform.parent.GetComponent<LineRenderer>().enabled = false;
		    if(w.loopSound){
			    audio.clip = w.loopSound;
			    audio.loop = true;
			    audio.Play();
		    }
	    }
    }
    void Update() {

	    GetComponent<LineRenderer>().SetPosition(0, transform.position);
	    // Jitter scales with beamFlicker. Zeroing y keeps the beam on the horizontal plane.
	    beamDir = playerController.aimDirection+UnityEngine.Random.insideUnitSphere*0.004F*w.beamFlicker;
	    beamDir = new Vector3(beamDir.x, 0, beamDir.z);
	    if(shooting) {
		    Shoot();
		    ammo -= w.ammoUsage*Time.deltaTime;
		    GetComponent<LineRenderer>().material.mainTextureOffset -=  new Vector2(Time.deltaTime*20,0);

		    //the muzzle flash
		    if(w.muzzleFlare) {
			    GameObject flashFlare = (GameObject) Instantiate(w.muzzleFlare, transform.position - transform.forward*3, Quaternion.LookRotation(playerController.aimDirection));
			    flashFlare.rigidbody.velocity = playerController.rigidbody.velocity;
			    flashFlare.renderer.material.SetColor("_TintColor", w.flareColor);
		    }
		    // Ammo is clamped to zero before stopping.
		    if(ammo <= 0) {
			    ammo = 0;
			    stopShooting();
		    }
	    }
	    if(!hitThisFrame) {
		    // On a miss, the line ends travelTime units along beamDir.
		    GetComponent<LineRenderer>().SetPosition(1, transform.position+(beamDir)*w.travelTime);
		    GetComponent<LineRenderer>().SetColors(Color.white, new Color(1,1,1,0));
	    }
    }


    public override string GetAmmo() {
	    // Ammo is shown as a truncated percentage of maxAmmo*ammoMult.
	    return "Primary: " + (int)(ammo/(w.maxAmmo * playerController.ammoMult) * 100f)+"%";
    }
}
