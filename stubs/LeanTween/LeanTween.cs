/*
 * Stand-in for the LeanTween tweening package: the static entry points that the game calls.
 * Each call makes an LTDescr and hands it to one hidden runner object (created on first use and
 * kept across scene loads) whose Update moves every tween on by the engine's scaled
 * Time.deltaTime, so tweens pause when Time.timeScale is 0.
 */
using System;
using UnityEngine;

public static class LeanTween
{
	static LeanTweenRunner runner;
	static int lastId;

	/// <summary>
	/// Calls onUpdate every frame with a value going from 'from' to 'to' over 'time' seconds, and
	/// with 'to' itself at the end.
	/// </summary>
	public static LTDescr value(GameObject gameObject, Action<float> onUpdate, float from, float to, float time)
	{
		LTDescr tween = new LTDescr(gameObject, time);
		tween.onRatio = delegate(float r) { onUpdate(from + (to - from) * r); };
		return Add(tween);
	}

	/// <summary>Moves a UI element's anchored position to 'to'.</summary>
	public static LTDescr move(RectTransform rectTransform, Vector3 to, float time)
	{
		LTDescr tween = new LTDescr(rectTransform, time);
		Vector3 from = Vector3.zero;
		tween.onBegin = delegate { from = rectTransform.anchoredPosition3D; };
		tween.onRatio = delegate(float r) { rectTransform.anchoredPosition3D = from + (to - from) * r; };
		return Add(tween);
	}

	/// <summary>Moves a GameObject's world position to 'to'.</summary>
	public static LTDescr move(GameObject gameObject, Vector3 to, float time)
	{
		LTDescr tween = new LTDescr(gameObject, time);
		Vector3 from = Vector3.zero;
		tween.onBegin = delegate { from = gameObject.transform.position; };
		tween.onRatio = delegate(float r) { gameObject.transform.position = from + (to - from) * r; };
		return Add(tween);
	}

	/// <summary>Moves only the y of a UI element's anchored position to 'to'.</summary>
	public static LTDescr moveY(RectTransform rectTransform, float to, float time)
	{
		LTDescr tween = new LTDescr(rectTransform, time);
		float from = 0f;
		tween.onBegin = delegate { from = rectTransform.anchoredPosition3D.y; };
		tween.onRatio = delegate(float r) {
			Vector3 p = rectTransform.anchoredPosition3D;
			rectTransform.anchoredPosition3D = new Vector3(p.x, from + (to - from) * r, p.z);
		};
		return Add(tween);
	}

	/// <summary>Scales a GameObject's local scale to 'to'.</summary>
	public static LTDescr scale(GameObject gameObject, Vector3 to, float time)
	{
		LTDescr tween = new LTDescr(gameObject, time);
		Vector3 from = Vector3.zero;
		tween.onBegin = delegate { from = gameObject.transform.localScale; };
		tween.onRatio = delegate(float r) { gameObject.transform.localScale = from + (to - from) * r; };
		return Add(tween);
	}

	/// <summary>Turns a GameObject by 'degrees' about the local 'axis'.</summary>
	public static LTDescr rotateAround(GameObject gameObject, Vector3 axis, float degrees, float time)
	{
		LTDescr tween = new LTDescr(gameObject, time);
		Quaternion from = Quaternion.identity;
		Vector3 unit = axis.normalized;
		tween.onBegin = delegate { from = gameObject.transform.localRotation; };
		tween.onRatio = delegate(float r) {
			double half = degrees * r * Math.PI / 360.0;
			float s = (float)Math.Sin(half);
			Quaternion turn = new Quaternion(unit.x * s, unit.y * s, unit.z * s, (float)Math.Cos(half));
			gameObject.transform.localRotation = from * turn;
		};
		return Add(tween);
	}

	/// <summary>Stops the tween with that uniqueId at once; an unknown id does nothing.</summary>
	public static void cancel(int uniqueId)
	{
		if (runner != null) {
			runner.Cancel(uniqueId);
		}
	}

	static LTDescr Add(LTDescr tween)
	{
		if (runner == null) {
			GameObject go = new GameObject("~LeanTween");
			UnityEngine.Object.DontDestroyOnLoad(go);
			runner = go.AddComponent<LeanTweenRunner>();
		}
		lastId++;
		tween.uniqueId = lastId;
		runner.Add(tween);
		return tween;
	}
}
