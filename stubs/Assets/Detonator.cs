// Stand-in for an outside explosion-effect asset (a script that builds an explosion of fireballs, sparks, smoke,
// glow, shockwave and sound from a few settings): holds the settings the game writes; nothing is drawn.
// The effect object removes itself destroyTime seconds after it starts.
using UnityEngine;

public class Detonator : MonoBehaviour {
	public float size;
	public Color color;
	public float detail;
	public float duration;
	public float destroyTime = 2f;
	public bool autoCreateShockwave;
	public bool autoCreateSmoke;
	public bool autoCreateGlow;
	public bool lightning;
	public Material fireballAMaterial;
	public Material fireballBMaterial;

	void Start() {
		Destroy(gameObject, destroyTime);
	}
}
