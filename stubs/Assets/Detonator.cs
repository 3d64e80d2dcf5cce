// Stand-in for an outside explosion-effect asset (a script that builds an explosion of fireballs, sparks, smoke,
// glow, shockwave and sound from a few settings): holds the settings the game writes; nothing is drawn.
// The effect object removes itself destroyTime seconds after it starts.
using UnityEngine;

public class Detonator : MonoBehaviour {
	public float size = 10f;
	public Color color = Color.white;
	public float detail = 1f;
	public float duration = 3f;
	public float destroyTime = 7f;
	public bool autoCreateShockwave = true;
	public bool autoCreateSmoke = true;
	public bool autoCreateGlow = true;
	public bool lightning;
	public Material fireballAMaterial;
	public Material fireballBMaterial;

	void Start() {
		Destroy(gameObject, destroyTime);
	}
}
