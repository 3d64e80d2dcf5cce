/*
 * Turns the head chains of the ship toward target (PlayerController sets it to the crosshair each frame).
 * Each segment bends its transforms from firstTransform to lastTransform once the target lies further off
 * than the segment's threshold, at most maxBendingAngle each way, scaled by bendingMultiplier and turning at
 * responsiveness. Non-affected joints take back the given part of the bending after it is applied.
 */
using UnityEngine;

public class HeadLookController : MonoBehaviour {
	
	public BendingSegment[] segments = new BendingSegment[0];
	public NonAffectedJoints[] nonAffectedJoints = new NonAffectedJoints[0];
	public Vector3 headLookVector = Vector3.forward;
	public Vector3 headUpVector = Vector3.up;
	public Vector3 target = Vector3.zero;
	public float effect = 1;
	public bool overrideAnimation = true;	// start each frame from the original rotations instead of the animated pose
	private Quaternion[] jointOrigRotations;
	
	void Start () {
		jointOrigRotations = new Quaternion[nonAffectedJoints.Length];
		for (int i = 0; i < nonAffectedJoints.Length; i++) {
			jointOrigRotations[i] = nonAffectedJoints[i].joint.localRotation;
		}
		foreach (BendingSegment s in segments) {
			// Reference directions in the space of the chain's parent
			Quaternion parentInv = Quaternion.Inverse(ParentRotation(s));
			s.referenceLookDir = parentInv * transform.rotation * headLookVector.normalized;
			s.referenceUpDir = parentInv * transform.rotation * headUpVector.normalized;
			s.dirUp = s.referenceUpDir;
			s.angleH = 0;
			s.angleV = 0;
			s.thresholdAngleDifference = s.maxAngleDifference;
			
			s.chainLength = 1;
			Transform t = s.lastTransform;
			while (t != s.firstTransform && t.parent != null) {
				s.chainLength++;
				t = t.parent;
			}
			s.origRotations = new Quaternion[s.chainLength];
			t = s.lastTransform;
			for (int i = s.chainLength-1; i >= 0; i--) {
				s.origRotations[i] = t.localRotation;
				t = t.parent;
			}
		}
	}
	
	void LateUpdate () {
		if (Time.deltaTime == 0) {
			return;
		}
		
		if (overrideAnimation) {
			foreach (BendingSegment s in segments) {
				Transform t = s.lastTransform;
				for (int i = s.chainLength-1; i >= 0; i--) {
					t.localRotation = s.origRotations[i];
					t = t.parent;
				}
			}
			for (int i = 0; i < nonAffectedJoints.Length; i++) {
				nonAffectedJoints[i].joint.localRotation = jointOrigRotations[i];
			}
		}
		
		Quaternion[] jointRotations = new Quaternion[nonAffectedJoints.Length];
		for (int i = 0; i < nonAffectedJoints.Length; i++) {
			jointRotations[i] = nonAffectedJoints[i].joint.rotation;
		}
		
		foreach (BendingSegment s in segments) {
			Quaternion parentRot = ParentRotation(s);
			Vector3 lookDir = Quaternion.Inverse(parentRot) * (target - s.lastTransform.position);
			Vector3 rightDir = Vector3.Cross(s.referenceUpDir, s.referenceLookDir);
			
			// Horizontal angle around the up direction, vertical angle above the horizontal plane
			Vector3 flatDir = lookDir - s.referenceUpDir * Vector3.Dot(lookDir, s.referenceUpDir);
			float hAngle = Vector3.Angle(s.referenceLookDir, flatDir);
			if (Vector3.Dot(flatDir, rightDir) < 0) {
				hAngle = -hAngle;
			}
			float vAngle = 90 - Vector3.Angle(s.referenceUpDir, lookDir);
			
			float hTarget = Mathf.Clamp(Beyond(hAngle, s.thresholdAngleDifference) * s.bendingMultiplier, -s.maxBendingAngle, s.maxBendingAngle);
			float vTarget = Mathf.Clamp(Beyond(vAngle, s.thresholdAngleDifference) * s.bendingMultiplier, -s.maxBendingAngle, s.maxBendingAngle);
			float turn = Mathf.Clamp01(Time.deltaTime * s.responsiveness);
			s.angleH = Mathf.Lerp(s.angleH, hTarget, turn);
			s.angleV = Mathf.Lerp(s.angleV, vTarget, turn);
			
			// The whole bend, in world space, shared out evenly along the chain
			Quaternion bend = Quaternion.AngleAxis(s.angleH * effect, s.referenceUpDir) * Quaternion.AngleAxis(-s.angleV * effect, rightDir);
			s.dirUp = bend * s.referenceUpDir;
			bend = parentRot * bend * Quaternion.Inverse(parentRot);
			Quaternion step = Quaternion.Slerp(Quaternion.identity, bend, 1f / s.chainLength);
			
			Transform t = s.lastTransform;
			for (int i = 0; i < s.chainLength; i++) {
				t.rotation = step * t.rotation;
				t = t.parent;
			}
		}
		
		for (int i = 0; i < nonAffectedJoints.Length; i++) {
			Transform joint = nonAffectedJoints[i].joint;
			joint.rotation = Quaternion.Slerp(joint.rotation, jointRotations[i], nonAffectedJoints[i].effect);
		}
	}
	
	// How far an angle reaches past the threshold, keeping its sign
	private float Beyond(float angle, float threshold) {
		if (angle > threshold) {
			return angle - threshold;
		}
		if (angle < -threshold) {
			return angle + threshold;
		}
		return 0;
	}
	
	private Quaternion ParentRotation(BendingSegment s) {
		if (s.firstTransform.parent == null) {
			return Quaternion.identity;
		}
		return s.firstTransform.parent.rotation;
	}
}
