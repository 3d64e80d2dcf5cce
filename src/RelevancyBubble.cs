/*
 * On the server, hides the parent object's network updates from every connected player. It then
 * turns them back on for each player whose collider stays inside this trigger, and off again when
 * that player leaves. Clients destroy the bubble.
 */
using UnityEngine;

public class RelevancyBubble : MonoBehaviour
{
	void Start ()
	{
		if(Network.isServer)
		{
			//set scope false for all.
			foreach(NetworkPlayer enemy in Network.connections)
			{
				transform.parent.networkView.SetScope (enemy, false);
			}	
		}
		else
		{
			Destroy(gameObject);
		}
	}

	void OnTriggerStay (Collider Other)
	{
		// Players owned by the server itself are skipped.
		if(Other.GetComponent<PlayerController>() && Network.isServer && Other.GetComponent<PlayerController>().owner != Network.player)
		{
			transform.parent.networkView.SetScope(Other.GetComponent<PlayerController>().owner, true);
		}
	}

	void OnTriggerExit (Collider Other)
	{
		if(Other.GetComponent<PlayerController>() && Network.isServer && Other.GetComponent<PlayerController>().owner != Network.player)
		{
			transform.parent.networkView.SetScope(Other.GetComponent<PlayerController>().owner, false);
		}
	}
}
