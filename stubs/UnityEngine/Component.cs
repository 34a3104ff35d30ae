/*
 * Stand-in for Component, Behaviour and MonoBehaviour. The lifecycle state (awoken, live =
 * OnEnable called and not yet OnDisable, started) is kept here and driven by Player; the messages
 * (Awake, Start, Update ...) are found by name on the game's classes.
 */
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {

	public class Component : Object {

		internal GameObject go;
		internal bool awoken, live, started;

		public GameObject gameObject {
			get { return go; }
		}

		public Transform transform {
			get { return (object)go == null ? null : go.tr; }
		}

		public string tag {
			get { return go.tag; }
			set { go.tag = value; }
		}

		public T GetComponent<T>() {
			return go.GetComponent<T>();
		}

		// calls the method of that name on every MonoBehaviour of this object and its parents
		public void SendMessageUpwards(string methodName, object value) {
			for (Transform t = transform; (object)t != null; t = t.parent)
				foreach (Component c in t.go.components.ToArray())
					if (c is MonoBehaviour) Player.Call((MonoBehaviour)c, methodName, new object[] { value });
		}
	}

	public class Behaviour : Component {

		internal bool isEnabled = true;

		// switching it runs OnEnable/OnDisable
		public bool enabled {
			get { return isEnabled; }
			set {
				if (isEnabled == value) return;
				isEnabled = value;
				Player.Sync(this);
			}
		}
	}

	public class MonoBehaviour : Behaviour {

		internal List<Coroutine> routines = new List<Coroutine>();

		// runs the first step at once; null (and an error line) when the object is inactive
		public Coroutine StartCoroutine(IEnumerator routine) {
			return Player.StartCoroutine(this, routine);
		}

		public void StopAllCoroutines() {
			Player.StopCoroutines(this);
		}
	}
}
