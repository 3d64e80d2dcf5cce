/*
 * Guidance that chases the launcher's selected Character target.
 */
using UnityEngine;

public class Homing : GuidanceSystem {
	public Character Target;
	bool lostTargetSent;

	public override void Activate()
	{	
		base.Activate();
		if(missile.launcher.GetComponent<PlayerController>().Target != null)
		{
			Target = missile.launcher.GetComponent<PlayerController>().Target;
		}
	}
	
	/// <summary>
	/// Empty, hiding the base Update, so this guidance neither jitters its point nor detonates by
	/// proximity.
	/// </summary>
	public void Update()
	{

	}

	public override Vector3 findMoveDirection()
	{
		if(Target != null)
		{
			return Target.transform.position - transform.position;
		}
		
		// Sent once, so LostTarget does not keep resetting the missile's countdown each frame.
		if(!lostTargetSent)
		{
			transform.parent.GetComponent<Missile>().LostTarget();
			lostTargetSent = true;
		}
		
		// With no target it flies roughly straight ahead until LostTarget's short timer runs out.
		return transform.forward * 10 + Random.insideUnitSphere;
	}
}
