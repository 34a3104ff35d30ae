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
