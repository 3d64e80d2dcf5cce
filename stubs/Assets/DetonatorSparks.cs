// Stand-in for the sparks part of an outside explosion-effect asset: holds the detail the game writes.
using UnityEngine;

public class DetonatorSparks : MonoBehaviour {
	public float detail = 1f;
}
