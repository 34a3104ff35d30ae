/*
 * Takes part of the player's inventory after death and shows three lost entries. For each slot it
 * picks a random inventory item, rerolling up to ten times while the pick is SPECIAL. After ten
 * rerolls, or on a 1-in-20 roll, it takes a quarter of the coins instead. Otherwise it takes a
 * quarter of that item's count, clamped to 1..100.
 */
using UnityEngine;
using UnityEngine.UI;

public class DieGUI : Gui{

	public Text Mun_text;
	public Image[]  items_icon;
	public Text[] items_name;
	public Text[] items_quantity;

	new public void show()
	{

		base.show();
		Mun_text.text = Language.Get("die_items", "Mun_dialog");
		for(int a = 0; a < 3; a++)
		{
			Item item = ItemsActivity.getInstance().inventory_items[UnityEngine.Random.Range(0, ItemsActivity.getInstance().inventory_items.Count)];
			int try_num = 0;
			while (item.type == Item.Type.SPECIAL && try_num < 10) {
				item = ItemsActivity.getInstance().inventory_items[UnityEngine.Random.Range(0, ItemsActivity.getInstance().inventory_items.Count)];
				try_num++;
			}

			if (try_num == 10 || UnityEngine.Random.Range (0, 20) == 0) {
				int coin;
				coin = ItemsActivity.getInstance().getInventoryNumObject("COIN")/4;
				ItemsActivity.getInstance().removeInventoryNumObject("COIN", coin, true);
				items_icon[a].sprite = MainActivity.getInstance().Main_GUI.getItemIcon("COIN");
				items_name[a].text = Language.Get("coin", "Items");
				items_quantity[a].text = coin.ToString();
			} else {
				// Integer division comes before the clamp: 3 gives 0 then 1, 10 gives 2, and 500
				// gives 125 then 100.
				int quantity = Mathf.Clamp(ItemsActivity.getInstance().getInventoryNumObject(item.key)/4, 1, 100);
				ItemsActivity.getInstance().removeInventoryNumObject(item.key, quantity, true);
				items_icon[a].sprite = MainActivity.getInstance().Main_GUI.getItemIcon(item.key);
				items_name[a].text = Language.Get(item.key.ToLower(), "Items");
				items_quantity[a].text = quantity.ToString();
			}



		}
	}

	new public void hide()
	{
		base.hide();
	}

	void Awake()
	{
		base.hide();
	}

	void Start () {
		
	}
}
