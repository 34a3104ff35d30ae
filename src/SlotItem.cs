/*
 * One entry of the bag list: InventoryGUI clones the template slot and fills these parts.
 */
using UnityEngine;
using UnityEngine.UI;

public class SlotItem : MonoBehaviour {

	public Text item_name;
	public Text item_count;
	public Image item_icon;

	// shown for consumables
	public GameObject apple_icon;
	// shown in delete mode
	public GameObject delete_btn;
}
