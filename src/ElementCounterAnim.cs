/*
 * Plays a brief on-screen counter: it shows a current amount, slides a change value toward it,
 * adds the two, pulses the total and fades out. showCounter fills the texts and icon, then starts
 * the coroutine. b_showing stays true from that call until the coroutine finishes, so other code
 * can poll it. Fading goes through the CanvasGroup fetched in Awake, with LeanTween driving
 * setAlpha.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ElementCounterAnim : MonoBehaviour {

	public Text value;
	public Text change_value;

	public Image icon;
	public GameObject icon_background;
	CanvasGroup canvas_group;
	public bool b_showing = false;

	// Use this for initialization
	void Awake () {

		canvas_group = GetComponent<CanvasGroup> ();

		// Texts and icon background start hidden, so nothing shows until showCounter runs.
		value.gameObject.SetActive (false);
		change_value.gameObject.SetActive (false);
		icon_background.SetActive (false);
	}

	public void showCounter(string key, int quantity, int quantity_to_add,Sprite sprite){
		
		b_showing = true;
		value.text = quantity.ToString ();
		change_value.text = quantity_to_add.ToString ();
		icon.sprite = sprite;

		// Positive changes get a leading plus, e.g. 3 becomes "+3"; zero and negatives stay as
		// ToString gives them, e.g. "-2".
		if (quantity_to_add > 0) {
			change_value.text = "+" + quantity_to_add.ToString ();	
		}

		StartCoroutine (showCounterAnimation ());
	}



	/// <summary>
	/// Timing is a 0.3 s fade-in, a 0.5 s slide, then the sum, a 1 s hold during a 0.2 s ping-pong
	/// scale, and a 0.3 s fade-out, about 2.1 s in all, measured in scaled time.
	/// </summary>
	IEnumerator showCounterAnimation(){
		canvas_group.alpha = 0;
		LeanTween.value (gameObject, setAlpha, 0, 1, 0.3f);
		value.gameObject.SetActive (true);
		icon_background.SetActive (true);

		yield return new WaitForSeconds (0.3f);

		// MUESTRO EL PLUS

		 
		change_value.gameObject.SetActive (true);
		// int.Parse accepts the leading plus, so "+3" reads as 3. A gain slides the text up from y
		// -100 to -65; a loss or zero slides it down from -65 to -100.
		if (int.Parse (change_value.text) > 0) {
			change_value.GetComponent<RectTransform> ().localPosition = new Vector2 (20, -100);	
			LeanTween.move (change_value.GetComponent<RectTransform> (), new Vector2 (20, -65), 0.5f).setEase(LeanTweenType.easeInSine);
		} else {
			change_value.GetComponent<RectTransform> ().localPosition = new Vector2 (20, -65);	
			LeanTween.move (change_value.GetComponent<RectTransform> (), new Vector2 (20, -100), 0.5f).setEase(LeanTweenType.easeInSine);
		}
		 
		// After the slide, the shown total becomes value plus change, e.g. "5" and "+3" give "8".
		yield return new WaitForSeconds (0.5f);

		// SUMO

		value.text = (int.Parse(value.text) + int.Parse(change_value.text)).ToString();
		change_value.gameObject.SetActive (false);

		LeanTween.scale (value.gameObject, new Vector3 (1.1f, 1.1f, 1.1f), 0.2f).setLoopPingPong().setLoopCount(2);

		yield return new WaitForSeconds (1f);
		LeanTween.value (gameObject, setAlpha, 1, 0, 0.3f);
		yield return new WaitForSeconds (0.3f);
		value.gameObject.SetActive (false);
		icon_background.SetActive (false);
		// Cleared only after the fade-out, so a new counter can be queued once this reads false.
		b_showing = false;
	}

	void setAlpha(float val){
		canvas_group.alpha = val;
	}

}
