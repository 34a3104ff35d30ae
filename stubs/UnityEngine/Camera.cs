/*
 * Stand-in for Camera: no rendering. main is the first active, enabled camera tagged MainCamera
 * (else the first active, enabled one). The screen mapping is a plain top-down one: a world point
 * 1 unit off the camera along x or z is 50 pixels off the screen centre.
 */
namespace UnityEngine {

	public class Camera : Behaviour {

		const float PixelsPerUnit = 50f;

		public float fieldOfView = 60f;

		public static Camera main {
			get {
				Camera any = null;
				foreach (GameObject g in Player.objects) {
					if (g.destroyed || !g.activeInHierarchy) continue;
					Camera c = g.GetComponent<Camera>();
					if ((object)c == null || !c.isEnabled) continue;
					if (g.tag == "MainCamera") return c;
					if ((object)any == null) any = c;
				}
				return any;
			}
		}

		// the inverse of the mapping below: a ray straight down onto the world point under that
		// screen position, from far above it
		public Ray ScreenPointToRay(Vector3 position) {
			Vector3 c = transform.position;
			return new Ray(new Vector3(c.x + (position.x - Screen.width * 0.5f) / PixelsPerUnit, c.y + 1000f,
				c.z + (position.y - Screen.height * 0.5f) / PixelsPerUnit), new Vector3(0f, -1f, 0f));
		}

		public Vector3 WorldToScreenPoint(Vector3 position) {
			Vector3 c = transform.position;
			return new Vector3(Screen.width * 0.5f + (position.x - c.x) * PixelsPerUnit,
				Screen.height * 0.5f + (position.z - c.z) * PixelsPerUnit, Vector3.Distance(position, c));
		}
	}
}
