/*
 * Counts down one mine's extraction. MineWait reads the saved elapsed seconds, adds the scenario's
 * time_passed, and ticks once a second, saving progress each tick until the target time is
 * reached. It then raises the ready flag and the alert. StartExtraction stores a choice and resets
 * the clock before restarting the countdown, and endExtraction resets the choice to none.
 */
using UnityEngine.UI;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class MineController : MonoBehaviour {
	public GameObject canvas;
	public GameObject alert;
	int current_mine_time;
	public bool b_mine_ready;
	public Text counter_time;
	public Image icon;


	public int current_mine_id;

	public void Start(){
		current_mine_id = MainActivity.getInstance ().Mine_GUI.current_mine;
		StartCoroutine(MineWait());
	}

	public void StartExtraction(int id_extraction){
		// The id is saved one-based, so 0 means no extraction; MineWait subtracts 1 when it
		// indexes the material lists.
		AppPlayerPrefs.recordValue("mine_" + MainActivity.getInstance().Mine_GUI.current_mine.ToString () + "_id_extraction",(id_extraction + 1).ToString(),AppPlayerPrefs.PARAM_TYPE.INT);
		AppPlayerPrefs.recordValue("mine_" + MainActivity.getInstance().Mine_GUI.current_mine.ToString () + "_time","0",AppPlayerPrefs.PARAM_TYPE.INT);
		StartCoroutine(MineWait(true));
	}

	IEnumerator MineWait(bool b_extraction = false){
		alert.SetActive (false);
		counter_time.gameObject.SetActive (true);
		b_mine_ready = false;
		counter_time.text = string.Empty;

		yield return new WaitForEndOfFrame ();
		MainActivity.getInstance ().Mine_GUI.UpdateMaterials ();
		current_mine_time = int.Parse(AppPlayerPrefs.getValue("mine_" + current_mine_id.ToString () + "_time",AppPlayerPrefs.PARAM_TYPE.INT));

		var time_passed = MainActivity.getInstance().scenario_manager.time_passed;
		// A freshly started extraction ignores scenario time, so its clock starts from zero.
		if (b_extraction) { time_passed = 0; }

		current_mine_time = current_mine_time + time_passed;
		int extraction_id = int.Parse(AppPlayerPrefs.getValue("mine_" + MainActivity.getInstance().Mine_GUI.current_mine.ToString () + "_id_extraction",AppPlayerPrefs.PARAM_TYPE.INT));
		int multiplicator = 1;
		if (extraction_id != 0) {
			icon.sprite = MainActivity.getInstance ().Main_GUI.getItemIcon (MainActivity.getInstance ().Mine_GUI.material_keys [MainActivity.getInstance ().Mine_GUI.current_materials [extraction_id - 1]]);
			// The wait scales with the ground value. Ground 2 gives multiplicator 3, so the
			// remaining wait is 3 * MINE_TIME minus the seconds already recorded.
			multiplicator = MainActivity.getInstance ().Mine_GUI.current_grounds [extraction_id - 1] + 1;
		}
		while (Params.MINE_TIME * multiplicator - current_mine_time > 0) {
			counter_time.text = Params.getTime(Params.MINE_TIME * multiplicator - current_mine_time);
			yield return new WaitForSeconds (1);
			current_mine_time++;
			AppPlayerPrefs.recordValue("mine_" + current_mine_id.ToString () + "_time", current_mine_time.ToString (),AppPlayerPrefs.PARAM_TYPE.INT);
		}

		counter_time.text = string.Empty;
		b_mine_ready = true;
		alert.SetActive (true);
		counter_time.gameObject.SetActive (false);

		// With no extraction chosen, the finished timer shows the pickaxe and hides the alert
		// again.
		if (extraction_id == 0) {
			icon.sprite = MainActivity.getInstance().Main_GUI.getToolIcon("PICKAXE");
			alert.SetActive (false);
		}
	}

	public void endExtraction(){
		alert.SetActive (false);
		icon.sprite = MainActivity.getInstance().Main_GUI.getToolIcon("PICKAXE");
		AppPlayerPrefs.recordValue("mine_" + MainActivity.getInstance().Mine_GUI.current_mine.ToString () + "_id_extraction","0",AppPlayerPrefs.PARAM_TYPE.INT);
	}

}
