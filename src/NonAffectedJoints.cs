/*
 * Pairs a joint with how strongly its bending is undone.
 */
using UnityEngine;

[System.Serializable]
public class NonAffectedJoints
{
	public Transform joint;
	public float effect = 0f; // 1 = Return to original local rotation after the bending, 0 = ignore
}
