/*
 * One entry of the pantry and bag lists of PantryGUI: the screen clones the template slot, fills
 * these parts and keeps the item key of the slot.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Shared {

	public class ShopSlotItem : MonoBehaviour {

		public Text item_name;
		public Text item_count;
		public Image item_icon;

		public string key;
	}
}
