/*
 * A Character that blinks its light, caps its speed, removes itself on touching a player, and
 * syncs position, velocity and health over its network view. Typed damage is applied only on the
 * server or offline, while untyped damage applies on any peer.
 */
using UnityEngine;

public class SpikeyMine : Character
{
	private float blinkTime;

	protected void Update ()
	{
		base.Update();
	
		blinkTime += Time.deltaTime;
	
		if (blinkTime > 0.3f)
		{
			// Toggling every 0.3 seconds makes one full on-off cycle take 0.6 seconds.
			light.enabled = !light.enabled;
			blinkTime = 0;
		}
	}
	
	protected void FixedUpdate ()
	{
		// 90000 is 300 squared, so speed is clamped to 300 units per second without taking a
		// square root.
		if (rigidbody.velocity.sqrMagnitude > 90000)
		{
			rigidbody.velocity = rigidbody.velocity.normalized * 300f;
        }

		base.FixedUpdate();
	}

    public override void ApplyDamage(float damage, string type)
    {
        if (Network.isServer || Network.peerType == NetworkPeerType.Disconnected)
            currentHealth -= damage;
    }
    public override void ApplyDamage(float damage)
    {
        currentHealth -= damage;
    }
    public void OnCollisionEnter(Collision Other)
    {
        if (Other.gameObject.GetComponent<PlayerController>()) RemoveMe();
        base.OnCollisionEnter(Other);
    }

	private void OnSerializeNetworkView(BitStream stream, NetworkMessageInfo info) 
	{ 
		// The writing and reading branches must serialize the same fields in the same order.
		if (stream.isWriting) 
		{ 
			Vector3 pos = transform.position;
			Vector3 velocity = rigidbody.velocity;
			float health = currentHealth;
		
			stream.Serialize(ref pos, 0.001f);
			stream.Serialize(ref velocity, 0.01f);
			stream.Serialize(ref health, 0.1f);
		} 
		else 
		{ 
			Vector3 posReceive = Vector3.zero;
			Vector3 velocityReceive = Vector3.zero;
			float healthReceive = 0f;
		
			stream.Serialize(ref posReceive, 0.001f);
			stream.Serialize(ref velocityReceive, 0.01f);
			stream.Serialize(ref healthReceive, 0.1f);
		
			transform.position = posReceive;
			rigidbody.velocity = velocityReceive;
			currentHealth = healthReceive;
		
		} 
	}
}
