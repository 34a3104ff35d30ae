/*
 * Resets a RectTransform so it fills its parent exactly: no rotation, unit scale, centered pivot,
 * anchors spread to the parent's corners, and zero position and edge offsets.
 */
using System;
using UnityEngine;
using Object = UnityEngine.Object;

namespace CodeStage.AdvancedFPSCounter
{
	internal class UIUtils
	{
		internal static void ResetRectTransform(RectTransform rectTransform)
		{
			rectTransform.localRotation = Quaternion.identity;
			rectTransform.localScale = Vector3.one;
			rectTransform.pivot = new Vector2(0.5f, 0.5f);
			rectTransform.anchorMin = Vector2.zero;
			rectTransform.anchorMax = Vector2.one;
			rectTransform.anchoredPosition3D = Vector3.zero;
			rectTransform.offsetMin = Vector2.zero;
			rectTransform.offsetMax = Vector2.zero;
		}
	}
}
