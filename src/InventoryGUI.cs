/*
 * Bag screen: lists inventory items matching the chosen filter as slot objects, shows weight
 * against capacity and the coin count, and switches into a delete mode. show rebuilds everything
 * each time, so changeFilter and toogleDelete change state and then simply call it. The filter
 * persists through AppPlayerPrefs, read in Awake and written in changeFilter. Opening during
 * combat pauses time, and hide always restores timeScale to 1. Clicking a slot goes through
 * showDescription to the DescriptionGUI.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class InventoryGUI : Gui {

	public GameObject slot_item_ref;
	public GameObject alert_capacity;

	public Transform inventory_content;

	public Text title;
	public Text capacity;
	public Text coins;
	public Text shop_text;

	public Text delete_text;

	public DescriptionGUI Description_GUI;

	public GameObject selection;
	public GameObject[] filter_btns;
	public Text[] filter_texts;

	public GameObject delete_btn;
	public GameObject delete_arrow;
	public Image delete_icon;
	public Image delete_background;
	public Sprite delete_enabled_sp;
	public Sprite delete_disabled_sp;

	/// <summary>
	/// Values 0 to 3 index filter_btns and select a branch in checkFilterConditions.
	/// </summary>
	int filter_type = 0;

	public bool b_delete = false;

	public List<GameObject> inventory_slots = new List<GameObject>();
	public Image bag_icon;

	public void show(){
		base.show();

		if (MainActivity.getInstance().character.combat_enabled) {
			// Pauses the game only while combat is on.
			Time.timeScale = 0;
		}

		SoundManagerActivity.getInstance ().PlaySound (SoundManagerActivity.inventory_open, 0, false, 0.4f);
		title.text = Language.Get("bag","Items").ToUpper();
		shop_text.text = Language.Get ("shop","General").ToUpper();

		filter_texts[0].text = Language.Get("filter0","Items").ToUpper();
		filter_texts[1].text = Language.Get("filter1","Items").ToUpper();
		filter_texts[2].text = Language.Get("filter2","Items").ToUpper();
		filter_texts[3].text = Language.Get("filter3","Items").ToUpper();
		delete_text.text = Language.Get ("delete","General").ToUpper();

		selection.GetComponent<RectTransform>().anchoredPosition = filter_btns [filter_type].GetComponent<RectTransform>().anchoredPosition;

		LoadInventoryItems ();
		// Content height is 120 per row of 8 slots plus one extra row, e.g. 17 slots give 17/8 =
		// 2, so 3 rows and 360 units; 16 slots also give 3 rows.
		inventory_content.GetComponent<RectTransform>().sizeDelta = new Vector2 (850, 120 * (inventory_slots.Count / 8 + 1));
		inventory_content.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
		slot_item_ref.SetActive (false);

		updateCapacity ();

		if (MainActivity.getInstance().b_big_bag) {
			bag_icon.sprite = MainActivity.getInstance ().Main_GUI.big_bag_sprite;
		}
	}

	public void hide(){
		if (b_delete) {
			// Leaves delete mode through toogleDelete, which calls show and rebuilds the list
			// before the panel closes.
			toogleDelete ();
		}
		Time.timeScale = 1;
		SoundManagerActivity.getInstance ().PlaySound (SoundManagerActivity.click, 0, false, 1f);
		base.hide();
	}

	// Use this for initialization
	void Awake () {
		filter_type = int.Parse (AppPlayerPrefs.getValue ("inventory_filter" , AppPlayerPrefs.PARAM_TYPE.INT));
	}

	// Use this for initialization
	void Start () {
		base.hide();
	}

	void updateCapacity(){

		capacity.text = ItemsActivity.getInstance ().total_weight.ToString () + "/" + Params.MAX_INVENTORY_ITEMS.ToString ();

		// Above 90 percent turns the text orange-red and shows the warning; with a max of 50, 46
		// (0.92) triggers it but 45 (exactly 0.9) does not.
		if ((float)ItemsActivity.getInstance ().total_weight / (float)Params.MAX_INVENTORY_ITEMS > 0.9f) {

			capacity.color = new Color32 (255, 78, 26, 255);
			alert_capacity.SetActive (true);

		} else {
			capacity.color = new Color32 (200, 200, 200, 255);
			alert_capacity.SetActive (false);
		}

		// Once the weight reaches the max, an arrow points at the delete button.
		if (ItemsActivity.getInstance ().total_weight >= Params.MAX_INVENTORY_ITEMS) {
			delete_arrow.SetActive (true);
		} else {
			delete_arrow.SetActive (false);
		}
	}

	void LoadInventoryItems(){

		// Old slots are destroyed and the list emptied, so repeated shows don't stack duplicates.
		for (int i = 0; i < inventory_slots.Count; i++) {
			Destroy (inventory_slots[i]);
		}
		inventory_slots.Clear ();

		for(int i = 0; i < ItemsActivity.getInstance().inventory_items.Count; i++){

			if(checkFilterConditions (ItemsActivity.getInstance().inventory_items[i].type)){
				// Items whose count is zero are skipped even though they are still in the list.
				if(ItemsActivity.getInstance().getInventoryNumObject(ItemsActivity.getInstance().inventory_items[i].key) > 0){
					GameObject slot_item = Instantiate(slot_item_ref);
					slot_item.transform.SetParent(inventory_content);
					slot_item.transform.localScale = new Vector3(1,1,1);
					slot_item.GetComponent<SlotItem>().item_name.text = Language.Get (ItemsActivity.getInstance().inventory_items[i].key.ToLower(),"Items");
					slot_item.GetComponent<SlotItem>().item_count.text = ItemsActivity.getInstance().getInventoryNumObject(ItemsActivity.getInstance().inventory_items[i].key).ToString();
					slot_item.GetComponent<SlotItem>().item_icon.sprite = ItemsActivity.getInstance().inventory_items[i].icon;
					slot_item.GetComponent<SlotItem>().key = ItemsActivity.getInstance().inventory_items[i].key;
					Item currentItem = ItemsActivity.getInstance().inventory_items[i];
					if(currentItem.type == Item.Type.CONSUMIBLE){
						slot_item.GetComponent<SlotItem>().apple_icon.SetActive(true);
					}else{
						slot_item.GetComponent<SlotItem>().apple_icon.SetActive(false);
					}
					inventory_slots.Add(slot_item);
					// In delete mode every non-SPECIAL slot gets a delete button; SPECIAL items
					// never do.
					if(b_delete){
						if(ItemsActivity.getInstance().inventory_items[i].type != Item.Type.SPECIAL){
					slot_item.GetComponent<SlotItem>().delete_btn.SetActive(true);
						}else{
							slot_item.GetComponent<SlotItem>().delete_btn.SetActive(false);
						}
					}else{
						slot_item.GetComponent<SlotItem>().delete_btn.SetActive(false);
					}

				}
			}
		}

		// The coin count comes straight from the COIN entry and ignores the filter.
		coins.text = ItemsActivity.getInstance().getInventoryNumObject("COIN").ToString();

	}

	public void showDescription(string key){
		
		Description_GUI.ShowDescription (key);
	}

	public bool checkFilterConditions(Item.Type item_type){
		// Filter 0 keeps everything but STATUS, 1 consumables, potions and utilities, 2 materials,
		// 3 special items; any other value matches nothing.
		if (filter_type == 0) { // ALL
			if (item_type != Item.Type.STATUS) {
				return true;
			}
		} else if (filter_type == 1) {
			if (item_type == Item.Type.CONSUMIBLE || item_type == Item.Type.POTION || item_type == Item.Type.UTIL) {
				return true;
			}
		} else if (filter_type == 2) {
			if (item_type == Item.Type.MATERIAL) {
				return true;
			}
		} else if(filter_type == 3) {
			if (item_type == Item.Type.SPECIAL) {
				return true;
			}
		}
		return false;
	}

	public void changeFilter(int _id_filter){
		filter_type = _id_filter;
		AppPlayerPrefs.recordValue ("inventory_filter", filter_type.ToString () , AppPlayerPrefs.PARAM_TYPE.INT);

		show ();
	}

	public void toogleDelete(){
		// Flipped before show, so the rebuilt slots already reflect the new mode when the button
		// is styled.
		b_delete = !b_delete;
		show ();
		if (b_delete) {
			delete_btn.transform.localScale = new Vector3 (1.2f, 1.2f, 1.2f);
			delete_background.color = new Color32(255,43,43,255);
			delete_background.sprite = delete_enabled_sp;
			// updateCapacity in show may have just turned the arrow on; it is hidden again while
			// delete mode is active.
			delete_arrow.SetActive (false);
		} else {
			delete_btn.transform.localScale = new Vector3 (1, 1, 1);
			delete_background.color = new Color32(255,255,255,255);
			delete_background.sprite = delete_disabled_sp;
		}

	}

	public void showInappGUI(){
		MainActivity.getInstance ().Inapp_GUI.show ();
		// Hiding after opening the shop also resets timeScale to 1.
		hide ();
	}


}
