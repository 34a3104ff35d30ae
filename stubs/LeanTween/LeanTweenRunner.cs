/*
 * Stand-in part of LeanTween: the component on the hidden runner object. Each Update moves every
 * live tween on by Time.deltaTime and drops those that finished, were cancelled, or whose owner
 * object was destroyed. Tweens added while it runs start on its next Update.
 */
using System.Collections.Generic;
using UnityEngine;

public class LeanTweenRunner : MonoBehaviour
{
	List<LTDescr> tweens = new List<LTDescr>();
	List<LTDescr> added = new List<LTDescr>();

	internal void Add(LTDescr tween)
	{
		added.Add(tween);
	}

	internal void Cancel(int uniqueId)
	{
		foreach (LTDescr tween in tweens) {
			if (tween.uniqueId == uniqueId) {
				tween.cancelled = true;
			}
		}
		added.RemoveAll(t => t.uniqueId == uniqueId);
	}

	void Update()
	{
		tweens.AddRange(added);
		added.Clear();
		float dt = Time.deltaTime;
		for (int i = 0; i < tweens.Count; i++) {
			LTDescr tween = tweens[i];
			if (tween.cancelled || tween.owner == null) {
				continue;
			}
			if (!tween.Advance(dt)) {
				tween.cancelled = true;
			}
		}
		tweens.RemoveAll(t => t.cancelled || t.owner == null);
	}
}
