// Stand-in for Unity 3.x's UnityEngine.Camera: Camera.main and a plain top-down projection (the game plays on the
// XZ plane, y up): one world unit is one pixel, the camera's x and z at the centre of the screen.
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

		// z is the camera's height above the point.
		public Vector3 WorldToScreenPoint(Vector3 position) {
			Vector3 cam = transform.position;
			return new Vector3(Screen.width / 2 + position.x - cam.x, Screen.height / 2 + position.z - cam.z, cam.y - position.y);
		}
		// Straight down from the camera's height over the world point under the screen point.
		public Ray ScreenPointToRay(Vector3 position) {
			Vector3 cam = transform.position;
			return new Ray(new Vector3(cam.x + position.x - Screen.width / 2, cam.y, cam.z + position.y - Screen.height / 2), -Vector3.up);
		}
	}
}
