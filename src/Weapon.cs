using UnityEngine;

public class Weapon : MonoBehaviour {// weapon class for each weapon module in ship
	
	public WeaponConfig w;//instance of a weapon configuration;
	public PlayerController playerController;//the controller for the entire ship it is a part of;
	
	public float ammo = 0;//current ammo
	public float shotCounter = 0;//current shots left
	public bool shooting = false;//currently trying to
	
	public virtual void SetConfig(WeaponConfig weap, PlayerController p){//initialize config
		w = weap;
		playerController = p;
        audio.volume = w.weaponVolume;
    }

	public virtual void Shoot() {
        if (w.shotSounds.Length != 0)
        {
            int rand = Random.Range(0, w.shotSounds.Length);
            audio.PlayOneShot(w.shotSounds[rand]);
        }

        if (w.muzzleFlare != null)
        {
            GameObject flare = (GameObject)Instantiate(w.muzzleFlare, transform.position - (transform.forward * 3f), Quaternion.LookRotation(playerController.aimDirection));
            flare.rigidbody.velocity = playerController.rigidbody.velocity;
            flare.renderer.material.SetColor("_TintColor", w.flareColor);
            if (flare.light)
            {
                flare.light.color = w.flareColor;
            }
        }
	}
    

	public virtual void startShooting(){//begin firing if possible
        if (!playerController.overheated)
        {
            if (w.loopSound)
            {
                audio.clip = w.loopSound;
                audio.loop = true;
                audio.Play();
            }
            shooting = true;
        }
	}

	public virtual void stopShooting(){//stop firing if possible
        if (shooting)
        {
            AudioClip clip = w.loopSound;
            audio.clip = clip;
            if (clip)
            {
                audio.Stop();
            }

            if (w.stopSounds.Length != 0)
            {
                int rand = Random.Range(0, w.stopSounds.Length);
                audio.PlayOneShot(w.stopSounds[rand]);
            }
        }
		shooting = false;
	}

    public virtual void Update()
    {//increase shotCounter if able, and attempt to shoot if shooting
        shotCounter += Time.deltaTime * w.shotsPerSecond;
        if (shooting)
        {
            if (!playerController.overheated && shotCounter > 0 && ammo >= w.ammoUsage)
            {
                Shoot();
            }
            if (ammo < w.ammoUsage)
            {
                stopShooting();
            }
        }
        else if (shotCounter > 0)
        {//if not able to shoot must not save up extras continuously
            shotCounter = 0;
        }
    }

	public virtual string GetAmmo(){// default nonsense
		return ("Primary: " + (int)ammo);
	}

	public virtual float GetAmmoPercent(){
		return (ammo / (w.maxAmmo * playerController.ammoMult));
	}

	public virtual float AddAmmo(float a){//add a% ammo returns extra ammo that wont go to gun
        if (ammo + w.maxAmmo * a > w.maxAmmo * playerController.ammoMult)
        {
            float leftOver = a + (ammo - w.maxAmmo * playerController.ammoMult) / w.maxAmmo;
            ammo = w.maxAmmo * playerController.ammoMult;
            return leftOver;
        }
        ammo += w.maxAmmo * a;
        return 0;
	}

	public void Load(){
        ammo = w.maxAmmo * playerController.ammoMult;
	}
}
