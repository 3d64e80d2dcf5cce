/*
 * Pushes a rigidbody with engine force on each call. The push goes either straight along its
 * forward or along a heading that turns toward a target at a limited rate, kept in the horizontal
 * plane. When the engine object has no rigidbody of its own, its parent's rigidbody and transform
 * are used instead. lastTargetDirection carries the heading reached on the previous call, so
 * turning continues across calls. Start seeds it with the current forward.
 */
using UnityEngine;

public class Engine : MonoBehaviour
{
	public float enginePower = 20000f;
	public float turnSpeed = 120f;
	public float turnAngle;
	protected Vector3 lastTargetDirection;
	protected Vector3 targetDirection;
	protected Vector3 actualDirection;

    public void Start()
	{
		lastTargetDirection = transform.forward;
	}

	public virtual void ProcessMovement(Vector3 targetDirection)
	{
		ProcessMovement(targetDirection, 1f);
	}

	public virtual void ProcessMovement(Vector3 targetDirection, float speedMultiplier)
	{
		// A zero target means no steering, so thrust goes along the current forward.
		if (targetDirection == Vector3.zero)
		{
			if (rigidbody)
			{
				rigidbody.AddForce(transform.forward * enginePower * Time.deltaTime*speedMultiplier);
			}
			else
			{
				transform.parent.rigidbody.AddForce(transform.forward * enginePower * Time.deltaTime*speedMultiplier);
			}
		}
		else
		{
				// Measured against the previous call's heading, before it is updated, and used
				// only for the bank angle below.
				float angle = Vector3.Angle(targetDirection, actualDirection);

				//angular movement
				actualDirection = Vector3.RotateTowards(lastTargetDirection, targetDirection, turnSpeed*speedMultiplier*Mathf.Deg2Rad*Time.deltaTime, 1);
				// The step above turns turnSpeed degrees per second, which at 120 and 60 fps is 2
				// degrees a frame. Zeroing y keeps the heading flat.
				actualDirection = new Vector3(actualDirection.x, 0, actualDirection.z);
				
				Transform engineTransform = transform;
				if (!rigidbody)
				{
					engineTransform = transform.parent.transform;
				}
				engineTransform.rigidbody.AddForce(actualDirection.normalized * enginePower * Time.deltaTime*speedMultiplier);

				// On a client, only projectiles get their rotation set here. The server or an
				// unnetworked game also applies the bank.
				if (!Network.isClient)
				{
					engineTransform.rotation = Quaternion.LookRotation(actualDirection);
					// Rolls z toward angle times turnAngle, with the sign chosen by which side of
					// the heading the target lies on.
					if (AngleDir(targetDirection, actualDirection) == -1)
					{
						Vector3 rotatedAngle = new Vector3(engineTransform.eulerAngles.x, engineTransform.eulerAngles.y, Mathf.Lerp(engineTransform.eulerAngles.z, -angle*turnAngle, 20*Time.deltaTime));
						engineTransform.eulerAngles = Vector3.Lerp(engineTransform.eulerAngles, rotatedAngle, 0.5f * Time.deltaTime);
					}
					else
					{
						Vector3 rotatedAngle = new Vector3(engineTransform.eulerAngles.x, engineTransform.eulerAngles.y, Mathf.Lerp(engineTransform.eulerAngles.z, angle*turnAngle, 20*Time.deltaTime));
						engineTransform.eulerAngles = Vector3.Lerp(engineTransform.eulerAngles, rotatedAngle, 0.5f * Time.deltaTime);
					}
				}
				else if (engineTransform.GetComponent<Projectile>())
				{
					engineTransform.rotation = Quaternion.LookRotation(actualDirection);
				}

				lastTargetDirection = actualDirection;
		}
	}
    /// <summary>
    /// The sign of the cross product's up component gives the side: 1 when targetDir is clockwise
    /// from fwd seen from above, -1 when it is counterclockwise, and 0 when they are parallel.
    /// </summary>
    protected int AngleDir(Vector3 fwd, Vector3 targetDir)
    {
        Vector3 perp = Vector3.Cross(fwd, targetDir);
        float dir = Vector3.Dot(perp, Vector3.up);

        if (dir > 0f)
        {
            return 1;
        }
        else if (dir < 0f)
        {
            return -1;
        }
        else return 0;
    }
}
