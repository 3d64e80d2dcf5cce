/*
 * Forwards damage to the Character, Projectile or AIProjectile on the same object, and links the
 * hitboxes of one prefab to a root. Overloads with an attacker first record it on the Character,
 * then forward the damage. The typed overloads apply damage only on the server or when offline.
 */
using UnityEngine;
using System.Collections.Generic;

public class Hitbox : MonoBehaviour {
	public Hitbox rootNode;//this finds out which rigidbody/hitbox is the main one of the prefab it is in
	[HideInInspector]
	public List<Hitbox> children = new List<Hitbox>();
	public bool invulnerable = false;
	
	// Use this for initialization
	void Start () {
		// A hitbox with no assigned root becomes its own root. Any other hitbox adds itself to its
		// root's children.
		if(rootNode == null){
			rootNode = this;
		}else{
			rootNode.children.Add(this);
		}
		
	}
	
	public void ApplyDamage (float damage) {
		if(GetComponent<Character>()){
			GetComponent<Character>().ApplyDamage(damage);
		}
		if(GetComponent<Projectile>()){
			GetComponent<Projectile>().ApplyDamage(damage);	
		}
		if(GetComponent<AIProjectile>()){
			GetComponent<AIProjectile>().ApplyDamage(damage);	
		}
	}
	public void ApplyDamage (float damage, int attacker) {
		if(GetComponent<Character>()){
			GetComponent<Character>().lastAttacker = attacker;
		}
		ApplyDamage(damage);
	}
	public void ApplyDamage (float damage, string type) {
		// The untyped overload has no such check, so it applies damage on any peer.
		if(Network.isServer || Network.peerType == NetworkPeerType.Disconnected){
			if(GetComponent<Character>()){
				GetComponent<Character>().ApplyDamage(damage, type);
			}
			if(GetComponent<Projectile>()){
				GetComponent<Projectile>().ApplyDamage(damage);	
			}
			if(GetComponent<AIProjectile>()){
				GetComponent<AIProjectile>().ApplyDamage(damage);	
			}
		}
	}
	public void ApplyDamage (float damage, string type, int attacker) {
		if(GetComponent<Character>()){
			GetComponent<Character>().lastAttacker = attacker;
		}
		ApplyDamage(damage, type);	
	}

	public void ApplyExplosionDamage (float damage, string type){
		// Makes this hitbox its own root, so the damage always lands on this object's components.
		rootNode = this;
		if(rootNode){
			ApplyDamage(damage, type);
		}
	}
	public void ApplyExplosionDamage (float damage, string type, int attacker){
		if(GetComponent<Character>()){
			GetComponent<Character>().lastAttacker = attacker;
		}
		ApplyExplosionDamage(damage, type);	
	}
}
