/*
 * Damages and pushes away any Hitbox object that hits the orb. Ten slots remember recent colliders
 * for one second each, so a remembered object is not hit again.
 */
using UnityEngine;

public class ShieldOrb : MonoBehaviour {
	public float damage = 0.5f;
	GameObject [] recentlyCollided;
	float[] collisionTimers;
	
	public void Start () {
		recentlyCollided = new GameObject[10];
		collisionTimers = new float[10];
	}
	
	public void Update () {
		for(int i = 0; i<collisionTimers.Length; i++){
			collisionTimers[i] -= Time.deltaTime;
			if(collisionTimers[i]<0){
				recentlyCollided[i] = null;
			}
		}
	}
	
	public void OnCollisionEnter (Collision Other){
		if(Other.gameObject.GetComponent<Hitbox>() != null){
			for(int i = 0; i<collisionTimers.Length; i++){
				if(recentlyCollided[i] == Other.gameObject){
					return;	
				}
			}
			float relativeDamage = Other.relativeVelocity.sqrMagnitude;
			// Damage grows with squared impact speed, capped at 1000 times damage. With damage 0.5
			// and speed 10, 100*0.5 + 25 gives 75, under the cap of 500.
			float bulletDamage = Mathf.Min(damage*1000, relativeDamage*damage+damage*50);
			Other.gameObject.GetComponent<Hitbox>().ApplyDamage(bulletDamage, "kinetic");
			Other.rigidbody.AddForce((Other.transform.position-transform.position).normalized*5000 * bulletDamage);
			for(int i = 0; i<collisionTimers.Length; i++){
				if(recentlyCollided[i] == null){
					recentlyCollided[i]  = Other.gameObject;
					collisionTimers[i] = 1.0f;
					break;	
				}
			}
		}
	}
}
