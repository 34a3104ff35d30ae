/*
 * Stand-in only (no Unity here): Player plays the Unity player's part for the host and the tests.
 * It keeps every GameObject, runs frames (Start, OnMouseUpAsButton, Update, coroutines, scene
 * loads, animation events, LateUpdate, OnGUI, end-of-frame coroutines, pending destroys), builds
 * scenes from builders registered by name and wires their components' empty fields with blanks,
 * feeds input (touches, a right click, keys held, an IMGUI button pressed) for the next frame, and
 * counts the exceptions that game code throws (they are reported and the frame goes on).
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {

	public static class Player {

		public static int ExceptionCount;
		public static bool QuitRequested;
		public static string LastURL;
		public static string resourcesPath;

		static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		internal static readonly List<GameObject> objects = new List<GameObject>();
		static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		static readonly List<Coroutine> routines = new List<Coroutine>();
		static readonly List<KeyValuePair<Object, double>> doomed = new List<KeyValuePair<Object, double>>();
		static readonly List<AsyncOperation> loads = new List<AsyncOperation>();
		static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
		// non-null while a scene (or a prefab) is built: lifecycle waits, `built` gets wired
		static List<Component> built, deferred;
		static bool atEndOfFrame;
		internal static bool Building { get { return built != null; } }
		internal static int scene, frame;
		internal static double clock;

		// ---- control API ----

		public static void RegisterScene(string name, Action build) {
			scenes[name] = build;
		}

		// destroys the roots not kept by DontDestroyOnLoad, runs the builder, wires what it added,
		// then Awake/OnEnable in creation order; Start follows in the next frame
		public static void LoadScene(string name) {
			Action build;
			if (name == null || !scenes.TryGetValue(name, out build)) {
				throw new ArgumentException("Scene '" + name + "' is not registered");
			}
			foreach (GameObject g in objects.ToArray()) {
				if (!g.destroyed && (object)g.tr.par == null && !g.keep) DestroyNow(g);
			}
			objects.RemoveAll(g => g.destroyed);
			scene++;
			Build(build, null);
		}

		// wires every component of a prefab or template and its children (see WireOne), then runs
		// Awake/OnEnable where the object is active
		public static void Wire(GameObject prefab) {
			List<Component> list = new List<Component>();
			foreach (Component c in prefab.GetComponentsInChildren<Component>(true)) list.Add(c);
			Build(null, list);
		}

		public static void Frame(float dt) {
			frame++;
			Time.deltaTime = dt * Time.timeScale;
			clock += Time.deltaTime;
			Input.Next();
			foreach (MonoBehaviour b in behaviours.ToArray()) {
				if (b.live && !b.started && !b.destroyed) {
					b.started = true;
					IEnumerator r = Call(b, "Start", null) as IEnumerator;
					if (r != null) StartCoroutine(b, r);
				}
			}
			Physics.Triggers();
			if (Input.GetMouseButtonUp(0) && Input.target && Input.target.gameObject.activeInHierarchy) {
				foreach (Component c in Input.target.gameObject.components.ToArray()) {
					MonoBehaviour mb = c as MonoBehaviour;
					if (mb != null && mb.live && !mb.destroyed) Call(mb, "OnMouseUpAsButton", null);
				}
			}
			Message("Update");
			RunCoroutines();
			foreach (AsyncOperation op in loads.ToArray()) {
				if (op.progress < 0.9f) {
					op.progress = Math.Min(0.9f, op.progress + 0.3f);
				} else {
					loads.Remove(op);
					LoadScene(op.scene);
					op.progress = 1f;
					op.isDone = true;
				}
			}
			Animation.Advance();
			Message("LateUpdate");
			Message("OnGUI");
			GUI.pressed = null;
			atEndOfFrame = true;
			RunCoroutines();
			atEndOfFrame = false;
			List<Object> due = new List<Object>();
			for (int i = 0; i < doomed.Count; i++) {
				if (clock + 1e-6 >= doomed[i].Value) {
					due.Add(doomed[i].Key);
					doomed.RemoveAt(i--);
				}
			}
			foreach (Object o in due) DestroyNow(o);
			Input.Clear();
			objects.RemoveAll(g => g.destroyed);
			behaviours.RemoveAll(b => b.destroyed);
			routines.RemoveAll(c => c.done);
		}

		// a touch on go (button 1: a right click, no touch): a press in the next frame and the
		// release in the one after; in both, Physics.Raycast hits go's collider (a BoxCollider is
		// added when it has none); the release is OnMouseUpAsButton on go
		public static void Tap(GameObject go, int button = 0) {
			Collider col = go.GetComponent<Collider>();
			if (!col) col = go.AddComponent<BoxCollider>();
			Camera cam = Camera.main;
			Vector3 p = cam ? cam.WorldToScreenPoint(go.transform.position) : new Vector3(Screen.width / 2, Screen.height / 2, 0f);
			Touch t = new Touch();
			t.position = new Vector2(p.x, p.y);
			t.phase = TouchPhase.Began;
			Input.Push(new Touch[] { t }, col, button);
			t.phase = TouchPhase.Ended;
			Input.Push(new Touch[] { t }, col, button);
		}

		// raw touches for the next frame (after any input already queued)
		public static void Touches(params Touch[] t) {
			Input.Push(t, null, 0);
		}

		// a key down until released here
		public static void Hold(KeyCode key, bool down) {
			if (down) Input.held.Add(key); else Input.held.Remove(key);
		}

		// the IMGUI button with that label answers true in the next frame's OnGUI
		public static void Press(string label) {
			GUI.pressed = label;
		}

		// for tests: forgets every object (kept ones too, without callbacks), the scenes, clock,
		// input, pending work, counters, the PlayerPrefs cache, screen size and quality level
		public static void Reset() {
			foreach (GameObject g in objects) {
				g.destroyed = true;
				foreach (Component c in g.components) c.destroyed = true;
			}
			foreach (Coroutine c in routines) c.done = true;
			objects.Clear();
			behaviours.Clear();
			routines.Clear();
			doomed.Clear();
			loads.Clear();
			scenes.Clear();
			built = deferred = null;
			atEndOfFrame = false;
			scene = frame = 0;
			clock = 0;
			Time.deltaTime = 0f;
			Time.timeScale = 1f;
			Input.Reset();
			GUI.pressed = null;
			Physics.touching.Clear();
			ExceptionCount = 0;
			QuitRequested = false;
			LastURL = null;
			PlayerPrefs.Forget();
			Resources.Forget();
			Screen.Reset();
		}

		// ---- object model ----

		internal static void Attach(GameObject g, Component c) {
			c.go = g;
			g.components.Add(c);
			MonoBehaviour b = c as MonoBehaviour;
			if (b != null) behaviours.Add(b);
		}

		internal static void Created(GameObject g) {
			g.scene = scene;
			objects.Add(g);
		}

		// a component added by AddComponent
		internal static void Added(Component c) {
			if (built != null) built.Add(c); else Sync(c);
		}

		// brings one component's Awake/OnEnable/OnDisable up to date with its object and flag
		internal static void Sync(Component c) {
			if (c.destroyed) return;
			if (built != null) {
				deferred.Add(c);
				return;
			}
			MonoBehaviour mb = c as MonoBehaviour;
			bool act = c.go.activeInHierarchy;
			if (act && !c.awoken) {
				c.awoken = true;
				if (mb != null) Call(mb, "Awake", null);
				if (c.destroyed) return;
				act = c.go.activeInHierarchy;
			}
			Behaviour b = c as Behaviour;
			bool live = act && c.awoken && (b == null || b.isEnabled);
			if (live && !c.live) {
				c.live = true;
				if (mb != null) Call(mb, "OnEnable", null);
				else if (c is Animation) ((Animation)c).PlayAutomatically();
			} else if (!live && c.live) {
				c.live = false;
				if (mb != null) Call(mb, "OnDisable", null);
			}
			if (!act && mb != null) StopCoroutines(mb);
		}

		// after SetActive or SetParent: every component below g
		internal static void Refresh(GameObject g) {
			foreach (Component c in g.GetComponentsInChildren<Component>(true)) Sync(c);
		}

		internal static void MarkDestroy(Object o, float t) {
			doomed.Add(new KeyValuePair<Object, double>(o, clock + t));
		}

		internal static void DestroyNow(Object o) {
			if (o.destroyed) return;
			GameObject g = o as GameObject;
			Component comp = o as Component;
			if ((object)g != null) {
				Component[] all = g.GetComponentsInChildren<Component>(true);
				foreach (Component c in all) Kill(c);
				foreach (Component c in all) {
					c.destroyed = true;
					c.go.destroyed = true;
				}
				if ((object)g.tr.par != null) g.tr.par.kids.Remove(g.tr);
			} else if ((object)comp != null) {
				if (comp is Transform) return;
				Kill(comp);
				comp.destroyed = true;
				comp.go.components.Remove(comp);
			} else {
				o.destroyed = true;
			}
		}

		static void Kill(Component c) {
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb == null || mb.destroyed) return;
			if (mb.live) {
				mb.live = false;
				Call(mb, "OnDisable", null);
			}
			if (mb.awoken) Call(mb, "OnDestroy", null);
			StopCoroutines(mb);
		}

		// by name, relative path or "/root/child"; active objects only; breadth-first from the roots
		internal static GameObject Find(string path) {
			if (string.IsNullOrEmpty(path)) return null;
			bool absolute = path[0] == '/';
			string[] parts = path.Trim('/').Split('/');
			Queue<GameObject> queue = new Queue<GameObject>();
			foreach (GameObject g in objects) {
				if (!g.destroyed && (object)g.tr.par == null && g.active) queue.Enqueue(g);
			}
			while (queue.Count > 0) {
				GameObject g = queue.Dequeue();
				if (g.name == parts[0]) {
					GameObject hit = Match(g, parts, 1);
					if ((object)hit != null) return hit;
				}
				if (absolute) continue;
				foreach (Transform k in g.tr.kids) {
					if (k.go.active) queue.Enqueue(k.go);
				}
			}
			return null;
		}

		static GameObject Match(GameObject g, string[] parts, int i) {
			if (i == parts.Length) return g;
			foreach (Transform k in g.tr.kids) {
				if (!k.go.active || k.go.name != parts[i]) continue;
				GameObject hit = Match(k.go, parts, i + 1);
				if ((object)hit != null) return hit;
			}
			return null;
		}

		// ---- Instantiate ----

		// copies the hierarchy; component fields are copied (arrays and List<> as new ones) and
		// references into the copied hierarchy point to the copies
		internal static Object Clone(Object original, Vector3? position, Quaternion? rotation) {
			if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject src = original as GameObject;
			if ((object)src == null && original is Component) src = ((Component)original).go;
			if ((object)src == null) return original.CopyAsset();
			Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			List<Component> originals = new List<Component>();
			GameObject copy = CopyTree(src, null, map, originals);
			foreach (Component c in originals) CopyFields(c, (Component)map[c], map);
			copy.name = src.name + "(Clone)";
			copy.tr.lp = position ?? src.tr.position;
			copy.tr.lr = rotation ?? src.tr.rotation;
			foreach (Component c in copy.GetComponentsInChildren<Component>(true)) Added(c);
			return (Object)map[original];
		}

		static GameObject CopyTree(GameObject s, Transform parent, Dictionary<object, object> map, List<Component> originals) {
			GameObject d = new GameObject(s.name);
			d.tag = s.tag;
			d.layer = s.layer;
			d.active = s.active;
			d.tr.CopyFrom(s.tr);
			map[s] = d;
			map[s.tr] = d.tr;
			if ((object)parent != null) {
				d.tr.par = parent;
				parent.kids.Add(d.tr);
			}
			foreach (Component c in s.components) {
				if (c is Transform) continue;
				Component k = (Component)Activator.CreateInstance(c.GetType(), true);
				Attach(d, k);
				if (c is Behaviour) ((Behaviour)k).isEnabled = ((Behaviour)c).isEnabled;
				map[c] = k;
				originals.Add(c);
			}
			foreach (Transform t in s.tr.kids) CopyTree(t.go, d.tr, map, originals);
			return d;
		}

		// the game's fields as Unity serializes them (public, not [NonSerialized]); the stand-ins'
		// own components copy all their fields
		static void CopyFields(Component from, Component to, Dictionary<object, object> map) {
			for (Type t = from.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType) {
				bool own = t.Assembly == typeof(Player).Assembly;
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					if (f.IsInitOnly || !(own || Serialized(f))) continue;
					f.SetValue(to, Remap(f.GetValue(from), map));
				}
			}
		}

		static bool Serialized(FieldInfo f) {
			return f.IsPublic && !f.IsStatic && !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false);
		}

		static object Remap(object v, Dictionary<object, object> map) {
			if (v == null) return null;
			object m;
			if (v is Object) return map.TryGetValue(v, out m) ? m : v;
			if (v is Events.UnityEvent) return ((Events.UnityEvent)v).Copy(e => Remap(e, map));
			Array a = v as Array;
			if (a != null) {
				a = (Array)a.Clone();
				if (a.Rank == 1 && !a.GetType().GetElementType().IsValueType) {
					for (int i = 0; i < a.Length; i++) {
						object e = a.GetValue(i);
						if (e is Object && map.TryGetValue(e, out m)) a.SetValue(m, i);
					}
				}
				return a;
			}
			Type t = v.GetType();
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) {
				IList list = (IList)Activator.CreateInstance(t);
				foreach (object e in (IList)v) list.Add(e is Object && map.TryGetValue(e, out m) ? m : e);
				return list;
			}
			return v;
		}

		// ---- building and wiring ----

		static void Build(Action build, List<Component> list) {
			bool outer = built == null;
			if (outer) {
				built = new List<Component>();
				deferred = new List<Component>();
			}
			int start = built.Count;
			if (list != null) built.AddRange(list);
			List<Component> wired, waiting;
			try {
				if (build != null) build();
				WireAll(start);
			} finally {
				wired = built;
				waiting = deferred;
				if (outer) built = deferred = null;
			}
			if (!outer) return;
			foreach (Component c in wired) Sync(c);
			foreach (Component c in waiting) Sync(c);
		}

		// blank children made while wiring are wired too, three levels deep at most
		static void WireAll(int start) {
			Dictionary<Type, Component> ones = SceneComponents();
			Dictionary<Component, int> depth = new Dictionary<Component, int>(ReferenceEqualityComparer.Instance);
			for (int i = start; i < built.Count; i++) {
				Component c = built[i];
				int d;
				depth.TryGetValue(c, out d);
				if (c.destroyed || d >= 3) continue;
				int before = built.Count;
				WireOne(c, ones);
				for (int j = before; j < built.Count; j++) depth[built[j]] = d + 1;
			}
		}

		// for each public field of an engine-object type (or array / List<> of one) that is empty,
		// and each null one of a plain [Serializable] class
		static void WireOne(Component c, Dictionary<Type, Component> ones) {
			foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public)) {
				if (!Serialized(f)) continue;
				Type t = f.FieldType;
				object v = f.GetValue(c);
				if (typeof(Object).IsAssignableFrom(t)) {
					if (!(Object)v) f.SetValue(c, Blank(t, f.Name, c, ones));
					continue;
				}
				// a plain [Serializable] class of the game's is never null in a scene: a default one
				if (v == null && t.IsClass && !t.IsArray && !t.IsGenericType && t.Assembly != typeof(object).Assembly
					&& t.IsDefined(typeof(SerializableAttribute), false) && t.GetConstructor(Type.EmptyTypes) != null) {
					f.SetValue(c, Activator.CreateInstance(t));
					continue;
				}
				Type e = null;
				if (t.IsArray && t.GetArrayRank() == 1) e = t.GetElementType();
				else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) e = t.GetGenericArguments()[0];
				if (e == null || !typeof(Object).IsAssignableFrom(e)) continue;
				if (v != null && ((ICollection)v).Count > 0) continue;
				int n = typeof(Component).IsAssignableFrom(e) || e == typeof(GameObject) ? 12 : 144;
				IList items = t.IsArray ? (IList)Array.CreateInstance(e, n) : (IList)Activator.CreateInstance(t);
				for (int i = 0; i < n; i++) {
					Object b = Blank(e, f.Name + "_" + i, c, null);
					if (t.IsArray) items[i] = b; else items.Add(b);
				}
				f.SetValue(c, items);
			}
		}

		// a component: the scene's one of that exact type (ones), else a new child holding a new
		// one; GameObject/Transform: a new child; any other engine object: a new blank asset
		static Object Blank(Type t, string name, Component owner, Dictionary<Type, Component> ones) {
			if (t == typeof(GameObject)) return Child(owner, name);
			if (typeof(Transform).IsAssignableFrom(t)) return Child(owner, name).tr;
			if (typeof(Component).IsAssignableFrom(t)) {
				Component one;
				if (ones != null && ones.TryGetValue(t, out one) && (object)one != null) return one;
				if (t.IsAbstract) return null;
				return Child(owner, name).AddComponent(t);
			}
			if (t.IsAbstract || t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) == null) return null;
			Object a = (Object)Activator.CreateInstance(t, true);
			a.name = name;
			return a;
		}

		static GameObject Child(Component owner, string name) {
			GameObject g = new GameObject(name);
			g.tr.par = owner.go.tr;
			owner.go.tr.kids.Add(g.tr);
			return g;
		}

		// the components of the current scene's objects (inactive too) by exact type, taken before
		// wiring adds any: the component where a type has exactly one, else null
		static Dictionary<Type, Component> SceneComponents() {
			Dictionary<Type, Component> ones = new Dictionary<Type, Component>();
			foreach (GameObject g in objects) {
				if (g.destroyed || g.scene != scene) continue;
				foreach (Component c in g.components) {
					Type t = c.GetType();
					ones[t] = ones.ContainsKey(t) ? null : c;
				}
			}
			return ones;
		}

		// ---- messages and coroutines ----

		static void Message(string name) {
			foreach (MonoBehaviour b in behaviours.ToArray()) {
				if (b.live && b.started && !b.destroyed) Call(b, name, null);
			}
		}

		// calls a message method if the class declares one; exceptions are reported
		internal static object Call(MonoBehaviour b, string name, object[] args) {
			Type type = b.GetType();
			(Type, string) key = (type, name);
			MethodInfo m;
			if (!messages.TryGetValue(key, out m)) {
				int count = args == null ? 0 : args.Length;
				for (Type t = type; m == null && t != typeof(MonoBehaviour); t = t.BaseType) {
					foreach (MethodInfo mi in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
						if (mi.Name == name && mi.GetParameters().Length == count) m = mi;
					}
				}
				messages[key] = m;
			}
			if (m == null) return null;
			try {
				return m.Invoke(b, BindingFlags.DoNotWrapExceptions, null, args, null);
			} catch (Exception e) {
				Report(e);
				return null;
			}
		}

		internal static void Report(Exception e) {
			ExceptionCount++;
			Console.Error.WriteLine(e);
		}

		internal static Coroutine StartCoroutine(MonoBehaviour b, IEnumerator routine) {
			if (routine == null) throw new NullReferenceException("routine is null");
			if (!b.go.activeInHierarchy) {
				Console.Error.WriteLine("Coroutine couldn't be started because the the game object '" + b.name + "' is inactive!");
				return null;
			}
			Coroutine co = new Coroutine(b, routine);
			b.routines.Add(co);
			routines.Add(co);
			Step(co);
			return co;
		}

		internal static void StopCoroutines(MonoBehaviour b) {
			foreach (Coroutine co in b.routines) co.done = true;
			b.routines.Clear();
		}

		// in the coroutine phase those waiting for a frame, time, another coroutine or a load;
		// at the end of the frame those waiting for it
		static void RunCoroutines() {
			foreach (Coroutine co in routines.ToArray()) {
				if (co.done || co.endOfFrame != atEndOfFrame || frame < co.frame) continue;
				if (co.until > clock + 1e-6) continue;
				if (co.other != null && !co.other.done) continue;
				if (co.operation != null && !co.operation.isDone) continue;
				Step(co);
			}
		}

		static void Step(Coroutine co) {
			while (true) {
				IEnumerator top = co.stack.Peek();
				bool more;
				try {
					more = top.MoveNext();
				} catch (Exception e) {
					Report(e);
					Finish(co);
					return;
				}
				if (co.done) return;
				if (!more) {
					co.stack.Pop();
					if (co.stack.Count == 0) {
						Finish(co);
						return;
					}
					continue;
				}
				object y = top.Current;
				if (y is IEnumerator) {
					co.stack.Push((IEnumerator)y);
					continue;
				}
				co.frame = frame + 1;
				co.endOfFrame = false;
				co.until = 0;
				co.other = y as Coroutine;
				co.operation = y as AsyncOperation;
				if (y is WaitForSeconds) co.until = clock + ((WaitForSeconds)y).seconds;
				if (y is WaitForEndOfFrame) {
					co.endOfFrame = true;
					if (!atEndOfFrame) co.frame = frame;
				}
				return;
			}
		}

		static void Finish(Coroutine co) {
			co.done = true;
			co.owner.routines.Remove(co);
		}

		// ---- scene loads, quit ----

		internal static AsyncOperation LoadAsync(string name) {
			if (name == null || !scenes.ContainsKey(name)) throw new ArgumentException("Scene '" + name + "' is not registered");
			AsyncOperation op = new AsyncOperation();
			op.scene = name;
			loads.Add(op);
			return op;
		}

		internal static void Quit() {
			QuitRequested = true;
			foreach (MonoBehaviour b in behaviours.ToArray()) {
				if (b.live && !b.destroyed) Call(b, "OnApplicationPause", new object[] { true });
			}
			foreach (MonoBehaviour b in behaviours.ToArray()) {
				if (b.live && !b.destroyed) Call(b, "OnApplicationQuit", null);
			}
		}
	}
}
