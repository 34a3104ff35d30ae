/*
 * Stand-in for Physics, Ray, RaycastHit, LayerMask, Collider and BoxCollider. There is no physics:
 * Physics.Raycast hits, whatever the ray, the collider of the object that Player.Tap touches in
 * this frame (if that collider is enabled and its object active, and the ray does not start
 * inside it), and nothing otherwise.
 * Triggers: once a frame, before Update, a script that declares OnTriggerEnter(Collider) gets it
 * when another enabled collider on an active object starts to overlap one on its own object
 * (boxes of size x scale around the positions, unrotated); switching a collider off and on again
 * makes its overlaps start anew, as in Unity.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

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
			{ "Tiles", 8 }
		};

		// -1 for an unknown name
		public static int NameToLayer(string layerName) {
			int n;
			return layers.TryGetValue(layerName, out n) ? n : -1;
		}
	}

	public class Collider : Component {

		bool on = true;

		public bool enabled {
			get { return on; }
			set {
				if (!value) Physics.touching.RemoveWhere(p => p.Item1 == this || p.Item2 == this);
				on = value;
			}
		}
	}

	public class BoxCollider : Collider {
		public Vector3 size = Vector3.one;
	}

	public static class Physics {

		public static bool Raycast(Ray ray, out RaycastHit hitInfo) {
			hitInfo = new RaycastHit();
			Collider c = Input.target;
			// as in Unity, a ray that starts inside a collider does not hit it
			if (!c || !c.enabled || !c.gameObject.activeInHierarchy || Inside(ray.origin, c)) return false;
			hitInfo.collider = c;
			return true;
		}

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance) {
			return Raycast(ray, out hitInfo);
		}

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask) {
			return Raycast(ray, out hitInfo);
		}

		// (collider of a listening object, the other collider) pairs that overlapped last time
		internal static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();
		static readonly Dictionary<Type, bool> listens = new Dictionary<Type, bool>();

		internal static void Triggers() {
			List<Collider> all = new List<Collider>();
			foreach (GameObject g in Player.objects) {
				if (g.destroyed || !g.activeInHierarchy) continue;
				foreach (Component c in g.components) {
					Collider k = c as Collider;
					if (k != null && !k.destroyed && k.enabled) all.Add(k);
				}
			}
			HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
			List<(Collider, Collider)> enter = new List<(Collider, Collider)>();
			foreach (Collider a in all) {
				if (!Listens(a.gameObject)) continue;
				foreach (Collider b in all) {
					if (b.gameObject == a.gameObject || Related(a.transform, b.transform) || !Overlap(a, b)) continue;
					now.Add((a, b));
					if (!touching.Contains((a, b))) enter.Add((a, b));
				}
			}
			touching = now;
			foreach ((Collider, Collider) p in enter) {
				foreach (Component c in p.Item1.gameObject.components.ToArray()) {
					MonoBehaviour mb = c as MonoBehaviour;
					if (mb != null && mb.live && !mb.destroyed && p.Item2) Player.Call(mb, "OnTriggerEnter", new object[] { p.Item2 });
				}
			}
		}

		static bool Listens(GameObject g) {
			foreach (Component c in g.components) {
				if (!(c is MonoBehaviour)) continue;
				Type t = c.GetType();
				bool has;
				if (!listens.TryGetValue(t, out has)) {
					for (Type u = t; !has && u != typeof(MonoBehaviour); u = u.BaseType)
						has = u.GetMethod("OnTriggerEnter", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, new Type[] { typeof(Collider) }, null) != null;
					listens[t] = has;
				}
				if (has) return true;
			}
			return false;
		}

		// one below the other in a hierarchy
		static bool Related(Transform a, Transform b) {
			for (Transform t = a.parent; t != null; t = t.parent) if (t == b) return true;
			for (Transform t = b.parent; t != null; t = t.parent) if (t == a) return true;
			return false;
		}

		static bool Overlap(Collider a, Collider b) {
			Vector3 pa = a.transform.position, pb = b.transform.position;
			Vector3 ha = Half(a), hb = Half(b);
			return Math.Abs(pa.x - pb.x) < ha.x + hb.x && Math.Abs(pa.y - pb.y) < ha.y + hb.y && Math.Abs(pa.z - pb.z) < ha.z + hb.z;
		}

		static bool Inside(Vector3 p, Collider c) {
			Vector3 q = c.transform.position, h = Half(c);
			return Math.Abs(p.x - q.x) < h.x && Math.Abs(p.y - q.y) < h.y && Math.Abs(p.z - q.z) < h.z;
		}

		static Vector3 Half(Collider c) {
			BoxCollider box = c as BoxCollider;
			Vector3 s = Vector3.Scale(box != null ? box.size : Vector3.one, c.transform.lossyScale);
			return new Vector3(Math.Abs(s.x) / 2f, Math.Abs(s.y) / 2f, Math.Abs(s.z) / 2f);
		}
	}
}
