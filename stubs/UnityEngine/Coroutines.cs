/*
 * Stand-in for the coroutine yields: WaitForSeconds (scaled time), WaitForEndOfFrame,
 * WaitForFixedUpdate (next frame), Coroutine (a running coroutine; yielding it waits for its
 * end), AsyncOperation (a scene load, Application.LoadLevelAsync) and WWW (reads a local file at
 * once; yielding it waits one frame). Player steps them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine {

	public class YieldInstruction {
	}

	public sealed class WaitForSeconds : YieldInstruction {

		internal float seconds;

		public WaitForSeconds(float seconds) {
			this.seconds = seconds;
		}
	}

	public sealed class WaitForEndOfFrame : YieldInstruction {
	}

	public sealed class WaitForFixedUpdate : YieldInstruction {
	}

	public sealed class Coroutine : YieldInstruction {

		internal MonoBehaviour owner;
		internal Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal bool done;
		// what it waits for: the frame it may run again in, and one of these
		internal int frame;
		internal bool endOfFrame;
		internal double until;
		internal Coroutine other;
		internal AsyncOperation operation;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine) {
			this.owner = owner;
			stack.Push(routine);
		}
	}

	public class AsyncOperation : YieldInstruction {

		internal string scene;

		public bool isDone { get; internal set; }
		public float progress { get; internal set; }
	}

	public class WWW : IDisposable {

		// only local files ("file://" or a plain path); anything else reads as "" with an error
		public WWW(string url) {
			string path = url.StartsWith("file://") ? url.Substring(7) : url;
			try {
				text = File.ReadAllText(path);
			} catch (Exception e) {
				text = "";
				error = e.Message;
			}
		}

		public string text { get; private set; }

		// null when the file was read
		public string error { get; private set; }

		public void Dispose() { }
	}
}
