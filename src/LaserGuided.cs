using UnityEngine;

/// <summary>
/// Guidance that keeps re-aiming at the launcher's current crosshair.
/// </summary>
public class LaserGuided : GuidanceSystem {

	public void Update()
	{
		if(missile.launcher)
		{
			// Retargets before base.Update so the jitter and proximity check use the fresh point.
			targetPoint = missile.launcher.GetComponent<PlayerController>().Crosshair.transform.position;
		}
		
		base.Update();
	}
}
