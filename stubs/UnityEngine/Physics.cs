/*
 * Stand-in for Physics, Ray, RaycastHit, LayerMask, Collider and BoxCollider. There is no physics:
 * Physics.Raycast hits, whatever the ray, the collider of the object that Player.Tap touches in
 * this frame (if that collider is enabled and its object active), and nothing otherwise.
 */
using System.Collections.Generic;

namespace UnityEngine {

	public struct Ray {

		public Vector3 origin;
		public Vector3 direction;

		public Ray(Vector3 origin, Vector3 direction) {
			this.origin = origin;
			this.direction = direction.normalized;
		}
	}

	public struct RaycastHit {
		public Collider collider;
	}

	public struct LayerMask {

		static readonly Dictionary<string, int> layers = new Dictionary<string, int>() {
			{ "Default", 0 }, { "UI", 5 }, { "Tiles", 8 }
		};

		// -1 for an unknown name
		public static int NameToLayer(string layerName) {
			int n;
			return layers.TryGetValue(layerName, out n) ? n : -1;
		}
	}

	public class Collider : Component {
		public bool enabled = true;
	}

	public class BoxCollider : Collider {
		public Vector3 size = Vector3.one;
	}

	public static class Physics {

		public static bool Raycast(Ray ray, out RaycastHit hitInfo) {
			hitInfo = new RaycastHit();
			Collider c = Input.target;
			if (!c || !c.enabled || !c.gameObject.activeInHierarchy) return false;
			hitInfo.collider = c;
			return true;
		}

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance) {
			return Raycast(ray, out hitInfo);
		}

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask) {
			return Raycast(ray, out hitInfo);
		}
	}
}
