// Stand-in for Unity 3.x's physics (UnityEngine.Physics, Rigidbody, colliders): every collider is a sphere;
// each fixed step moves rigidbodies by their velocity and sends trigger/collision messages for overlapping pairs;
// ray, sphere and overlap queries test the same spheres. No gravity, rotation dynamics or bouncing.
using System.Collections.Generic;

namespace UnityEngine {
	public class Collider : Component {
		public bool isTrigger;
		/// <summary>
		/// Any collider that is not a SphereCollider, such as a box or mesh collider in Unity, is
		/// treated here as a sphere of radius 0.5 times the largest world scale.
		/// </summary>
		internal virtual float baseRadius { get { return 0.5f; } }

		// Radius scaled by the largest world scale of the transform.
		internal float Radius() {
			Vector3 s = transform.lossyScale;
			return baseRadius * Mathf.Max(Mathf.Abs(s.x), Mathf.Max(Mathf.Abs(s.y), Mathf.Abs(s.z)));
		}
		public Rigidbody attachedRigidbody {
			get {
				for (Transform t = transform; t != null; t = t.parent) { Rigidbody r = t.rigidbody; if (r) return r; }
				return null;
			}
		}
		public Bounds bounds { get { float d = Radius() * 2; return new Bounds(transform.position, new Vector3(d, d, d)); } }
		public Vector3 ClosestPointOnBounds(Vector3 position) {
			Vector3 c = transform.position; float r = Radius();
			return new Vector3(Mathf.Clamp(position.x, c.x - r, c.x + r), Mathf.Clamp(position.y, c.y - r, c.y + r), Mathf.Clamp(position.z, c.z - r, c.z + r));
		}
	}

	public class SphereCollider : Collider {
		public float radius = 0.5f;
		internal override float baseRadius { get { return radius; } }
	}

	public class Rigidbody : Component {
		public Vector3 velocity, angularVelocity;
		public float mass = 1, drag;
		public bool isKinematic;

		// ForceMode.Force: the force acts over one fixed step.
		public void AddForce(Vector3 force) { velocity += force * (Time.deltaTime / mass); }
		public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius) {
			AddExplosionForce(explosionForce, explosionPosition, explosionRadius, 0f);
		}
		public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius, float upwardsModifier) {
			Vector3 d = transform.position - explosionPosition;
			float dist = d.magnitude;
			if (explosionRadius > 0 && dist > explosionRadius) return;
			d.y += upwardsModifier;
			AddForce(d.normalized * (explosionRadius > 0 ? explosionForce * (1 - dist / explosionRadius) : explosionForce));
		}
	}

	public struct ContactPoint {
		public Vector3 point { get; internal set; }
	}

	public class Collision {
		public Collider collider { get; internal set; }
		public Rigidbody rigidbody { get; internal set; }
		public Vector3 relativeVelocity { get; internal set; }
		public ContactPoint[] contacts { get; internal set; }
		public GameObject gameObject { get { return rigidbody ? rigidbody.gameObject : collider.gameObject; } }
		public Transform transform { get { return rigidbody ? rigidbody.transform : collider.transform; } }
	}

	public struct RaycastHit {
		public Vector3 point { get; internal set; }
		public float distance { get; internal set; }
		public Collider collider { get; internal set; }
		public Rigidbody rigidbody { get { return collider ? collider.attachedRigidbody : null; } }
		public Transform transform { get { return rigidbody ? rigidbody.transform : collider ? collider.transform : null; } }
	}

	public static class Physics {
		const int DefaultRaycastLayers = ~(1 << 2);
		static HashSet<(Collider, Collider)> ignored = new HashSet<(Collider, Collider)>();
		static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

		public static void IgnoreCollision(Collider collider1, Collider collider2, bool ignore = true) {
			ignored.Remove((collider2, collider1));
			if (ignore) ignored.Add((collider1, collider2)); else ignored.Remove((collider1, collider2));
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, float distance, int layerMask) {
			RaycastHit hit;
			return Cast(origin, 0, direction, out hit, distance, layerMask);
		}
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance) {
			return Cast(origin, 0, direction, out hitInfo, distance, DefaultRaycastLayers);
		}
		public static bool Raycast(Ray ray, out RaycastHit hitInfo) {
			return Cast(ray.origin, 0, ray.direction, out hitInfo, float.PositiveInfinity, DefaultRaycastLayers);
		}
		public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo, float distance) {
			return Cast(origin, radius, direction, out hitInfo, distance, DefaultRaycastLayers);
		}
		public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo, float distance, int layerMask) {
			return Cast(origin, radius, direction, out hitInfo, distance, layerMask);
		}
		public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo) {
			return Cast(start, 0, end - start, out hitInfo, (end - start).magnitude, DefaultRaycastLayers);
		}
		public static Collider[] OverlapSphere(Vector3 position, float radius) {
			var r = new List<Collider>();
			foreach (Collider c in Live<Collider>()) {
				float d = radius + c.Radius();
				if ((c.transform.position - position).sqrMagnitude <= d * d) r.Add(c);
			}
			return r.ToArray();
		}

		// Nearest sphere a sphere of the given radius (0 for a ray) meets along the way; spheres it starts in are skipped, as in Unity.
		static bool Cast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hit, float distance, int layerMask) {
			hit = new RaycastHit();
			float len = direction.magnitude;
			if (len == 0) return false;
			Vector3 dir = direction / len;
			bool found = false;
			foreach (Collider c in Live<Collider>()) {
				if ((layerMask & (1 << c.gameObject.layer)) == 0) continue;
				Vector3 center = c.transform.position, oc = origin - center;
				float cr = c.Radius(), r = cr + radius, b = Vector3.Dot(oc, dir), q = oc.sqrMagnitude - r * r;
				if (q <= 0 || b * b - q < 0) continue;
				float t = -b - Mathf.Sqrt(b * b - q);
				if (t < 0 || t > distance || (found && t >= hit.distance)) continue;
				hit = new RaycastHit { point = center + (oc + dir * t) * (cr / r), distance = t, collider = c };
				found = true;
			}
			return found;
		}

		// Components of type T on active scene objects.
		static List<T> Live<T>() where T : Component {
			var r = new List<T>();
			foreach (GameObject go in GameObject.all)
				if (go.activeInHierarchy) foreach (Component c in go.components) if (c is T) r.Add((T)c);
			return r;
		}

		internal static void Step() {
			float dt = Time.deltaTime;
			foreach (Rigidbody b in Live<Rigidbody>()) {
				if (b.isKinematic) continue;
				b.velocity *= Mathf.Clamp01(1 - b.drag * dt);
				b.transform.position += b.velocity * dt;
			}
			ignored.RemoveWhere(p => !p.Item1 || !p.Item2);
			List<Collider> cols = Live<Collider>();
			int n = cols.Count;
			var pos = new Vector3[n]; var rad = new float[n]; var bodies = new Rigidbody[n];
			for (int i = 0; i < n; i++) { pos[i] = cols[i].transform.position; rad[i] = cols[i].Radius(); bodies[i] = cols[i].attachedRigidbody; }
			var now = new List<(Collider, Collider)>();
			var enter = new List<bool>();
			for (int i = 0; i < n; i++)
				for (int j = i + 1; j < n; j++) {
					Collider a = cols[i], b = cols[j];
					Rigidbody ra = bodies[i], rb = bodies[j];
					if ((object)ra == rb) continue; // neither has a rigidbody, or both on the same one
					bool trigger = a.isTrigger || b.isTrigger;
					if (!trigger && (ra == null || ra.isKinematic) && (rb == null || rb.isKinematic)) continue;
					if (ignored.Contains((a, b)) || ignored.Contains((b, a))) continue;
					float d = rad[i] + rad[j];
					if ((pos[i] - pos[j]).sqrMagnitude >= d * d) continue;
					var key = touching.Contains((b, a)) ? (b, a) : (a, b);
					now.Add(key);
					enter.Add(!touching.Contains(key));
				}
			var live = new HashSet<Collider>(cols);
			var exits = new List<(Collider, Collider)>();
			var current = new HashSet<(Collider, Collider)>(now);
			foreach (var p in touching) if (!current.Contains(p) && live.Contains(p.Item1) && live.Contains(p.Item2)) exits.Add(p);
			touching = current;
			for (int k = 0; k < now.Count; k++) {
				Collider a = now[k].Item1, b = now[k].Item2;
				if (a.isTrigger || b.isTrigger) {
					if (enter[k]) { Send(a, "OnTriggerEnter", b); Send(b, "OnTriggerEnter", a); }
					Send(a, "OnTriggerStay", b); Send(b, "OnTriggerStay", a);
				} else if (enter[k]) {
					Send(a, "OnCollisionEnter", Contact(a, b)); Send(b, "OnCollisionEnter", Contact(b, a));
				}
			}
			// Only trigger pairs get an exit message; collision pairs get only OnCollisionEnter,
			// whereas Unity also sends OnCollisionStay on each step while they touch and
			// OnCollisionExit when they part.
			foreach (var p in exits)
				if (p.Item1.isTrigger || p.Item2.isTrigger) { Send(p.Item1, "OnTriggerExit", p.Item2); Send(p.Item2, "OnTriggerExit", p.Item1); }
		}

		// The collision as `self` sees it: everything about the other collider.
		static Collision Contact(Collider self, Collider other) {
			Rigidbody rs = self.attachedRigidbody, ro = other.attachedRigidbody;
			float s = self.Radius(), o = other.Radius();
			Vector3 point = (self.transform.position * o + other.transform.position * s) / (s + o);
			return new Collision { collider = other, rigidbody = ro, contacts = new ContactPoint[] { new ContactPoint { point = point } },
				relativeVelocity = (ro ? ro.velocity : Vector3.zero) - (rs ? rs.velocity : Vector3.zero) };
		}

		// Unity sends the message to the collider's object and to its rigidbody's object if that is another one.
		static void Send(Collider c, string method, object arg) {
			if (!c) return;
			Messages.SendAll(c.gameObject, method, arg);
			Rigidbody r = c.attachedRigidbody;
			if (r && r.gameObject != c.gameObject) Messages.SendAll(r.gameObject, method, arg);
		}

		internal static void Reset() { ignored.Clear(); touching.Clear(); }
	}

	public static partial class Host {
		static partial void StepPhysics() { Physics.Step(); }
		static partial void ResetPhysics() { Physics.Reset(); }
	}
}
