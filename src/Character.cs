/*
 * Holds the shared health and damage model for ships and enemies: typed damage fills burning,
 * shock and radiation pools, and Update drains these over time into health loss, engine slowdown
 * and particle or light effects. The server, or an offline game, owns every health change and
 * every death. Clients receive position, facing, burning and health through OnSerializeNetworkView
 * and ease toward the server position in FixedUpdate. When health reaches zero, RemoveMe is
 * broadcast to clients. It then spawns the explosion, deals falloff damage and force to nearby
 * objects, drops one random item and destroys the object. Crosshairs register through AddLock so
 * that RemoveMe can clear their locks.
 */
using UnityEngine;

public class Character : MonoBehaviour
{
    /// <summary>
    /// Last position received from the server; clients smooth toward it in FixedUpdate.
    /// </summary>
    public Vector3 serverPos;
    /// <summary>
    /// Maximum health; regeneration and the damage effect only run while currentHealth is more than
    /// 1 below it.
    /// </summary>
    public float health = 100.0f;
    [HideInInspector]
    public float currentHealth = 100.0f;//keeps track of the character's health in real time
    /// <summary>
    /// Health restored per second once regenCountDown has run out; it also strips radiation at one
    /// sixth of this rate.
    /// </summary>
    public float regenRate;
    /// <summary>
    /// Seconds until regeneration may resume; every ApplyDamage call sets it to 1.
    /// </summary>
    private float regenCountDown;
    public float burning;//time remaining on fire damage, damage goes down over time based on current damage value
    public float shock;//same as above, but with shock damage
    public float radiation;//same for radiation damage
    public GameObject damageEffect;//vfx for losing health
    public GameObject fireEffect;//vfx for burning
    public GameObject shockEffect;//vfx for shock
    public GameObject radiationEffect;//vfx for radiation
    /// <summary>
    /// Fractions that scale down the matching damage pool or collision damage; 0 gives no
    /// protection and 1 blocks the pool fully.
    /// </summary>
    public float shockResist = 0.0f, fireResist = 0.0f, radiationResist = 0.0f, collisionResist = 0.0f;
    public GameObject explosionEffect;//explosion created when object is destroyed
    public float explosionDetail;
    public Color explosionColor;//explosion tint
    //multiplier for extra sparks effect detail (for larger explosions)
    public float sparksDetailMultiplier;
    //create shockwave on explosion?
    public bool shockwave;
    //how long explosion lasts in seconds
    public float explosionDuration, explosionObjectDuration;
    //materials for fireball (these are ignored if fire is off).
    public Material fireballAMaterial, fireballBMaterial;
    public float explosionRadius = 100.0f;//radius of explosion damage in meters
    public float explosionDamage = 50.0f;//total damage of explosion onto ships
    /// <summary>
    /// Type string passed to each Hitbox caught in the explosion.
    /// </summary>
    public string explosionDamageType = "kinetic";
    /// <summary>
    /// One entry is picked at random on death; a null entry yields no drop, so nulls work as the
    /// chance of dropping nothing.
    /// </summary>
    public GameObject[] dropTable;//things dropped when destroyed
    /// <summary>
    /// Prefabs thrown outward on death, only in an offline game; each needs a Rigidbody because its
    /// velocity is set on spawn.
    /// </summary>
    public GameObject[] fragments;
    public float explosionVolume;
    public float speedMultiplier = 1.0f;//used when engine is damaged - movement speed of ship is reduced along with engine thrust to make ship seem slower
    public AudioClip[] explosionSounds;
    /// <summary>
    /// Array of 16 slots created in Start; AddLock fills the first empty slot, so filled slots stay
    /// contiguous from index 0.
    /// </summary>
    public Crosshair[] crosshairs;
    public GameObject collisionSparks;
    public int lastAttacker = 99999; // 99999 means unknown.
    /// <summary>
    /// WorldScript found by tag in Start; AICharacter uses it for the player list, the enemy count
    /// and LastStand scoring.
    /// </summary>
    protected WorldScript ws;
    /// <summary>
    /// Score handed to LastStand when an AICharacter is removed.
    /// </summary>
    public float points=0;

    protected void Start()
    {
        currentHealth = health;
        //create array of crosshairs
        crosshairs = new Crosshair[16];
        // Needs an object tagged WorldScript in the scene; without one, GetComponent is called on
        // null and throws.
        ws = GameObject.FindWithTag("WorldScript").GetComponent<WorldScript>();
    }

    public void FixedUpdate()
    {
        // Only the authority (server or offline game) keeps units inside the arena; clients follow
        // serverPos instead.
        if (Network.isServer || Network.peerType == NetworkPeerType.Disconnected)
        {
            Vector3 v3 = transform.position - Vector3.zero;
            // 90,000,000 is a radius of about 9,487 units; past it the unit is set back to 9,450
            // along the same direction and sent inward at 100 to 200 units per second.
            if (v3.sqrMagnitude > 90000000)
            {
                transform.position = v3.normalized * 9450;
                rigidbody.velocity = (100 + Random.value * 100) * -v3.normalized;
            }
        }
        else
        {
            // A drift of more than 100 units from the server position snaps at once; a smaller
            // drift is closed by 10% per physics step.
            if ((transform.position - serverPos).sqrMagnitude > 10000f)
            {
                transform.position = serverPos;
            }
            else
            {
                transform.position = Vector3.Lerp(transform.position, serverPos, 0.1f);
            }
        }
        // Every peer flattens motion onto the y = 40 plane, which keeps play two-dimensional.
        rigidbody.velocity = new Vector3(rigidbody.velocity.x,0.0f,rigidbody.velocity.z);
        transform.position = new Vector3(transform.position.x, 40, transform.position.z);
    }

    public void Update()
    {
        //reset speed just in case
        speedMultiplier = 1.0f - 20.0f * shock / health;//shock and radiation reduce engine performance
        // With health 100, shock 2 and radiation 10 the multiplier is 1 - 0.4 - 0.2 = 0.4; shock
        // weighs ten times as much as radiation.
        speedMultiplier -= 2.0f * radiation / health;
        regenCountDown -= Time.deltaTime;

        if (speedMultiplier < 0.0f)//if speed reaches negative, set to zero
        {
            speedMultiplier = 0.0f;
        }

        // Checked every frame until the object is gone; clients skip this and wait for the
        // RemoveMe RPC the server sends.
        if(currentHealth <= 0.0f && !Network.isClient)//if health reaches zero, destroy the character object and other associated objects
        {
            gameObject.GetComponent<Character>().RemoveMe();
        }

        if (health > currentHealth + 1)
        {
            //regenerate health.
            if ((Network.isServer || Network.peerType == NetworkPeerType.Disconnected) && regenCountDown < 0.0f)
            {
                // Runs only after a full second without damage, since ApplyDamage resets
                // regenCountDown to 1.
                currentHealth += regenRate * Time.deltaTime;
            }
            
            //if health below alert, activate damage effect
            if (damageEffect != null)
            {
                // Emission scales with the missing fraction: with 40 of 100 health missing it
                // emits 120 to 200 particles.
                damageEffect.gameObject.GetComponent<ParticleEmitter>().emit = true;
                //set effect size based on current health percentage
                damageEffect.gameObject.GetComponent<ParticleEmitter>().minEmission = ((health - currentHealth) / health) * 300;
                damageEffect.gameObject.GetComponent<ParticleEmitter>().maxEmission = ((health - currentHealth) / health) * 500;

            }
            
        }
        if (currentHealth >= health)
        {
            //deactive damage effect
            if (damageEffect != null)
            {
                damageEffect.gameObject.GetComponent<ParticleEmitter>().emit = false;
            }
            
            //bleed off excess health
            if ((2 * Time.deltaTime) < (currentHealth - health))
            {
                currentHealth -= Time.deltaTime;
            }
        }
        

        if (burning > 0.0f)//if on fire
        {
            // Only the authority applies fire damage and decay; clients take burning from the
            // network stream and only drive the visuals.
            if (Network.isServer || Network.peerType == NetworkPeerType.Disconnected)
            {
                // With burning 20 this costs 26 health per second, while the two decay terms
                // remove 8 + 6 = 14 burning per second.
                currentHealth -= burning * Time.deltaTime * 1.3f;//take damage relative to current fire damage
                burning -= Time.deltaTime * burning * 0.4f;//also, fire damage decreases naturally (you extinguish the fires gradually)
                burning -= Time.deltaTime * 6.0f;//a straight linear rate of 6 damage per second is also subtracted
                if (GetComponent<PlayerController>())
                {
                    GetComponent<PlayerController>().addHeat((burning / health) * Time.deltaTime * 100);//add heat
                }
            }
            if (fireEffect != null)
            {
                fireEffect.gameObject.active = true;
                foreach (Transform child in fireEffect.transform)
                {
                    child.gameObject.active = true;
                    // With burning 30 and health 100, each child emits 24 + 9.9 = 33.9 particles.
                    child.particleEmitter.minEmission = (burning / health) * 80;
                    child.particleEmitter.maxEmission = (burning / health) * 80;
                    child.particleEmitter.minEmission += ((burning * 0.33f));
                    child.particleEmitter.maxEmission += ((burning * 0.33f));
                }
                if (light)
                {
                    light.intensity = (burning * 0.05f) * Random.value;//flicker and light according to damage
                }
            }
            
        }
        if (shock > 0.0f)//if shocked
        {
            if (Network.isServer || Network.peerType == NetworkPeerType.Disconnected)
            {
                // At 60 frames per second each frame removes 5% of the remaining shock.
                shock -= Time.deltaTime * shock * 3.0f;//decay over time until gone (proportional to shock damage)
            }
            if (shockEffect != null)
            {
                shockEffect.gameObject.active = true;
                // Random.value adds frame-to-frame flicker on top of the emission that scales with
                // health.
                shockEffect.gameObject.GetComponent<ParticleEmitter>().minEmission = ((shock / health) * 200) + (shock * Random.value);
                shockEffect.gameObject.GetComponent<ParticleEmitter>().maxEmission = ((shock / health) * 500) + (shock * Random.value);
            }
        }

        if (radiation > 0.0)//if irradiated
        {
            if (Network.isServer || Network.peerType == NetworkPeerType.Disconnected)
            {
                radiation -= Time.deltaTime * (radiation / 8.0f);//decay over time
                // Out of combat, regeneration also strips radiation at one sixth of regenRate per
                // second.
                if (regenCountDown < 0.0f)
                {
                    radiation -= Time.deltaTime * (regenRate / 6.0f);//regeneration
                }

                // Damage follows the remaining pool: radiation 40 costs 20 health per second.
                currentHealth -= Time.deltaTime * (radiation * 0.5f);//eventually radiation causes the composition to break down, so we deal increasing damage over time.
            }
            if (radiationEffect != null)
            {
                radiationEffect.gameObject.active = true;
                // Radiation shows only as light intensity: radiation 50 with health 100 gives 4 +
                // 1.5 = 5.5.
                radiationEffect.gameObject.GetComponent<Light>().intensity = (radiation / health) * 8.0f + (radiation * 0.03f);
            }
        }
        // Each effect is switched off on every peer once its pool is no longer positive.
        if (burning <= 0.0f && fireEffect != null)
        {
            foreach (Transform child in fireEffect.transform)
            {
                //deactivate fire effect
                child.gameObject.active = false;
            }
            fireEffect.gameObject.active = false;
        }
        if (radiation <= 0.0f && radiationEffect != null)
        {
            radiationEffect.gameObject.active = false;
        }
        if (shock <= 0.0f && shockEffect != null)
        {
            shockEffect.gameObject.active = false;
        }
    }

    [RPC]
    public virtual void RemoveMe()
    {
        // The server forwards the call, so every client plays the same explosion and destruction
        // locally.
        if(Network.isServer)
        {
            networkView.RPC("RemoveMe", RPCMode.Others);
        }
        // Fragments are spawned only in an offline game; each is placed within one third of this
        // body's mass in units and sent outward at under 80 units per second.
        if (Network.peerType == NetworkPeerType.Disconnected)
        {
            //detach and create all part puzzle pieces (debris, but marked as parts)
            foreach(GameObject o in fragments)
            {
                Vector3 pos = UnityEngine.Random.insideUnitSphere;
                GameObject ng = (GameObject)Instantiate(o, transform.position+pos*(rigidbody.mass/3), Quaternion.identity);
                ng.rigidbody.velocity = pos*80;
            }
        }

        // Stops at the first empty slot, which relies on AddLock filling the slots in order.
        for (int i = 0; i < crosshairs.Length; i++)
        {
            //go through each crosshair and reset the lock
            if (crosshairs[i] == null)
            {
                break;
            }
            crosshairs[i].ResetLock();
        }

        //create explosion vfx and scale it according to size
        if (explosionEffect)
        {
            // Settings are written onto the explosionEffect object itself before it is copied, so
            // the spawned copy carries this unit's size (1.3 times the blast radius), color, sound
            // and timing.
            explosionEffect.GetComponent<Detonator>().size = explosionRadius * 1.3f;
            explosionEffect.GetComponent<Detonator>().color = explosionColor;
            explosionEffect.GetComponent<Detonator>().detail = explosionDetail;
            explosionEffect.GetComponent<DetonatorSparks>().detail = sparksDetailMultiplier;
            explosionEffect.GetComponent<Detonator>().autoCreateShockwave = shockwave;
            explosionEffect.GetComponent<Detonator>().autoCreateSmoke = true;
            explosionEffect.GetComponent<Detonator>().duration = explosionDuration;
            explosionEffect.GetComponent<Detonator>().destroyTime = explosionObjectDuration;
            explosionEffect.GetComponent<Detonator>().fireballAMaterial = fireballAMaterial;
            explosionEffect.GetComponent<Detonator>().fireballBMaterial = fireballBMaterial;
            explosionEffect.GetComponent<Detonator>().lightning = false;
            explosionEffect.GetComponent<DetonatorSound>().sounds = explosionSounds;
            explosionEffect.GetComponent<DetonatorSound>().volumeMult = explosionVolume;
            Instantiate(explosionEffect, transform.position, transform.rotation);
        }   

        //do explosion damage on all nearby targets
        Collider[] overlapped = Physics.OverlapSphere(transform.position, explosionRadius);
        // Each collider in the blast radius is handled on its own, so an object with several
        // colliders is processed once per collider.
        foreach(Collider col in overlapped)
        {
            if (col.gameObject.GetComponent<Hitbox>() && col != collider)
            {
                Hitbox h = col.gameObject.GetComponent<Hitbox>();

                // Distance is measured to the nearest point of the collider's bounds, so large
                // targets are hit at their near edge.
                Vector3 closestDist = col.ClosestPointOnBounds(transform.position) - transform.position;
                
                float distance = closestDist.magnitude;
                // A zero distance means the blast center lies inside the bounds; full damage is
                // applied without a line-of-sight check.
                if(distance == 0f)
                {
                    h.ApplyExplosionDamage(explosionDamage, explosionDamageType);
                    continue;
                }
                //If it wasn't line of sight, we wouldn't see it.
                float relativeDistance = 1f - Mathf.Clamp01(distance / explosionRadius);
                RaycastHit hit;
                // Falloff is linear: radius 100 and distance 25 give 0.75, so 50 damage becomes
                // 37.5. The line runs to the collider's center, and if it hits nothing no damage
                // is dealt.
                if (relativeDistance > 0f && Physics.Linecast(transform.position, col.transform.position, out hit))
                {
                    // When the first thing hit is a rigidbody other than the target, a blocker
                    // under 120 mass lets 40% through and a heavier one absorbs all of it; static
                    // geometry does not block.
                    if (hit.collider.rigidbody)
                    {
                        if (hit.collider == col.collider)
                        {
                            h.ApplyExplosionDamage(relativeDistance * explosionDamage, explosionDamageType);
                        }
                        else if (hit.collider.rigidbody.mass < 120f)
                        {
                            h.ApplyExplosionDamage((relativeDistance * explosionDamage) * 0.4f, explosionDamageType);
                        }

                    }
                    else
                    {
                        h.ApplyExplosionDamage(relativeDistance * explosionDamage, explosionDamageType);
                    }
                }
            }
            // Force reaches any rigidbody in range, with or without a Hitbox, except objects with
            // an Effect child and pickups; its strength is 200 times explosionDamage, with an
            // upward modifier of 3.
            if(col.rigidbody != null && !col.transform.Find("Effect") && !col.GetComponent<Pickup>())
			{
				col.rigidbody.AddExplosionForce(explosionDamage*200, transform.position, explosionRadius, 3F);
			}
        }
        //drops
        if (dropTable.Length > 0)
        {
            // Random.Range with ints excludes the upper bound, so every entry has the same chance.
            int dropNumber = UnityEngine.Random.Range(0, dropTable.Length);
            //create one of the objects
            if (dropTable[dropNumber] != null)
            {
                Instantiate(dropTable[dropNumber], transform.position, Quaternion.LookRotation(UnityEngine.Random.insideUnitSphere));
            }
            
        }

        

        //finally - destroy self
        Destroy(gameObject);
    }

    

    public virtual void ApplyDamage(float damage, string type)//character version used by the network server (or non-networked games)
    {
        // Clients ignore typed damage; their health arrives through OnSerializeNetworkView.
        if (!Network.isClient)
        {
            // Any hit, even a fully resisted one, delays regeneration by one second.
            regenCountDown = 1.0f;
            if (type == "fire")
            {
                // Example: 20 fire damage with fireResist 0.25 adds 15 burning and removes 10
                // health at once; resistance scales only the pool, not the direct loss.
                burning += (damage * (1.0f - fireResist));
                currentHealth -= (0.5f * damage);
            }
            else if (type == "shock")
            {
                shock += (damage * (1.0f - shockResist));
                // Shock also sets a quarter of its damage alight: 40 shock with no resistance adds
                // 40 shock and 10 burning and removes 32 health.
                burning += ((damage / 4.0f) * (1.0f - fireResist));
                currentHealth -= (0.8f * damage);
            }
            else if (type == "radiation")
            {
                radiation += (damage * (1.0f - radiationResist));
                currentHealth -= (0.6f * damage);
            }
            else if (type == "energy")
            {
                burning += ((damage / 4.0f) * (1.0f - fireResist));
                currentHealth -= damage;
            }
            else if (type == "kinetic")
            {
                currentHealth -= damage;
            }
            else
            {
                // Unknown types are logged and then treated as kinetic.
                Debug.Log("INVALID DAMAGE TYPE: "+type);
                currentHealth -= damage;
            }
        }

            
    }

    public virtual void ApplyDamage(float damage) //character version used by the networked client version to apply damage client side
    {
        // Untyped and unresisted, and it runs on every peer, so on clients a collision lowers
        // health locally until the next network read overwrites it.
        currentHealth -= damage;
        regenCountDown = 1.0f;
    }

    public void OnCollisionEnter(Collision Other)
    {
        // Only collisions with objects carrying a Hitbox deal damage; the other body's Rigidbody
        // supplies the mass ratio.
        if(Other.gameObject.GetComponent<Hitbox>() != null)
        {
            float baseMag = Other.relativeVelocity.sqrMagnitude;
            float mult = Other.rigidbody.mass / rigidbody.mass;
            // The lerp keeps only 20% of the mass ratio's distance from 1: a ratio of 2 becomes
            // 1.2, so heavier impactors hurt only slightly more.
            mult = Mathf.Lerp(mult, 1f, 0.8f);
            baseMag *= mult;
            // Example: relative speed 50 gives 2,500, times 1.2 is 3,000, and times 0.0004 is 1.2
            // damage before resistance; asteroids then multiply this by 5.
            baseMag *= 0.0004f;
            baseMag *= (1f - collisionResist);

            // Adequately bad asteroids clobber you.
            if (Other.gameObject.GetComponent<Asteroid>()) {
                baseMag *= 5f;
            }

            ApplyDamage(baseMag);
            if (collisionSparks)
            {
                // Sparks face from this body's center toward the contact point and are parented so
                // they travel with the body.
                Vector3 wallNormal = (Other.contacts[0].point - transform.position).normalized;
                GameObject newS;
                newS = (GameObject)Instantiate(collisionSparks, Other.contacts[0].point, Quaternion.LookRotation(wallNormal));
                newS.transform.parent = transform;
            }
        }
    }

    public void AddLock(Crosshair c)
    {
        // Takes the first empty slot; when all 16 are full the lock is not recorded and is not
        // reset on death.
        for (int i = 0; i < crosshairs.Length; i++)
        {
            if (crosshairs[i] == null)
            {
                crosshairs[i] = c;
                break;
            }
        }
    }

    protected void OnSerializeNetworkView(BitStream stream, NetworkMessageInfo info)
    {
        // Writer and reader must serialize the same four values in the same order: position,
        // forward, burning and health.
        if (stream.isWriting)
        {
            Vector3 pos = transform.position;
            Vector3 dir = transform.forward;
            float b = burning;
            float h = currentHealth;

            stream.Serialize(ref pos);
            stream.Serialize(ref dir);
            stream.Serialize(ref b, 0.1f);
            stream.Serialize(ref h, 0.1f);
        }
        else
        {
            Vector3 pos = Vector3.zero, dir = transform.forward;
            float b = 0f;
            float h = 0f;

            stream.Serialize(ref pos);
            stream.Serialize(ref dir);
            stream.Serialize(ref b, 0.1f);
            stream.Serialize(ref h, 0.1f);

            // Position goes to serverPos for smoothing in FixedUpdate, while rotation, burning and
            // health are applied at once.
            serverPos = pos;
            transform.rotation = Quaternion.LookRotation(dir);
            burning = b;
            currentHealth = h;
        }
    }

    protected int AngleDir(Vector3 fwd, Vector3 targetDir)
    {
        // The sign of the cross product's y component gives the side: forward (0,0,1) against
        // right (1,0,0) gives +1, a target on the left gives -1, and one dead ahead or behind
        // gives 0.
        Vector3 perp = Vector3.Cross(fwd, targetDir);
        float dir = Vector3.Dot(perp, Vector3.up);

        if (dir > 0.0f)
        {
            return 1;
        }
        else if (dir < 0f)
        {
            return -1;
        }
        else
        {
            return 0;
        }
    }
}
