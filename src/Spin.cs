/*
 * Turns the object every frame by spinRate degrees per second, scaled by frame time.
 */
using UnityEngine;

public class Spin : MonoBehaviour {
	public float spinRate = 500;
	
	// Update is called once per frame
	void Update () {
		transform.Rotate(-transform.up*spinRate*Time.deltaTime);
	}
}
