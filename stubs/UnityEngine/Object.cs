/*
 * Stand-in for UnityEngine.Object (no Unity here): the base of every engine object and asset.
 * A destroyed object compares equal to null and converts to false. Destroy takes effect at the end
 * of the frame (or t seconds later); Instantiate deep-copies a GameObject with its children and
 * components (Player.Clone).
 */
using System;

namespace UnityEngine {

	public class Object {

		string objectName;
		internal bool destroyed;

		// a component's name is its GameObject's name
		public string name {
			get {
				Component c = this as Component;
				return c != null && (object)c.go != null ? c.go.name : objectName;
			}
			set {
				Component c = this as Component;
				if (c != null && (object)c.go != null) c.go.name = value; else objectName = value;
			}
		}

		public static void Destroy(Object obj) {
			Destroy(obj, 0f);
		}

		public static void Destroy(Object obj, float t) {
			if (obj) Player.MarkDestroy(obj, t);
		}

		public static void DestroyImmediate(Object obj) {
			if (obj) Player.DestroyNow(obj);
		}

		public static void DontDestroyOnLoad(Object obj) {
			GameObject g = obj as GameObject;
			if ((object)g == null && obj is Component) g = ((Component)obj).go;
			if (g) g.keep = true;
		}

		public static T Instantiate<T>(T original) where T : Object {
			return (T)Player.Clone(original, null, null);
		}

		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object {
			return (T)Player.Clone(original, position, rotation);
		}

		internal Object CopyAsset() {
			Object o = (Object)MemberwiseClone();
			o.objectName = objectName + "(Clone)";
			return o;
		}

		static bool Alive(Object o) {
			return (object)o != null && !o.destroyed;
		}

		public static bool operator ==(Object a, Object b) {
			if ((object)a == null) return !Alive(b);
			if ((object)b == null) return !Alive(a);
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) {
			return !(a == b);
		}

		public static implicit operator bool(Object o) {
			return Alive(o);
		}
	}
}
