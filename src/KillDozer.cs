/*
 * Ramming tank that drives straight at its target and blows its turret off below a third of its
 * health. It keeps a separate blade object pinned in front of it and a turret pinned on top.
 */
using UnityEngine;

public class KillDozer : AICharacter
{
    public AIProjectileWeapon[] Weapons;//weapons this AI can use
    protected Vector3 hitLocation;//predicted collision point for bullets
    protected Vector3 targetDirection;//direction to target's predicted position at the predicted intersection time
    protected float maxRange;//longest range of this AI's weapons

    public void Start()
    {
        // The blade is held against the hull's front, so without this it would collide with the
        // dozer itself.
        Physics.IgnoreCollision(collider, transform.Find("DozerBlade").collider);
        base.Start();
    }
    public override Vector3 findMoveDirection()
    {
        // No fleeing, dodging or normalizing: the raw offset goes straight to the engine.
        return Target.transform.position - transform.position;
    }

    public void Update()
    {
        //detach turret when reaches 33% health (more of a dramatic effect + allow for proper teamwork, also doesn't move when totally out of control)
        if (currentHealth < (health * 0.33f) && transform.Find("Turret"))
        {
            // Checked every frame while a child named Turret remains.
            transform.Find("Turret").GetComponent<Turret>().Explode();
        }
        base.Update();
    }

    public void FixedUpdate()
    {
        //keep bladeattached - it's a physical object so it causes damage to its target
        transform.Find("DozerBlade").transform.position = transform.position + (transform.forward * 2.0f);
        if (transform.Find("Turret"))//keep turret attached if it still exists - the somewhat jittery turret makes the dozer seem more "wobbly" which agrees with its personality after all
        {
            // The turret sits 21 units up and 19.2 units back from the body's center, following
            // its tilt.
            transform.Find("Turret").transform.position = transform.position + (transform.up * 21) - (transform.forward * 19.2f);
        }
        base.FixedUpdate();
    }
}
