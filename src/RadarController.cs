/*
 * Turns on radar phase objects cumulatively from the stored radar_fase value. "0" hides all three,
 * "1" to "3" show that many, and "3" also calls CheckQuest for quest 56. Any other value leaves
 * the objects as they are.
 */
using UnityEngine;
using System.Collections;

public class RadarController : MonoBehaviour
{
	public GameObject fase1;
	public GameObject fase2;
	public GameObject fase3;

	public void updateRadar ()
	{
		StartCoroutine (setStateWait ());
	}

	public void OnEnable ()
	{
		setState ();
	}

	/// <summary>
	/// updateRadar reads the value half a second later, while OnEnable reads it at once.
	/// </summary>
	IEnumerator setStateWait ()
	{
		yield return new WaitForSeconds (0.5f);
		setState ();
	}

	private void setState ()
	{
		string radar_fase = AppPlayerPrefs.getValue ("radar_fase", AppPlayerPrefs.PARAM_TYPE.INT);
		if (radar_fase == "0") {
			fase1.SetActive (false);
			fase2.SetActive (false);
			fase3.SetActive (false);
		} else if (radar_fase == "1") {
			fase1.SetActive (true);
			fase2.SetActive (false);
			fase3.SetActive (false);
		} else if (radar_fase == "2") {
			fase1.SetActive (true);
			fase2.SetActive (true);
			fase3.SetActive (false);
		} else if (radar_fase == "3") {
			fase1.SetActive (true);
			fase2.SetActive (true);
			fase3.SetActive (true);
			QuestActivity.getInstance ().CheckQuest (56, false, false);
		}
	}
}
