using UnityEngine;

/// <summary>
/// Proximity trigger for a parent Mine; makes it explode when any Character other than the launcher
/// enters.
/// </summary>
public class MineDetonator : MonoBehaviour {

	public GameObject launcher;

	private void Start()
	{
		// Scales the trigger radius once by the weapon's scale. It depends on the parent's weapon
		// being set before Start.
		GetComponent<SphereCollider>().radius *= transform.parent.GetComponent<Projectile>().w.scale;
	}
		
	public void OnTriggerEnter(Collider Other)
	{
		if(Other.gameObject != launcher && Other.GetComponent<Character>())
		{
			transform.parent.GetComponent<Mine>().Explode();
		}
	}
}
