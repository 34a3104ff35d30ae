/*
 * Shows one unlock notification at a time. A panel slides in with a localized message and an icon,
 * chosen by whether the key is a tool, a structure or another item, stays for two seconds, then
 * slides back. Calls to showNotify queue behind the shared b_notify flag.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class NotifyController : MonoBehaviour
{
	public Image icon;
	public Text notify_text;
	public RectTransform notify_panel;
	private Vector2 orig_position;
	private Vector2 dest_position = new Vector2 (25f, -100f);

	/// <summary>
	/// hideNotify sets this before its first yield, so a second waiter resuming in the same frame
	/// still sees it set and keeps waiting.
	/// </summary>
	private bool b_notify;

	void Awake ()
	{
		orig_position = new Vector2 (350f, -100f);
		notify_panel.anchoredPosition = orig_position;
	}

	public void showNotify (string key)
	{
		StartCoroutine (waitForNotify (key));
	}

	IEnumerator waitForNotify (string key)
	{
		while (b_notify) {
			yield return new WaitForEndOfFrame ();
		}
		StartCoroutine (hideNotify (key));
	}

	IEnumerator hideNotify (string key)
	{
		b_notify = true;
		SoundManagerActivity.getInstance ().PlaySound (SoundManagerActivity.impact, 0f, false, 0.5f);
		if (System.Enum.IsDefined (typeof(Params.Tool), key)) {
			notify_text.text = Language.Get ("unlock_tool", "General");
			// The icon name uses the next level: a stored level "2" gives key + "-3". int.Parse
			// throws if the stored value is not an integer.
			int tool_level = int.Parse (AppPlayerPrefs.getValue (key + "_LV", AppPlayerPrefs.PARAM_TYPE.INT)) + 1;
			icon.sprite = MainActivity.getInstance ().Main_GUI.getToolIcon (key + "-" + tool_level.ToString ());
		} else if (System.Enum.IsDefined (typeof(Params.Structure), key)) {
			notify_text.text = Language.Get ("unlock_structure", "General");
			icon.sprite = MainActivity.getInstance ().Main_GUI.getStructureIcon (key);
		} else {
			if (key == "LANTERN") {
				notify_text.text = Language.Get ("unlock_tool", "General");
			} else {
				notify_text.text = Language.Get ("unlock_recipe", "General");
			}
			icon.sprite = MainActivity.getInstance ().Main_GUI.getItemIcon (key);
		}
		notify_panel.anchoredPosition = orig_position;
		LeanTween.move (notify_panel, dest_position, 0.7f).setEase (LeanTweenType.easeInOutQuad);
		yield return new WaitForSeconds (2f);
		LeanTween.move (notify_panel, orig_position, 0.5f).setEase (LeanTweenType.easeInOutQuad);
		// Both tweens finish inside these waits, so each notification holds off the next for three
		// seconds in all.
		yield return new WaitForSeconds (1f);
		b_notify = false;
	}
}
