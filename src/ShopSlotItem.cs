/*
 * One entry of the pantry and bag lists of PantryGUI, of CraftGUI's recipes and of ShopGUI's list:
 * the screen clones the template slot, fills these parts and keeps the item key of the slot.
 * Pressing the slot hands its key to the screen above it through the method named by action.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Shared {

	public class ShopSlotItem : MonoBehaviour {

		public Text item_name;
		public Text item_count;
		public Image item_icon;

		public string key;
		// set on the template (the pantry's: AddItemtoPantry, AddItemtoInventory) or by the screen
		// that fills the slot (craftItem; buyItem or sellItem)
		public string action;

		// Btn of the slot
		public void Press() {
			SendMessageUpwards(action, key);
		}
	}
}
