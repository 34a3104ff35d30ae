/*
 * Stand-in for Input, Touch, TouchPhase and KeyCode. Player.Tap / Player.Touches queue the
 * touches of coming frames; each frame takes the next entry and drops it at its end. The mouse
 * follows the first touch, as on a phone: Began = button down, Ended = button up; a right click
 * (button 1) moves the mouse the same way and makes no touch. Keys are down while Player.Hold
 * holds them.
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

		static readonly Queue<(Touch[], Collider, int)> queue = new Queue<(Touch[], Collider, int)>();
		static Touch[] touches = new Touch[0];
		// the mouse button of this frame's touches
		static int mouseButton;
		internal static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
		static Vector3 mouse;
		// what Physics.Raycast hits in this frame
		internal static Collider target;

		public static Vector3 mousePosition {
			get { return mouse; }
		}

		public static int touchCount {
			get { return mouseButton == 0 ? touches.Length : 0; }
		}

		public static Touch GetTouch(int index) {
			if (index < 0 || index >= touchCount) throw new ArgumentException("Index out of bounds.");
			return touches[index];
		}

		public static bool GetKey(KeyCode key) {
			return held.Contains(key);
		}

		public static bool GetMouseButton(int button) {
			return button == mouseButton && touches.Length > 0 && touches[0].phase != TouchPhase.Ended;
		}

		public static bool GetMouseButtonDown(int button) {
			return button == mouseButton && touches.Length > 0 && touches[0].phase == TouchPhase.Began;
		}

		public static bool GetMouseButtonUp(int button) {
			return button == mouseButton && touches.Length > 0 && touches[0].phase == TouchPhase.Ended;
		}

		internal static void Push(Touch[] t, Collider hit, int button) {
			queue.Enqueue((t ?? new Touch[0], hit, button));
		}

		internal static void Next() {
			if (queue.Count == 0) return;
			(Touch[], Collider, int) e = queue.Dequeue();
			touches = e.Item1;
			target = e.Item2;
			mouseButton = e.Item3;
			if (touches.Length > 0) mouse = new Vector3(touches[0].position.x, touches[0].position.y, 0f);
		}

		internal static void Clear() {
			touches = new Touch[0];
			target = null;
			mouseButton = 0;
		}

		internal static void Reset() {
			queue.Clear();
			Clear();
			held.Clear();
			mouse = Vector3.zero;
		}
	}
}
