/*
 * Picks up an object when the character walks into its trigger. Herbs need the sickle selected,
 * chests are opened instead of collected, and anything else goes to the inventory before the
 * object is destroyed.
 */
using UnityEngine;
using System.Collections;

public class PickableData : MonoBehaviour
{
	public string key = string.Empty;
	public int quantity = 0;
	public bool b_herb = false;
	/// <summary>
	/// Set at the start of the 0.3 second destroy delay, so repeated trigger hits during it do not
	/// add the item again.
	/// </summary>
	public bool b_destroying = false;

	void OnTriggerEnter (Collider col)
	{
		if (col.name == "Character" && !b_destroying && MainActivity.getInstance ().scenario_manager.markers.Count <= 1) {
			if (!b_herb || (b_herb && MainActivity.getInstance ().Main_GUI.selected_tool == Params.Tool.SICKLE)) {
				MainActivity.getInstance ().scenario_manager.stopCharacter ();
				MainActivity.getInstance ().character.ChangeActionTo (Character.action.PICKUP);
				if (GetComponent<ChestController> ()) {
					GetComponent<ChestController> ().OpenChest ();
				} else {
					ItemsActivity.getInstance ().addInventoryNumObject (key, quantity, true);
					StartCoroutine (destroy ());
				}
				if (key == "FROG") {
					SoundManagerActivity.getInstance ().PlaySound (SoundManagerActivity.frog, 0f, false, 0.5f);
				}
			} else if (b_herb) {
				MainActivity.getInstance ().TypeTextMessage (Language.Get ("no_sickle", "Mun_dialog"), 6, 0);
			}
		}
	}

	IEnumerator destroy ()
	{
		b_destroying = true;
		yield return new WaitForSeconds (0.3f);
		Destroy (gameObject);
	}
}
