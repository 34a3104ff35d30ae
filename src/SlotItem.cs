/*
 * One entry of the bag list: InventoryGUI clones the template slot and fills these parts and the
 * item key. Pressing the slot opens the item's description; pressing its delete button drops the
 * item from the bag and lists the bag again.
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

	public string key;
	public InventoryGUI Inventory_GUI;

	// Btn of the slot
	public void Press() {
		Inventory_GUI.showDescription(key);
	}

	// Btn delete_btn: the whole stack
	public void Delete() {
		ItemsActivity.getInstance().removeInventoryNumObject(key, ItemsActivity.getInstance().getInventoryNumObject(key));
		Inventory_GUI.show();
	}
}
