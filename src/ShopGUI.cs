/*
 * The merchant's shop, opened by MerchantGUI.Buy / Sell through showMode("buyer" | "seller").
 * In buyer mode it lists the merchant's goods with their price in COIN; buyItem(key) takes the
 * price and gives one item, and is refused with too few COIN. In seller mode it lists the bag's
 * items that have a price; sellItem(key) takes one and gives half its price in COIN. Each slot is
 * a clone of slot_ref (ShopSlotItem: name, price, icon, key), which buys or sells when pressed.
 * vendors_icon holds the merchant's portrait per cell id.
 */
using System.Collections.Generic;
using Shared;
using UnityEngine;
using UnityEngine.UI;

public class ShopGUI : Gui {

	public Sprite[] vendors_icon;

	public Text title;
	public Text coin_text;
	public Image vendor_icon;

	public GameObject slot_ref;
	public Transform content;

	public List<ShopSlotItem> items_slots = new List<ShopSlotItem>();

	string mode = "buyer";

	// Price in COIN of one item; selling gives half of it.
	static Dictionary<string, int> prices = new Dictionary<string, int>(){
		{"WOOD", 2}, {"STONE", 2}, {"SOIL", 4}, {"ROPE", 12}, {"METAL", 20}, {"SILVER_STONE", 25}, {"GOLD_STONE", 40},
		{"SILVER", 60}, {"GOLD", 100}, {"GEM", 150}, {"SAPPHIRE", 200}, {"DIAMOND", 300}, {"CRYSTAL", 80},
		{"LINEN", 6}, {"THREAD", 10}, {"FABRIC", 25}, {"STRAW", 4}, {"FLOUR", 8}, {"PEEL", 10}, {"FEATHER", 8},
		{"TUSK", 30}, {"HONEY", 10}, {"MILK", 8}, {"EGGS", 6}, {"MEAT", 10},
		{"CARROT", 4}, {"RADISH", 4}, {"BROCOLLI", 5}, {"TOMATO", 6}, {"GREEN_PEPPER", 6}, {"GRAPE", 8},
		{"PINEAPPLE", 12}, {"STRAWBERRY", 10}, {"WHEAT", 6}, {"APPLE", 4},
		{"FISH1", 10}, {"FISH2", 15}, {"FISH3", 20}, {"FISH4", 30}, {"LARVA", 2}, {"SHRIMP", 4},
		{"SNACK", 8}, {"WATER_BOTTLE", 8}, {"BREAD", 10}, {"CHEESE", 15}, {"WINE", 25}, {"JUICE", 15},
		{"FISH_SOUP", 20}, {"VEGETABLES_SOUP", 20}, {"MEAT_STEW", 25}, {"CHOCOLATE", 20},
		{"BANDAGE", 20}, {"TENT", 40}, {"CAULDRON", 50}, {"ARROW", 3}, {"FISHINGROD", 25}, {"COAT", 40},
		{"HEALTH_POTION", 60}, {"ENERGY_POTION", 60}, {"LEAFS_POTION", 50}, {"ADVENTURE_POTION", 80},
		{"SILVER_KEY", 80}, {"GOLD_KEY", 150}
	};

	// What the merchant sells.
	static string[] goods = new string[]{"SNACK", "WATER_BOTTLE", "BREAD", "ROPE", "TENT", "BANDAGE", "CAULDRON",
		"ARROW", "LARVA", "SOIL", "METAL", "CARROT", "RADISH", "TOMATO", "WHEAT", "HEALTH_POTION", "ENERGY_POTION"};

	public void showMode(string _mode)
	{
		base.show();

		mode = _mode;

		SoundManagerActivity.getInstance().PlaySound(SoundManagerActivity.open_door, 0, false, 0.3f);

		slot_ref.SetActive(false);

		vendor_icon.sprite = vendors_icon[MainActivity.getInstance().scenario_manager.current_cell];

		if (mode == "buyer")
			title.text = Language.Get("buy", "General").ToUpper();
		else
			title.text = Language.Get("sell", "General").ToUpper();

		LoadItems();
	}

	void Awake()
	{
		this.hide();
	}

	private void LoadItems()
	{
		for (int i = 0; i < items_slots.Count; i++) {
			Destroy(items_slots[i].gameObject);
		}
		items_slots.Clear();

		if (mode == "buyer") {
			for (int i = 0; i < goods.Length; i++) {
				AddSlot(goods[i], prices[goods[i]], -1);
			}
		}
		else {
			for (int i = 0; i < ItemsActivity.getInstance().inventory_items.Count; i++) {
				string key = ItemsActivity.getInstance().inventory_items[i].key;
				int count = ItemsActivity.getInstance().getInventoryNumObject(key);
				if (key != "COIN" && ItemsActivity.getInstance().inventory_items[i].type != Item.Type.SPECIAL && count > 0 && prices.ContainsKey(key)) {
					AddSlot(key, getSellPrice(key), count);
				}
			}
		}

		content.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
		content.GetComponent<RectTransform>().sizeDelta = new Vector2(800, ((items_slots.Count / 4) + 1) * 120);

		coin_text.text = ItemsActivity.getInstance().getInventoryNumObject("COIN").ToString();
	}

	// count < 0: no count shown (the merchant's goods)
	private void AddSlot(string key, int price, int count)
	{
		GameObject new_slot = GameObject.Instantiate(slot_ref) as GameObject;
		new_slot.transform.SetParent(content);
		new_slot.transform.localScale = new Vector3(1, 1, 1);

		ShopSlotItem slot = new_slot.GetComponent<ShopSlotItem>();
		slot.key = key;
		slot.action = mode == "buyer" ? "buyItem" : "sellItem";
		slot.item_icon.sprite = MainActivity.getInstance().Main_GUI.getItemIcon(key);
		slot.item_name.text = Language.Get(key.ToLower(), "Items");
		if (count >= 0)
			slot.item_name.text += " x" + count;
		slot.item_count.text = price.ToString();

		new_slot.SetActive(true);
		items_slots.Add(slot);
	}

	private int getSellPrice(string key)
	{
		int price = prices[key] / 2;
		return price < 1 ? 1 : price;
	}

	public void buyItem(string key)
	{
		if (mode != "buyer" || System.Array.IndexOf(goods, key) < 0)
			return;

		int price = prices[key];
		if (ItemsActivity.getInstance().getInventoryNumObject("COIN") < price) {
			SoundManagerActivity.getInstance().PlaySound(SoundManagerActivity.alert_bad, 0, false, 1f);
			return;
		}

		ItemsActivity.getInstance().removeInventoryNumObject("COIN", price, true);
		ItemsActivity.getInstance().addInventoryNumObject(key, 1, true);
		SoundManagerActivity.getInstance().PlaySound(SoundManagerActivity.coin_remove, 0, false, 1f);

		coin_text.text = ItemsActivity.getInstance().getInventoryNumObject("COIN").ToString();
	}

	public void sellItem(string key)
	{
		if (mode != "seller" || !prices.ContainsKey(key) || ItemsActivity.getInstance().getInventoryNumObject(key) < 1)
			return;

		ItemsActivity.getInstance().removeInventoryNumObject(key, 1, true);
		ItemsActivity.getInstance().addInventoryNumObject("COIN", getSellPrice(key), true);
		SoundManagerActivity.getInstance().PlaySound(SoundManagerActivity.coin_increase, 0, false, 1f);

		// The counts changed: list the bag again.
		LoadItems();
	}
}
