/*
 * Keeps missiles from the same launcher apart by pushing each overlapping sibling away from this
 * trigger's missile.
 */
using UnityEngine;

public class MissileSpread : MonoBehaviour {
	private void OnTriggerStay ( Collider Other ) {
		if ( Other.rigidbody && Other.GetComponent <Missile> () && Other.GetComponent <Missile> ().launcher == transform.parent.GetComponent <Missile> ().launcher ) {
			Vector3 direction = Other.transform.position - transform.position;
			// The push falls off with squared distance, e.g. at 100 units it adds 200 units/s² of
			// velocity.
			float strength = ( 1000 * 2000 ) / direction.sqrMagnitude;
			Other.rigidbody.velocity += direction.normalized * strength * Time.deltaTime;
		}
	}
}
