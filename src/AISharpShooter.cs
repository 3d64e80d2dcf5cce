/*
 * Gunship AI that holds its range, leads its shots and fires only when lined up. AICharacter calls
 * findMoveDirection each physics step, and it sorts the target into four distance bands. Inside
 * runDistance the unit flees; inside 300 units it chases and fires straight. Out to maxRange it
 * aims at a predicted intercept, and beyond that it simply approaches. Firing starts on the server
 * or offline and is echoed to clients through the StartShooting RPC, while every peer sets each
 * weapon's aimPoint.
 */
using UnityEngine;

public class AISharpShooter : AICharacter
{
    public AIProjectileWeapon[] Weapons;//weapons this AI can use
    protected Vector3 hitLocation;//predicted collision point for bullets
    protected Vector3 targetDirection;//direction to target's predicted position at the predicted intersection time
    protected float maxRange;//longest range of this AI's weapons

    private void Start()
    {
        foreach (AIProjectileWeapon w in Weapons)//detemine maximum effective weapon range
        {
            // maxRange becomes 65% of a weapon's projectile reach: speed 500 times 2 s of travel
            // gives 650.
            if ((w.projectileSpeed * w.travelTime) * 0.65f > maxRange)
            {
                maxRange = (w.projectileSpeed * w.travelTime) * 0.65f;
            }
        }
        renderer.material.color = tint;

        sqrRunDistance = runDistance * runDistance;
        base.Start();
    }

    public override Vector3 findMoveDirection()
    {
        Vector3 moveDirection = Target.transform.position - transform.position;
        if (moveDirection.sqrMagnitude < sqrRunDistance)//if target is too close, run away
        {
            // Returned as is, with no normalizing or obstacle avoidance.
            return -moveDirection;
        }
        // 90,000 is 300 units squared.
        if (moveDirection.sqrMagnitude < 90000)//is target close enough to shoot in melee, but not close enough to run away?
        {
            if (Vector3.Angle(moveDirection, transform.forward) < 10f)//if target is in front... shoot
            {
                if (!Network.isClient)
                {
                    StartShooting();
                }
                for (int i = 0; i < Weapons.Length; i++)
                {
                    Weapons[i].aimPoint = Target.transform.position;
                }
            }
            return moveDirection;//turn and try to keep up with target
        }
        if (moveDirection.sqrMagnitude < (maxRange * maxRange))//is target far enough away to turn and get a fix on it?
        {
            //do 3d raytrace
            float projSpeed = Weapons[0].projectileSpeed;
            float speed = Target.rigidbody.velocity.magnitude;
            float angle = Vector3.Angle(Target.rigidbody.velocity, Target.transform.position-transform.position);//angle dealt the speed/direction of target's travel vector and the intersection vector
            
            //actual 3d linecast calculation
            float collisionTime = (speed * speed) - (projSpeed * projSpeed) - (2 * speed * projSpeed * Mathf.Cos(angle * Mathf.Deg2Rad));
            collisionTime = Mathf.Sqrt(Mathf.Abs(collisionTime));
            float time;
            if (collisionTime > 0)
            {
                time = collisionTime / projSpeed;
            }
            else
                time = 0;


            hitLocation = Target.transform.position + (Target.rigidbody.velocity * time);//this is where we will intercept the target at... so AIM HERE.
            Vector3 newEulers = hitLocation - transform.position;
            // The heading closes on the intercept by 5·deltaTime per call, which is 10% of the way
            // at a 0.02 s physics step.
            targetDirection = Vector3.Lerp(targetDirection, newEulers, 5 * Time.deltaTime);//give a little bit of delay so the weapons aren't as devastatingly accurate from the start
            // Shots also wait while speedMultiplier is 0.5 or less, so heavily shocked or
            // irradiated units hold fire.
            if (Vector3.Angle(newEulers, transform.forward) < 5f && moveDirection.sqrMagnitude < (maxRange * maxRange) && speedMultiplier > 0.5f && !CheckForObstructions(newEulers))//if the angle is close enough and the target is far enough away to have any flight time
            {
                if (!Network.isClient)
                {
                    StartShooting();
                }
                for (int i = 0; i < Weapons.Length; i++)
                {
                    Weapons[i].aimPoint = hitLocation;
                }
            }
            return FindClearPath(targetDirection).normalized;//fly to raytrace intersection with target
        }
        // Beyond maxRange the unit approaches directly and leaves its weapons' aim unchanged.
        hitLocation = Target.transform.position;//wait for the target to come close enough so that it's safe to shoot
        
        Vector3 dir = FindClearPath(moveDirection);
        return dir.normalized;
                
    }

    [RPC]
    private void StartShooting()
    {
        // The server echoes the call so that client weapons fire too; clients reach this method
        // only through that RPC.
        if (Network.isServer)
        {
            networkView.RPC("StartShooting", RPCMode.Others);
        }
        for (int i = 0; i < Weapons.Length; i++)
        {
            Weapons[i].startShooting();
        }
    }
}
