// Stand-in for Unity 3.x's UnityEngine.Transform: the hierarchy, local and world position/rotation/scale, Find by path.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {
	/// <summary>
	/// Keeps only local position, rotation and scale, and works out the world values on each read
	/// by walking up the parent chain, with scale taken axis by axis. Setting parent keeps the
	/// world pose by rebuilding the local values against the new parent. Any division by a zero
	/// scale gives 0.
	/// </summary>
	public class Transform : Component, IEnumerable {
		internal List<Transform> children = new List<Transform>();
		Transform par;
		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = new Vector3(1, 1, 1);

		internal Transform() { }

		public Transform parent {
			get { return par; }
			set {
				Vector3 p = position, s = lossyScale;
				Quaternion r = rotation;
				SetParentRaw(value);
				position = p;
				rotation = r;
				Vector3 ps = par == null ? new Vector3(1, 1, 1) : par.lossyScale;
				localScale = new Vector3(Div(s.x, ps.x), Div(s.y, ps.y), Div(s.z, ps.z));
			}
		}
		internal void SetParentRaw(Transform p) {
			if (par != null) par.children.Remove(this);
			par = p;
			if (p != null) p.children.Add(this);
		}

		public Vector3 position {
			get { return par == null ? localPosition : par.TransformPoint(localPosition); }
			set { localPosition = par == null ? value : par.InverseTransformPoint(value); }
		}
		public Quaternion rotation {
			get { return par == null ? localRotation : par.rotation * localRotation; }
			set { localRotation = par == null ? value : Quaternion.Inverse(par.rotation) * value; }
		}
		public Vector3 lossyScale {
			get { return par == null ? localScale : Mul(par.lossyScale, localScale); }
		}
		public Vector3 eulerAngles {
			get { return rotation.eulerAngles; }
			set { rotation = Quaternion.Euler(value); }
		}
		public Vector3 localEulerAngles {
			get { return localRotation.eulerAngles; }
			set { localRotation = Quaternion.Euler(value); }
		}
		public Vector3 forward {
			get { return rotation * new Vector3(0, 0, 1); }
			set { rotation = Quaternion.LookRotation(value); }
		}
		public Vector3 up {
			get { return rotation * new Vector3(0, 1, 0); }
			set { rotation = Quaternion.FromToRotation(new Vector3(0, 1, 0), value); }
		}
		public Vector3 right { get { return rotation * new Vector3(1, 0, 0); } }
		public Transform root { get { return par == null ? this : par.root; } }
		public int childCount { get { return children.Count; } }

		public Vector3 TransformPoint(Vector3 position) { return this.position + rotation * Mul(lossyScale, position); }
		public Vector3 InverseTransformPoint(Vector3 position) {
			Vector3 v = Quaternion.Inverse(rotation) * (position - this.position), s = lossyScale;
			return new Vector3(Div(v.x, s.x), Div(v.y, s.y), Div(v.z, s.z));
		}
		public Vector3 TransformDirection(Vector3 direction) { return rotation * direction; }
		public Vector3 InverseTransformDirection(Vector3 direction) { return Quaternion.Inverse(rotation) * direction; }

		public void Rotate(Vector3 eulerAngles) { localRotation = localRotation * Quaternion.Euler(eulerAngles); }
		public void LookAt(Vector3 worldPosition) {
			Vector3 d = worldPosition - position;
			if (d.sqrMagnitude > 0) rotation = Quaternion.LookRotation(d);
		}

		public Transform Find(string name) {
			Transform t = this;
			foreach (string part in name.Split('/')) {
				Transform found = null;
				foreach (Transform c in t.children) if (c.name == part) { found = c; break; }
				if (found == null) return null;
				t = found;
			}
			return t;
		}
		public Transform GetChild(int index) { return children[index]; }
		public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }

		static Vector3 Mul(Vector3 a, Vector3 b) { return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z); }
		static float Div(float a, float b) { return b == 0 ? 0 : a / b; }
	}
}
