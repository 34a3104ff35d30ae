/*
 * Stand-in for Input, Touch, TouchPhase and KeyCode. Player.Tap / Player.Touches queue the
 * touches of coming frames; each frame takes the next entry and drops it at its end. The mouse
 * follows the first touch, as on a phone: Began = button down, Ended = button up.
 */
using System;
using System.Collections.Generic;

namespace UnityEngine {

	public enum KeyCode {
		RightArrow = 275,
		LeftArrow = 276
	}

	public enum TouchPhase {
		Began,
		Moved,
		Ended
	}

	public struct Touch {
		public int fingerId;
		public Vector2 position;
		public Vector2 deltaPosition;
		public TouchPhase phase;
	}

	public static class Input {

		static readonly Queue<KeyValuePair<Touch[], Collider>> queue = new Queue<KeyValuePair<Touch[], Collider>>();
		static Touch[] touches = new Touch[0];
		static Vector3 mouse;
		// what Physics.Raycast hits in this frame
		internal static Collider target;

		public static Vector3 mousePosition {
			get { return mouse; }
		}

		public static int touchCount {
			get { return touches.Length; }
		}

		public static Touch GetTouch(int index) {
			if (index < 0 || index >= touches.Length) throw new ArgumentException("Index out of bounds.");
			return touches[index];
		}

		// no keyboard here
		public static bool GetKey(KeyCode key) {
			return false;
		}

		public static bool GetMouseButton(int button) {
			return button == 0 && touches.Length > 0 && touches[0].phase != TouchPhase.Ended;
		}

		public static bool GetMouseButtonDown(int button) {
			return button == 0 && touches.Length > 0 && touches[0].phase == TouchPhase.Began;
		}

		public static bool GetMouseButtonUp(int button) {
			return button == 0 && touches.Length > 0 && touches[0].phase == TouchPhase.Ended;
		}

		internal static void Push(Touch[] t, Collider hit) {
			queue.Enqueue(new KeyValuePair<Touch[], Collider>(t ?? new Touch[0], hit));
		}

		internal static void Next() {
			if (queue.Count == 0) return;
			KeyValuePair<Touch[], Collider> e = queue.Dequeue();
			touches = e.Key;
			target = e.Value;
			if (touches.Length > 0) mouse = new Vector3(touches[0].position.x, touches[0].position.y, 0f);
		}

		internal static void Clear() {
			touches = new Touch[0];
			target = null;
		}

		internal static void Reset() {
			queue.Clear();
			Clear();
			mouse = Vector3.zero;
		}
	}
}
