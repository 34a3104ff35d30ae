/*
 * Stand-in for Unity's legacy Animation: nothing moves, but it keeps which clip plays and fires
 * the clip's events. A played clip counts as playing for its length (1 s unless set) at its speed,
 * on the scaled clock (Time.time), until it ends or another clip is played or crossfaded to, or
 * Stop is called. Clips are known by name and made on first use; Play() plays the clip named "".
 * The default clip (clip) plays from its start whenever the component becomes active and enabled
 * (Play Automatically). Each frame after Update (Player.Frame), an active and enabled Animation
 * sends each event (time, functionName) that its playing clip passed since the last frame to all
 * the components of its object, as SendMessage does.
 */
using System.Collections.Generic;

namespace UnityEngine
{
	public class AnimationEvent
	{
		public float time;
		public string functionName = "";
	}

	public class AnimationClip : Object
	{
		internal readonly List<AnimationEvent> events = new List<AnimationEvent>();

		// kept in time order
		public void AddEvent(AnimationEvent evt) { events.Insert(events.FindLastIndex(e => e.time <= evt.time) + 1, evt); }
	}

	public class AnimationState
	{
		public float length = 1f;
		public float speed = 1f;

		internal bool on;
		internal float start;
		internal float passed;	// the clip time up to which its events were sent

		public AnimationClip clip { get; internal set; }

		internal bool Running
		{
			get { return on && (speed <= 0f || (Time.time - start) * speed < length); }
		}
	}

	public class Animation : Behaviour
	{
		// the Animations that played a clip, whose events Advance sends
		static readonly List<Animation> played = new List<Animation>();

		// each copy of the component gets its own clips
		readonly Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();

		public AnimationClip clip { get; set; }

		public AnimationState this[string name]
		{
			get
			{
				AnimationState s;
				if (!states.TryGetValue(name, out s)) {
					s = new AnimationState();
					s.clip = new AnimationClip { name = name };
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
				p.passed = -1f;
			}
			if (!played.Contains(this))
				played.Add(this);
			return true;
		}

		public void CrossFade(string name) { Play(name); }

		public void CrossFade(string name, float fadeLength) { Play(name); }

		public void Rewind()
		{
			foreach (AnimationState s in states.Values) {
				s.start = Time.time;
				s.passed = -1f;
			}
		}

		public void Stop()
		{
			foreach (AnimationState s in states.Values)
				s.on = false;
		}

		// Player.Sync, when the component becomes active and enabled
		internal void PlayAutomatically()
		{
			if (clip == null) return;
			Stop();
			Play(clip.name);
		}

		// Player.Frame, after Update: the events that the playing clips passed since the last frame
		// (none while the component is inactive or disabled)
		internal static void Advance()
		{
			played.RemoveAll(a => a.destroyed);
			foreach (Animation a in played.ToArray()) {
				foreach (AnimationState s in new List<AnimationState>(a.states.Values)) {
					if (!s.on) continue;
					float from = s.passed, to = System.Math.Min((Time.time - s.start) * s.speed, s.length);
					s.passed = to;
					foreach (AnimationEvent e in s.clip.events.FindAll(e => e.time > from && e.time <= to))
						foreach (Component c in a.go.components.ToArray())
							if (c is MonoBehaviour && a.live && s.on) Player.Call((MonoBehaviour)c, e.functionName, null);
				}
			}
		}
	}
}
