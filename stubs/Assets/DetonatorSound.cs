// Stand-in for the sound part of an outside explosion-effect asset: holds the clips and volume the game writes.
using UnityEngine;

public class DetonatorSound : MonoBehaviour {
	public AudioClip[] sounds = new AudioClip[0];
	public float volumeMult = 1f;
}
