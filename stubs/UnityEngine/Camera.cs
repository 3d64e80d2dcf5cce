// Stand-in for Unity 3.x's UnityEngine.Camera: Camera.main and a plain top-down projection (the game plays on the
// XZ plane, y up): one world unit is one pixel; the centre of the screen is the point of the ships' plane (y 40)
// that the camera looks at (under the camera when it looks no lower than level), and up the screen is the way the
// camera faces across the plane.
namespace UnityEngine {
	public class Camera : Behaviour {
		// The enabled Camera on an active object tagged "MainCamera".
		public static Camera main {
			get {
				foreach (GameObject g in GameObject.all)
					if (g.activeInHierarchy && g.tag == "MainCamera")
						foreach (Component c in g.components)
							if (c is Camera && ((Camera)c).enabled) return (Camera)c;
				return null;
			}
		}

		Vector3 Centre() {
			Vector3 cam = transform.position, f = transform.forward;
			return f.y < -1e-4f ? cam + f * ((40 - cam.y) / f.y) : cam;
		}
		// Up the screen: the camera's forward (or, looking straight down, its up) flattened onto the plane.
		Vector3 Up() {
			Vector3 f = transform.forward, u = transform.up;
			Vector3 d = Mathf.Abs(f.y) < 0.999f ? new Vector3(f.x, 0, f.z) : new Vector3(u.x, 0, u.z);
			return d.sqrMagnitude > 1e-8f ? d.normalized : Vector3.forward;
		}
		// z is the camera's height above the point.
		public Vector3 WorldToScreenPoint(Vector3 position) {
			Vector3 d = position - Centre(), up = Up();
			return new Vector3(Screen.width / 2 + d.x * up.z - d.z * up.x, Screen.height / 2 + d.x * up.x + d.z * up.z, transform.position.y - position.y);
		}
		// Straight down from the camera's height over the world point under the screen point.
		public Ray ScreenPointToRay(Vector3 position) {
			Vector3 c = Centre(), up = Up();
			float x = position.x - Screen.width / 2, y = position.y - Screen.height / 2;
			return new Ray(new Vector3(c.x + x * up.z + y * up.x, transform.position.y, c.z - x * up.x + y * up.z), -Vector3.up);
		}
	}
}
