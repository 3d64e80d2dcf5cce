/*
 * Sets a nebula's shader tint once and, for a positive speed, spins it about its up axis at that
 * many degrees per second.
 */
using UnityEngine;

public class NebulaRotation : MonoBehaviour {
	public float speed;
	public Color tint = Color.clear;

	void Start () {
		if ( renderer ) {
			renderer.material.SetColor ( "_TintColor", tint );
		}
	}

	void Update () {
		if ( speed > 0 ) {
			transform.Rotate ( Vector3.up * Time.deltaTime * speed );
		}
	}
}
