/*
 * Holds inspector settings and runtime state for one bendable chain of head transforms, from
 * firstTransform to lastTransform. The public fields tune how far and how quickly the chain bends.
 * The internal fields hold angles, reference directions, the chain length and the saved original
 * rotations, and stay off the inspector.
 */
using UnityEngine;

// Helper class. Each instace of this represents one bending
// section of the head.
[System.Serializable]
public class BendingSegment
{
	public float bendingMultiplier = 0.6f;
	public float maxAngleDifference = 30.0f;	// The difference in angles must be at least this amount
											// to engage bending. Otherwise the head/eyes would
											// always try to bend slightly.
	public float maxBendingAngle = 80.0f;	// How much angle can be applied most each direction.
	public Transform firstTransform;		// First transform in the chain.
	public Transform lastTransform;		// Last transform in the chain.
	public float responsiveness = 5.0f;   // How fast the head turns to face the target.

	// Internal variables. Don't touch these. They don't show up on the inspector
	// because they don't have the 'public' access modifier.
	internal float angleH;
	internal float angleV;

	internal Vector3 dirUp;
	internal Vector3 referenceLookDir;
	internal Vector3 referenceUpDir;

	internal int chainLength;

	internal Quaternion[] origRotations;

	public float thresholdAngleDifference = 0;    // Do not touch.. will be calculated at runtime anyway.
}
