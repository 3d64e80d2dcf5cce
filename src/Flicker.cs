/*
 * Each frame sets the light to a random 0.5x to 2.5x of its starting intensity.
 */
using UnityEngine;

public class Flicker : MonoBehaviour {
	private float baseIntensity;
	
	void Start () {
		baseIntensity = light.intensity;
	}
	
	void Update () {
		light.intensity = (baseIntensity*0.5f)+Random.value*baseIntensity*2;
	}
}
