/*
 * Passes a player who enters this trigger on to the parent object's Pickup, which collects.
 */
using UnityEngine;

public class PickupTrigger : MonoBehaviour {
	
	void OnTriggerEnter (Collider Other) {
		if (Other.gameObject.GetComponent(typeof(PlayerController))) {
			transform.parent.GetComponent<Pickup>().Collect(Other.gameObject.GetComponent<PlayerController>());
		}
	}
}		
