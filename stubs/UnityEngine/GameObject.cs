/*
 * Stand-in for UnityEngine.GameObject: a named node with a transform (always a RectTransform
 * here) and components. Activity follows Unity: activeInHierarchy needs every parent active;
 * switching it runs the components' Awake/OnEnable/OnDisable (Player.Refresh). Find searches the
 * active objects by name, relative path or "/root/child" path.
 */
using System;
using System.Collections.Generic;

namespace UnityEngine {

	public sealed class GameObject : Object {

		internal RectTransform tr;
		internal List<Component> components = new List<Component>();
		internal bool active = true;
		internal bool keep;
		internal int scene;

		public string tag = "Untagged";
		public int layer;

		public GameObject(string name) {
			this.name = name;
			tr = new RectTransform();
			Player.Attach(this, tr);
			Player.Created(this);
		}

		public GameObject gameObject {
			get { return this; }
		}

		public Transform transform {
			get { return tr; }
		}

		public bool activeSelf {
			get { return active; }
		}

		public bool activeInHierarchy {
			get {
				for (Transform t = tr; (object)t != null; t = t.par) {
					if (!t.go.active) return false;
				}
				return true;
			}
		}

		public void SetActive(bool value) {
			if (active == value) return;
			active = value;
			Player.Refresh(this);
		}

		// also finds a component by a base class or an interface
		public T GetComponent<T>() {
			foreach (Component c in components) {
				if (c is T) return (T)(object)c;
			}
			return default(T);
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive) {
			List<T> found = new List<T>();
			if (includeInactive || activeInHierarchy) Collect(this, includeInactive, found);
			return found.ToArray();
		}

		static void Collect<T>(GameObject g, bool includeInactive, List<T> found) {
			foreach (Component c in g.components) {
				if (c is T) found.Add((T)(object)c);
			}
			foreach (Transform t in g.tr.kids) {
				if (includeInactive || t.go.active) Collect(t.go, includeInactive, found);
			}
		}

		public T AddComponent<T>() where T : Component {
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(Type type) {
			if (typeof(Transform).IsAssignableFrom(type)) return tr;
			Component c = (Component)Activator.CreateInstance(type, true);
			Player.Attach(this, c);
			Player.Added(c);
			return c;
		}

		public static GameObject Find(string name) {
			return Player.Find(name);
		}
	}
}
