/*
 * Drives a ship toward its chosen player target each physics step, then hands over to Character
 * for the arena clamp, network smoothing and flattening. findMoveDirection picks the desired
 * heading, and FindClearPath may swap it for a sideways dodge. The result goes to an Engine or,
 * when there is none, to a raw force plus a direct facing. The server or offline game picks the
 * nearest player at a fixed interval and sends the choice to clients through the SetTarget RPC. On
 * removal the unit updates WorldScript's enemy count and the LastStand score before the shared
 * death in Character runs.
 */
using UnityEngine;

public class AICharacter : Character
{
    public Color tint = Color.white;
    public Engine Engine;
    public float enginePower;//force used when flying
    public float runDistance;//distance from target to charge or run
    public GameObject Target;//GameObject to navigate against
    protected Vector3 travelDirection;
    public float targetUpdateTime = 2.0f;
    protected float lastTargetUpdate = 0f;
    /// <summary>
    /// Square of runDistance, cached in Start so the distance checks avoid a square root.
    /// </summary>
    protected float sqrRunDistance;
    public int enemyNo = 0;
    /// <summary>
    /// Countdown to the next sphere-cast in FindClearPath.
    /// </summary>
    protected float obstructionCheckTime;

    private void Start()
    {
        // This Start replaces Character's, so base.Start must still run to set health, the
        // crosshair array and ws.
        renderer.material.color = tint;
        sqrRunDistance = runDistance * runDistance;
        base.Start();
    }
    public void FixedUpdate()
    {
        if (Target != null)
        {
            Vector3 moveDirection = findMoveDirection();
            //apply movement
            if (Engine != null)
            {
                Engine.ProcessMovement(moveDirection, speedMultiplier);
            }
            else
            {
                rigidbody.AddForce(moveDirection.normalized * enginePower * Time.deltaTime * speedMultiplier);
                transform.rotation = Quaternion.LookRotation(moveDirection);
            }

            // Beyond about 1,304 units (1,700,000 squared) the unit is shot forward at 900 units
            // per second to close the gap.
            if ((Target.transform.position - transform.position).sqrMagnitude > 1700000)
            {
                rigidbody.velocity = transform.forward * 900;
            }
            
        }
        if(Target == null)
        {
            SelectTarget();
            
            // With no target the unit keeps cruising straight ahead while still dodging obstacles.
            if (Engine != null)
            {
                Engine.ProcessMovement(FindClearPath(transform.forward * 1000));
            }
        }
        if (Time.time > lastTargetUpdate + targetUpdateTime)
        {
            //every X seconds, find new target
            SelectTarget();
            lastTargetUpdate = Time.time;            
        }

        // Runs last, so the arena clamp, network smoothing and plane flattening are applied after
        // movement.
        base.FixedUpdate();
    }

    public virtual Vector3 findMoveDirection()
    {
        Vector3 moveDirection = Target.transform.position - transform.position;
        if (moveDirection.sqrMagnitude < sqrRunDistance)//if target is too close, run away (or closer to your target)
        {
            moveDirection = -moveDirection;
        }
        // This reverses the heading a second time, so a close invulnerable target is approached
        // while a distant one is fled.
        if (Target.GetComponent<PlayerController>() && Target.GetComponent<PlayerController>().invulnerable)//if they are invulnerable - go away
        {
            moveDirection = -moveDirection;
        }
        moveDirection = FindClearPath(moveDirection);
        // Flattened and normalized, so callers get a unit heading on the play plane.
        moveDirection = new Vector3(moveDirection.x, 0.0f, moveDirection.z);
        return moveDirection.normalized;

    }

    protected void SelectTarget()
    {
        // Clients never choose targets themselves; they receive them through SetTarget.
        if(!Network.isClient)
        {
                float distance = 10000000000000000000.0f;//start it high
                // Null entries are skipped, and with no players Target stays as it was.
                foreach (PlayerController p in ws.players)
                {
                    //first - eliminate this target if it no longer exists
                    if(p != null)
                    {
                        float newDist = (transform.position - p.transform.position).magnitude;//place distance between this AI and the target player
                        if (distance > newDist)//if the distance is smaller, set it as the new target
                        {
                            distance = newDist;
                            Target = p.gameObject;
                            if (Network.isServer)
                            {
                                // Sent each time a nearer player is found during the scan, so the
                                // last message names the final choice.
                                networkView.RPC("SetTarget", RPCMode.Others, p.networkView.viewID);//make sure clients target the new chosen target
                            }
                        }
                    }
                }
                lastTargetUpdate = Time.time + Random.value;//this adds a little "jitter" on a per-AI basis - this prevents mass syncronous targeting from happening among many AIs.
        
        }


    }

    protected bool CheckForObstructions(Vector3 aimVector)
    {
        RaycastHit hit;

        // The ray starts 15 units out to clear the unit's own collider and reaches 1,000 units;
        // any hit other than Target counts as blocked.
        if (Physics.Raycast(transform.position + ((aimVector.normalized) * 15.0f), aimVector.normalized, out hit,1000) && hit.collider.gameObject != Target)//if something survived the raycast... and it's not the target...
        {
            return true;//is an obstructions
        }
        return false;
    }

    protected Vector3 FindClearPath(Vector3 moveVector)
    {
        obstructionCheckTime -= Time.deltaTime;
        // While the path is blocked the timer is not reset, so the check repeats every step until
        // it is clear; after a clear result it waits 0.1 s.
        if (obstructionCheckTime <= 0.0f)
        {
            RaycastHit hit;
            // A sphere of radius 40 is swept 400 units from a point 80 units ahead, along the
            // current facing rather than along moveVector.
            if (Physics.SphereCast(transform.position + (transform.forward * 80), 40.0f, transform.forward, out hit, 400.0f) && hit.collider.gameObject != Target)//if something survived the raycast... and it's not the target...
            {
                // AngleDir returns -1 when the obstacle is left of the facing, so the unit steers
                // right; an obstacle dead ahead or on the right steers it left.
                if(AngleDir(transform.forward, hit.transform.position - transform.position) == -1)//are we to the right?
                {
                    return transform.right;//dodge right!
                }
                else//to left?
                {
                    return -transform.right;//dodge left!
                }
            }
            else
            {
                obstructionCheckTime = 0.1f;//check obstructions every 0.1s
                return moveVector;//move forward / normally
            }
        }
        else
        {
            return moveVector;
        }
    }

    [RPC]
    public override void RemoveMe()
    {
        // Runs on every peer through the RPC, so each peer keeps its own enemy count and score.
        ws.currentEnemies --;
        if(ws.GetComponent<LastStand>())
        {
            ws.GetComponent<LastStand>().AddScore(points);
        }
        base.RemoveMe();
    }
    
    [RPC]
    private void SetTarget(NetworkViewID id)
    {
        // Clients resolve the server's view ID to the player object.
        Target = NetworkView.Find(id).gameObject;
    }

    [RPC]
    public void StartBoost()
    {
        // Engine must carry a RocketBooster component for these RPCs.
        Engine.GetComponent<RocketBooster>().StartBoost();
    }

    [RPC]
    public void StopBoost()
    {
        Engine.GetComponent<RocketBooster>().StopBoost();
    }

}
