/*
 * One altered state (courage, poison, learn ...) shown on the HUD: MainGUI clones the template
 * slot, fills it and finds it again by key to remove it.
 */
using UnityEngine;
using UnityEngine.UI;

public class StateSlot : MonoBehaviour {

	public string key;
	public Text state_name;
	public Image icon;
}
