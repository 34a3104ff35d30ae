/*
 * Bag, pantry and character stats. Counts and stats live in the saved preferences, one key each:
 * "inventory_KEY" for the bag, "pantry_KEY" for the pantry and "status_NAME" for a stat such as
 * LEVEL, EXP_POINTS, PV or HUNGRY, so a new start keeps them and a wipe of the preferences empties
 * them. inventory_items is the catalogue of every item with its type and values (consumables keep
 * the health share and the hunger or thirst points they give); pantry_items holds the ones the
 * pantry can store (all but SPECIAL items and coins). The bag's weight counts every item but coins
 * (STATUS) and SPECIAL ones; over MAX_INVENTORY_ITEMS the character cannot move.
 */
using System.Collections.Generic;
using UnityEngine;

public class ItemsActivity : Activity
{
	protected static ItemsActivity _instance;

	// key, type, health share, hunger or thirst points
	static readonly object[,] catalogue = {
		{"COIN", Item.Type.STATUS, 0, 0},

		{"SNACK", Item.Type.CONSUMIBLE, 5, 20},
		{"WATER_BOTTLE", Item.Type.CONSUMIBLE, 0, 30},
		{"MILK", Item.Type.CONSUMIBLE, 5, 25},
		{"JUICE", Item.Type.CONSUMIBLE, 5, 30},
		{"WINE", Item.Type.CONSUMIBLE, 10, 20},
		{"BREAD", Item.Type.CONSUMIBLE, 5, 30},
		{"APPLE", Item.Type.CONSUMIBLE, 2, 10},
		{"CARROT", Item.Type.CONSUMIBLE, 2, 10},
		{"RADISH", Item.Type.CONSUMIBLE, 2, 10},
		{"BROCOLLI", Item.Type.CONSUMIBLE, 3, 15},
		{"EGG", Item.Type.CONSUMIBLE, 3, 15},
		{"EGGS", Item.Type.CONSUMIBLE, 3, 15},
		{"TOMATO", Item.Type.CONSUMIBLE, 4, 15},
		{"GREEN_PEPPER", Item.Type.CONSUMIBLE, 4, 15},
		{"GRAPE", Item.Type.CONSUMIBLE, 5, 20},
		{"PINEAPPLE", Item.Type.CONSUMIBLE, 5, 25},
		{"STRAWBERRY", Item.Type.CONSUMIBLE, 10, 25},
		{"CHEESE", Item.Type.CONSUMIBLE, 5, 25},
		{"MEAT", Item.Type.CONSUMIBLE, 5, 30},
		{"HONEY", Item.Type.CONSUMIBLE, 5, 15},
		{"FISH1", Item.Type.CONSUMIBLE, 3, 15},
		{"FISH2", Item.Type.CONSUMIBLE, 4, 20},
		{"FISH3", Item.Type.CONSUMIBLE, 5, 25},
		{"FISH4", Item.Type.CONSUMIBLE, 6, 30},
		{"MUSHROOM_RED", Item.Type.CONSUMIBLE, 3, 10},
		{"MUSHROOM_YELLOW", Item.Type.CONSUMIBLE, 0, 10},
		{"ICECREAM", Item.Type.CONSUMIBLE, 10, 20},
		{"CHOCOLATE", Item.Type.CONSUMIBLE, 10, 20},
		{"CANDY", Item.Type.CONSUMIBLE, 5, 10},
		{"BISCUIT", Item.Type.CONSUMIBLE, 5, 20},
		{"DONUT", Item.Type.CONSUMIBLE, 5, 25},
		{"FLAN", Item.Type.CONSUMIBLE, 10, 25},
		{"CAKE", Item.Type.CONSUMIBLE, 15, 40},
		{"PIE", Item.Type.CONSUMIBLE, 15, 40},
		{"PIZZA", Item.Type.CONSUMIBLE, 15, 50},
		{"SUSHI", Item.Type.CONSUMIBLE, 15, 40},
		{"FRUIT_COMBO", Item.Type.CONSUMIBLE, 20, 40},
		{"FISH_SKEWER", Item.Type.CONSUMIBLE, 10, 40},
		{"FISH_SOUP", Item.Type.CONSUMIBLE, 15, 50},
		{"MEAT_STEW", Item.Type.CONSUMIBLE, 20, 60},
		{"ROASTED_VEGETABLES", Item.Type.CONSUMIBLE, 15, 45},
		{"VEGETABLES_SOUP", Item.Type.CONSUMIBLE, 15, 50},
		{"SALAD", Item.Type.CONSUMIBLE, 10, 35},

		{"HEALTH_POTION", Item.Type.POTION, 0, 0},
		{"ENERGY_POTION", Item.Type.POTION, 0, 0},
		{"ADVENTURE_POTION", Item.Type.POTION, 0, 0},
		{"ANGEL_POTION", Item.Type.POTION, 0, 0},
		{"LEAFS_POTION", Item.Type.POTION, 0, 0},
		{"LEVEL_POTION", Item.Type.POTION, 0, 0},
		{"LOVE_POTION", Item.Type.POTION, 0, 0},
		{"LUCK_POTION", Item.Type.POTION, 0, 0},

		{"BANDAGE", Item.Type.UTIL, 0, 0},
		{"BATTLE_FEATHER", Item.Type.UTIL, 0, 0},
		{"PAINT", Item.Type.UTIL, 0, 0},
		{"MUSHROOM_BLUE", Item.Type.UTIL, 0, 0},
		{"SALVIA", Item.Type.UTIL, 0, 0},
		{"MAGIC_SEED", Item.Type.UTIL, 0, 0},
		{"GOLDEN_FEATHER", Item.Type.UTIL, 0, 0},
		{"TENT", Item.Type.UTIL, 0, 0},
		{"COAT", Item.Type.UTIL, 0, 0},
		{"CAULDRON", Item.Type.UTIL, 0, 0},
		{"FISHINGROD", Item.Type.UTIL, 0, 0},
		{"ARROW", Item.Type.UTIL, 0, 0},
		{"LARVA", Item.Type.UTIL, 0, 0},
		{"SHRIMP", Item.Type.UTIL, 0, 0},

		{"WOOD", Item.Type.MATERIAL, 0, 0},
		{"STONE", Item.Type.MATERIAL, 0, 0},
		{"ROPE", Item.Type.MATERIAL, 0, 0},
		{"SOIL", Item.Type.MATERIAL, 0, 0},
		{"METAL", Item.Type.MATERIAL, 0, 0},
		{"SILVER_STONE", Item.Type.MATERIAL, 0, 0},
		{"GOLD_STONE", Item.Type.MATERIAL, 0, 0},
		{"VOLCANIC_STONE", Item.Type.MATERIAL, 0, 0},
		{"CRYSTAL", Item.Type.MATERIAL, 0, 0},
		{"DIAMOND", Item.Type.MATERIAL, 0, 0},
		{"GEM", Item.Type.MATERIAL, 0, 0},
		{"SAPPHIRE", Item.Type.MATERIAL, 0, 0},
		{"SILVER", Item.Type.MATERIAL, 0, 0},
		{"GOLD", Item.Type.MATERIAL, 0, 0},
		{"ICE", Item.Type.MATERIAL, 0, 0},
		{"ACORN", Item.Type.MATERIAL, 0, 0},
		{"THORNS", Item.Type.MATERIAL, 0, 0},
		{"WHEAT", Item.Type.MATERIAL, 0, 0},
		{"FLOUR", Item.Type.MATERIAL, 0, 0},
		{"STRAW", Item.Type.MATERIAL, 0, 0},
		{"LINEN", Item.Type.MATERIAL, 0, 0},
		{"THREAD", Item.Type.MATERIAL, 0, 0},
		{"FABRIC", Item.Type.MATERIAL, 0, 0},
		{"BOTTLE", Item.Type.MATERIAL, 0, 0},
		{"FERN", Item.Type.MATERIAL, 0, 0},
		{"HIBISCUS", Item.Type.MATERIAL, 0, 0},
		{"VIOLET", Item.Type.MATERIAL, 0, 0},
		{"FRAGANCE", Item.Type.MATERIAL, 0, 0},
		{"FROG", Item.Type.MATERIAL, 0, 0},
		{"FEATHER", Item.Type.MATERIAL, 0, 0},
		{"HAIR", Item.Type.MATERIAL, 0, 0},
		{"PEEL", Item.Type.MATERIAL, 0, 0},
		{"TAIL", Item.Type.MATERIAL, 0, 0},
		{"TUSK", Item.Type.MATERIAL, 0, 0},
		{"STING", Item.Type.MATERIAL, 0, 0},
		{"CLAMP", Item.Type.MATERIAL, 0, 0},
		{"EYE", Item.Type.MATERIAL, 0, 0},
		{"FINGER", Item.Type.MATERIAL, 0, 0},
		{"BLOOD", Item.Type.MATERIAL, 0, 0},

		{"PERIAPT", Item.Type.SPECIAL, 0, 0},
		{"BATTERY", Item.Type.SPECIAL, 0, 0},
		{"TELEPORTER", Item.Type.SPECIAL, 0, 0},
		{"SILVER_KEY", Item.Type.SPECIAL, 0, 0},
		{"GOLD_KEY", Item.Type.SPECIAL, 0, 0},
		{"RADAR1", Item.Type.SPECIAL, 0, 0},
		{"RADAR2", Item.Type.SPECIAL, 0, 0},
		{"RADAR3", Item.Type.SPECIAL, 0, 0},
		{"SPHERE", Item.Type.SPECIAL, 0, 0},
		{"ICE_STAFF", Item.Type.SPECIAL, 0, 0},
		{"STAFF", Item.Type.SPECIAL, 0, 0},
		{"GREEN_LAYER", Item.Type.SPECIAL, 0, 0},
		{"FLAME", Item.Type.SPECIAL, 0, 0},
		{"LOVE_LETTER", Item.Type.SPECIAL, 0, 0},
		{"PEACE_LETTER", Item.Type.SPECIAL, 0, 0},
		{"NECKLACE", Item.Type.SPECIAL, 0, 0},
		{"RING", Item.Type.SPECIAL, 0, 0},
		{"TIARA", Item.Type.SPECIAL, 0, 0},
		{"TIE", Item.Type.SPECIAL, 0, 0}
	};

	private List<Item> _inventory_items;
	private List<Item> _pantry_items;

	public static ItemsActivity getInstance() {
		if( _instance == null ) {
			GameObject items_activity = new GameObject("ItemsActivity");
			_instance = items_activity.AddComponent<ItemsActivity>();

			ActivityManager.getInstance().register( _instance );

			Activity.moveToActivitiesGroup(_instance);
			ActivityManager.getInstance().addActivityToExceptionList( _instance );
		}
		return _instance;
	}

	/// <summary>
	/// The HUD; counters of added or removed items are shown on it.
	/// </summary>
	public MainGUI Main_GUI {
		get {
			return MainActivity.getInstance().Main_GUI;
		}
	}

	/// <summary>
	/// Built on first use: each Item takes its icon from the HUD, which must exist by then.
	/// </summary>
	public List<Item> inventory_items {
		get {
			if (_inventory_items == null) {
				_inventory_items = new List<Item>();
				for (int i = 0; i < catalogue.GetLength(0); i++) {
					_inventory_items.Add(new Item((string)catalogue[i, 0], (Item.Type)catalogue[i, 1], (int)catalogue[i, 2], (int)catalogue[i, 3]));
				}
			}
			return _inventory_items;
		}
	}

	public List<Item> pantry_items {
		get {
			if (_pantry_items == null) {
				_pantry_items = inventory_items.FindAll(x => x.type != Item.Type.SPECIAL && x.type != Item.Type.STATUS);
			}
			return _pantry_items;
		}
	}

	/// <summary>
	/// Units in the bag, coins and SPECIAL items left out.
	/// </summary>
	public int total_weight {
		get {
			int weight = 0;
			for (int i = 0; i < catalogue.GetLength(0); i++) {
				Item.Type type = (Item.Type)catalogue[i, 1];
				if (type != Item.Type.STATUS && type != Item.Type.SPECIAL) {
					weight += getInventoryNumObject((string)catalogue[i, 0]);
				}
			}
			return weight;
		}
	}

	public bool CanMove() {
		return total_weight <= Params.MAX_INVENTORY_ITEMS;
	}

	// ----------------------
	// bag

	public int getInventoryNumObject(string key) {
		return getNumber("inventory_" + key);
	}

	/// <summary>
	/// b_show plays the HUD counter (count before, then the change).
	/// </summary>
	public void addInventoryNumObject(string key, int n, bool b_show = false) {
		changeInventoryNumObject(key, n, b_show);
	}

	/// <summary>
	/// The count never goes below 0.
	/// </summary>
	public void removeInventoryNumObject(string key, int n, bool b_show = false) {
		changeInventoryNumObject(key, -n, b_show);
	}

	void changeInventoryNumObject(string key, int n, bool b_show) {
		int before = getInventoryNumObject(key);
		int after = System.Math.Max(0, before + n);
		setNumber("inventory_" + key, after);

		if (b_show && after != before) {
			Main_GUI.showCounter(key, before, after - before);
		}
	}

	// ----------------------
	// pantry

	public int getPantryNumObject(string key) {
		return getNumber("pantry_" + key);
	}

	public void addPantryNumObject(string key, int n) {
		setNumber("pantry_" + key, System.Math.Max(0, getPantryNumObject(key) + n));
	}

	public void removePantryNumObject(string key, int n) {
		setNumber("pantry_" + key, System.Math.Max(0, getPantryNumObject(key) - n));
	}

	// ----------------------
	// stats

	public int getStatusParam(string key) {
		return getNumber("status_" + key);
	}

	public void addStatusParam(string key, int n) {
		setNumber("status_" + key, getStatusParam(key) + n);
	}

	public void setStatusParam(string key, int value) {
		setNumber("status_" + key, value);
	}

	// ----------------------

	int getNumber(string pref_key) {
		return int.Parse(AppPlayerPrefs.getValue(pref_key, AppPlayerPrefs.PARAM_TYPE.INT));
	}

	void setNumber(string pref_key, int value) {
		AppPlayerPrefs.recordValue(pref_key, value.ToString(), AppPlayerPrefs.PARAM_TYPE.INT);
	}
}
