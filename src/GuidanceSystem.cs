/*
 * Base guidance for a Missile: it aims at the launcher's crosshair position as it was at
 * activation. Each frame the target point drifts randomly on the XZ plane, and the missile
 * explodes once within about 28.3 units of it. findMoveDirection is what Missile feeds to its
 * engine.
 */
using UnityEngine;

public class GuidanceSystem : MonoBehaviour {
	public Missile missile;
	public Vector3 targetPoint;
	
	public virtual void Activate()
	{
		// Must run after the component is parented under the Missile, which configureMissile
		// guarantees.
		missile = transform.parent.GetComponent<Missile>();
		targetPoint = missile.launcher.GetComponent<PlayerController>().Crosshair.transform.position;
	}
	
	public void Update()
	{
		Vector3 v = Random.insideUnitSphere;
		v = new Vector3(v.x, 0, v.z);
		targetPoint += v *Time.deltaTime * 750;
		
		// A squared distance of 800 means detonation within about 28.3 units.
		if((targetPoint - transform.position).sqrMagnitude < (800))
		{
			missile.Explode();
		}
	}
	
	public virtual Vector3 findMoveDirection()
	{
		// Scaled by 15 so the random unit jitter barely bends the course. The caller normalizes
		// the result.
		return (targetPoint - transform.position) * 15 + Random.insideUnitSphere;
	}
}
