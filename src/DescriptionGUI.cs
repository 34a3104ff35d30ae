/*
 * Shows a details panel for one inventory item and lets the player consume or use it.
 * ShowDescription fills localized text and the icon from the item key and stores that key. It then
 * looks the item up in ItemsActivity's inventory list to decide whether the action button appears
 * and whether it reads "eat" or "use". use() later reads the stored key, applies the item's effect
 * to the character, removes one unit and closes both this panel and the linked InventoryGUI, so
 * ShowDescription must run before use.
 */
using UnityEngine;
using UnityEngine.UI;

public class DescriptionGUI : Gui
{

	/// <summary>
	/// Set by ShowDescription and read by use; it stays empty until the panel has been shown once.
	/// </summary>
	string current_key = string.Empty;

	public Text item_name;
	public Text item_description;
	public Text eat_btn_text;
	public Text health_value_title;
	public Text food_value_title;

	public Text health_count;
	public Text food_count;


	public Image item_icon;
	public GameObject eat_btn;

	public InventoryGUI Inventory_GUI;

	public void show(){
		base.show ();
	}

	public void ShowDescription(string key){

		SoundManagerActivity.getInstance ().PlaySound (SoundManagerActivity.click, 0, false, 1f);

		current_key = key;

		// The localization key is the lowercased text before the first hyphen, e.g. "FISH-2" gives
		// "fish"; the description line appends "_descrip" to the same prefix.
		item_name.text = Language.Get (key.ToLower().Split('-')[0],"Items");

		item_description.text = Language.Get (key.ToLower().Split('-')[0]+"_descrip","Items");

		eat_btn_text.text = Language.Get ("eat","General").ToUpper();

		health_value_title.text = Language.Get("health_value","General");
		food_value_title.text = Language.Get("food_value","General");

		item_icon.sprite = MainActivity.getInstance ().Main_GUI.getItemIcon (key);
			
		// Everything is shown first and then the button and value titles are switched off, so each
		// call starts from a hidden state and only the item types below turn them back on.
		show ();

		eat_btn.SetActive (false);

		health_value_title.gameObject.SetActive (false);
		food_value_title.gameObject.SetActive (false);

		// The lookup matches the full key, hyphen part included, against each inventory item's key
		// and takes the first match.
		Item item = ItemsActivity.getInstance ().inventory_items.Find (x => x.key == key);
		// SI ES COMIDA
		if (item.type == Item.Type.CONSUMIBLE) {
			// Consumables show the eat button plus health and food values, taken from the item's
			// health_value and hungry_value.
			eat_btn.SetActive (true);
			eat_btn_text.text = Language.Get ("eat","General").ToUpper();
			health_value_title.gameObject.SetActive (true);
			food_value_title.gameObject.SetActive (true);
			health_count.text = ItemsActivity.getInstance ().inventory_items.Find (x => x.key == key).health_value.ToString ();
			food_count.text = ItemsActivity.getInstance ().inventory_items.Find (x => x.key == key).hungry_value.ToString ();
		} else {
			Item item2 = ItemsActivity.getInstance ().inventory_items.Find(x => x.key == key);
			if(item2.type == Item.Type.UTIL){
				// Among UTIL items, only these six keys get a use button; any other utility shows
				// no action button.
				if (key == "BANDAGE" || key == "BATTLE_FEATHER" || key == "PAINT" || key == "MUSHROOM_BLUE" || key == "SALVIA" || key == "MAGIC_SEED") {
					eat_btn.SetActive (true);
					eat_btn_text.text = Language.Get ("use","General").ToUpper();
				}
			}else if(ItemsActivity.getInstance ().inventory_items.Find (x => x.key == key).type == Item.Type.POTION){
				eat_btn.SetActive (true);
				eat_btn_text.text = Language.Get ("use","General").ToUpper();
			}
		}
				
	}

	public void hide(){
		base.hide ();
		// The click sound plays after the panel is hidden.
		SoundManagerActivity.getInstance ().PlaySound (SoundManagerActivity.click, 0, false, 1f);
	}

	void Awake () {

	}

	/// <summary>
	/// Consumables go through drinkSomething for the four drink keys and eatSomething for all
	/// others, both with the item's health and hunger values; any non-consumable is passed to
	/// character.useItem. Either way one unit is removed and both panels close.
	/// </summary>
	public void use(){
		Item item = ItemsActivity.getInstance ().inventory_items.Find (x => x.key == current_key);
		// SI ES COMIDA
		if (item.type == Item.Type.CONSUMIBLE) {

			if (current_key == "MILK" || current_key == "WINE" || current_key == "JUICE" || current_key == "WATER_BOTTLE") {
				MainActivity.getInstance ().character.drinkSomething (ItemsActivity.getInstance ().inventory_items.Find (x => x.key == current_key).health_value, ItemsActivity.getInstance ().inventory_items.Find (x => x.key == current_key).hungry_value,false,true);
			}else{
				MainActivity.getInstance ().character.eatSomething (ItemsActivity.getInstance ().inventory_items.Find (x => x.key == current_key).health_value, ItemsActivity.getInstance ().inventory_items.Find (x => x.key == current_key).hungry_value);
			}

			// Extra effects stack on top of eating: MUSHROOM_YELLOW also poisons, and the two
			// soups also warm the character.
			if (current_key == "MUSHROOM_YELLOW") {
				MainActivity.getInstance ().character.PoisonCharacter ();
			}

			if( current_key == "VEGETABLES_SOUP" || current_key == "FISH_SOUP"){
				MainActivity.getInstance ().character.warm();
			}

			ItemsActivity.getInstance ().removeInventoryNumObject (current_key,1,true);


			Inventory_GUI.hide ();
			hide ();
		} else {
			MainActivity.getInstance ().character.useItem (current_key);
			ItemsActivity.getInstance ().removeInventoryNumObject (current_key,1,true);
			Inventory_GUI.hide ();
			hide ();
		}

	} 

	// Use this for initialization
	void Start () {
		// Hides through the base class directly, so no click sound plays at startup.
		base.hide();
	}

}
