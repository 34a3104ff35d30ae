/*
 * Stand-in for Unity's legacy Animation: nothing moves, but it keeps which clip plays. A played
 * clip counts as playing for its length (1 s unless set) at its speed, on the scaled clock
 * (Time.time), until it ends or another clip is played or crossfaded to, or Stop is called.
 * Clips are known by name and made on first use; Play() plays the clip named "".
 */
using System.Collections.Generic;

namespace UnityEngine
{
	public class AnimationState
	{
		public float length = 1f;
		public float speed = 1f;

		internal bool on;
		internal float start;

		internal bool Running
		{
			get { return on && (speed <= 0f || (Time.time - start) * speed < length); }
		}
	}

	public class Animation : Behaviour
	{
		// each copy of the component gets its own clips
		readonly Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();

		public AnimationState this[string name]
		{
			get
			{
				AnimationState s;
				if (!states.TryGetValue(name, out s)) {
					s = new AnimationState();
					states[name] = s;
				}
				return s;
			}
		}

		public bool isPlaying
		{
			get
			{
				foreach (AnimationState s in states.Values)
					if (s.Running)
						return true;
				return false;
			}
		}

		public bool IsPlaying(string name)
		{
			AnimationState s;
			return states.TryGetValue(name, out s) && s.Running;
		}

		public bool Play() { return Play(""); }

		// stops the other clips; a clip that is already playing goes on from where it is
		public bool Play(string name)
		{
			AnimationState p = this[name];
			foreach (AnimationState s in states.Values)
				if (s != p)
					s.on = false;
			if (!p.Running) {
				p.on = true;
				p.start = Time.time;
			}
			return true;
		}

		public void CrossFade(string name) { Play(name); }

		public void CrossFade(string name, float fadeLength) { Play(name); }

		public void Rewind()
		{
			foreach (AnimationState s in states.Values)
				s.start = Time.time;
		}

		public void Stop()
		{
			foreach (AnimationState s in states.Values)
				s.on = false;
		}
	}
}
