/*
 * Stand-in for the LeanTween tween description that every LeanTween call returns. The set*
 * methods change the running tween and return it, so calls chain. Advance is the runner's step.
 */
using System;

public class LTDescr
{
	/// <summary>The id that LeanTween.cancel takes; the first tween gets 1, so 0 is never one.</summary>
	public int uniqueId;

	// The tween ends early when this owner is destroyed.
	internal UnityEngine.Object owner;
	internal Action onBegin;
	internal Action<float> onRatio;
	internal bool cancelled;

	float time;
	float delay;
	float passed;
	bool begun;
	LeanTweenType ease = LeanTweenType.linear;
	bool pingPong;
	// Legs still to run after the current one; -1 runs for ever. A ping-pong round trip is two
	// legs.
	int legsLeft;
	bool backwards;

	internal LTDescr(UnityEngine.Object owner, float time)
	{
		this.owner = owner;
		this.time = time;
	}

	public LTDescr setEase(LeanTweenType easeType)
	{
		ease = easeType;
		return this;
	}

	/// <summary>Waits this many seconds before the first leg starts.</summary>
	public LTDescr setDelay(float delay)
	{
		this.delay = delay;
		return this;
	}

	/// <summary>Goes to the end value and back, for ever unless setLoopCount limits it.</summary>
	public LTDescr setLoopPingPong()
	{
		pingPong = true;
		legsLeft = -1;
		return this;
	}

	/// <summary>Runs this many loops in all: round trips when ping-pong, restarts otherwise.</summary>
	public LTDescr setLoopCount(int loops)
	{
		legsLeft = loops < 0 ? -1 : (pingPong ? loops * 2 : loops) - 1;
		return this;
	}

	/// <summary>Runs the tween this many times from the start; -1 repeats for ever.</summary>
	public LTDescr setRepeat(int repeat)
	{
		pingPong = false;
		legsLeft = repeat < 0 ? -1 : repeat - 1;
		return this;
	}

	/// <summary>Moves the tween on by dt seconds; false once it has finished.</summary>
	internal bool Advance(float dt)
	{
		if (delay > 0f) {
			delay -= dt;
			if (delay > 0f) {
				return true;
			}
			dt = -delay;
			delay = 0f;
		}
		if (!begun) {
			begun = true;
			if (onBegin != null) {
				onBegin();
			}
		}
		passed += dt;
		while (passed >= time) {
			// The leg is over: its exact end value is applied before the next leg or the end.
			onRatio(backwards ? 0f : 1f);
			if (cancelled || owner == null) {
				return false;
			}
			if (legsLeft == 0) {
				return false;
			}
			if (legsLeft > 0) {
				legsLeft--;
			}
			passed = time > 0f ? passed - time : 0f;
			if (pingPong) {
				backwards = !backwards;
			}
			if (time <= 0f) {
				// A zero-length loop would never end inside one frame.
				return true;
			}
		}
		float t = passed / time;
		onRatio(Eased(backwards ? 1f - t : t));
		return true;
	}

	float Eased(float t)
	{
		switch (ease) {
		case LeanTweenType.easeInSine:
			return 1f - (float)Math.Cos(t * Math.PI / 2.0);
		case LeanTweenType.easeOutSine:
			return (float)Math.Sin(t * Math.PI / 2.0);
		case LeanTweenType.easeInOutSine:
			return (float)(1.0 - Math.Cos(t * Math.PI)) / 2f;
		case LeanTweenType.easeInOutQuad:
			return t < 0.5f ? 2f * t * t : 1f - 2f * (1f - t) * (1f - t);
		case LeanTweenType.easeOutQuart:
			return 1f - (float)Math.Pow(1f - t, 4);
		case LeanTweenType.easeSpring:
			// Overshoots the end (about 20% past it) and settles back, reaching exactly 1 at t = 1.
			return 1f - (float)(Math.Pow(1f - t, 3) * Math.Cos(2.5 * Math.PI * t));
		default:
			return t;
		}
	}
}
