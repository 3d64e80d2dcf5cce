/*
 * Drives a collectible that spins, pulses its light and holds the play height of 40. It removes
 * itself after timeLeft seconds or when collected, and subclasses add their effect before calling
 * the base Collect.
 */
using UnityEngine;

public class Pickup : MonoBehaviour {
	public GameObject pickupEffect;
	public float timeLeft = 15;
	float baseIntensity;
	// Use this for initialization
	void Start () {
		rigidbody.angularVelocity = Random.insideUnitSphere*2;
		if (light) {
			baseIntensity = light.intensity;
		}
	}
	
	// Update is called once per frame
	void Update () {
		timeLeft -= Time.deltaTime;
		
		if (timeLeft <= 0) {
			Destroy(gameObject);
		}
		
		if (light) {
			// The intensity swings between -0.5 and 1.5 times the starting value, for example from
			// -1 to 3 when the starting value is 2.
			light.intensity = baseIntensity/2 + Mathf.Sin(10*Time.time)*baseIntensity;
		}
	}
	
	void FixedUpdate () {
		transform.position = new Vector3(transform.position.x,40,transform.position.z);
	}
	
	public virtual void Collect(PlayerController Other) {
		if (pickupEffect) {
			Instantiate(pickupEffect,transform.position,Quaternion.identity);
		}
		
		Destroy(gameObject);
	}
}
