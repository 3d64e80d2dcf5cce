/*
 * Animates a decorative asteroid without physics. It picks a random spin, a horizontal drift, a
 * size factor between 0.3 and 2.3, and a 12% colour tint once, then moves it each frame scaled by
 * frame time.
 */
using UnityEngine;

public class CosmeticAsteroid : MonoBehaviour {
	private Vector3 angularVelocity;
	private Vector3 velocity;
	public float startSpeed = 200f;

	void Start () {
		angularVelocity = Random.insideUnitSphere * 30f;
		velocity = new Vector3 ( ( Random.value - 0.5f ) * startSpeed, 0f, ( Random.value - 0.5f ) * startSpeed );
		transform.localScale *= Random.value * 2 + 0.3f;
		
		renderer.material.color = Color.Lerp (
			renderer.material.color,
			new Color ( Random.value, Random.value, Random.value ),
			0.12f
		);
	}
	
	void Update () {
		transform.Rotate ( angularVelocity * Time.deltaTime );
		transform.position += velocity * Time.deltaTime;
	}
}
