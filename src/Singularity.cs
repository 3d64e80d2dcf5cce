/*
 * Pulls nearby non-kinematic rigidbodies toward its centre while the pull strength decays each
 * frame. The trigger radius is recomputed every 0.1 s from the current strength. Objects named
 * "singularityObject" also destroy themselves when their timer runs out.
 */
using UnityEngine;

public class Singularity : MonoBehaviour {
	public float pullStrength;
	
	private float radiusCalcTimer;
	
	public float timeLeft = 5f;
	
	private void OnTriggerStay ( Collider Other ) {
		// Below a strength of 100 the pull stops entirely.
		if ( Other.attachedRigidbody && !Other.isTrigger && pullStrength > 100f && !Other.attachedRigidbody.isKinematic ) {
			Vector3 direction = transform.position - Other.transform.position;
			
			//effect diminishes very quickly with distance, while being directly proportional to gravity object mass
			direction = direction.normalized * pullStrength * Time.deltaTime / Mathf.Log ( Mathf.Max ( Other.attachedRigidbody.mass * direction.sqrMagnitude, 1.0033f ), 1.0033f );
			// The pull was divided by log base 1.0033 of mass × squared distance, which is at
			// least 1, e.g. mass 10 at 10 units gives about 2097; the result is capped at 400
			// units/s per second.
			if ( direction.magnitude > 400f * Time.deltaTime ) {
				direction = direction.normalized * 400f * Time.deltaTime;
			}
			
			Other.attachedRigidbody.velocity += direction;
			Other.attachedRigidbody.AddForce ( direction * Time.deltaTime * 3f );
		}
	}
	
	private void Update () {
		radiusCalcTimer -= Time.deltaTime;
		timeLeft -= Time.deltaTime;
		
		// Lerping by the frame time removes about that fraction each frame, so the pull decays
		// roughly exponentially.
		pullStrength = Mathf.Lerp ( pullStrength, 0f, Time.deltaTime );
		
		if ( radiusCalcTimer < 0f ) {
			// Radius is log base 1.04 of the strength, e.g. 1000 gives about 176 units.
			GetComponent <SphereCollider> ().radius = Mathf.Log ( pullStrength, 1.04f );
			
			radiusCalcTimer = 0.1f;
		}
		
		// The name check limits the timed destroy to the singularity children that Projectile
		// creates.
		if ( timeLeft < 0f && gameObject.name == "singularityObject" ) {
			Destroy ( gameObject );
		}
	}
}
