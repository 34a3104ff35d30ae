/*
 * Crafting at a table (showCraft(false)), cooking at a campfire or kitchen (showCraft(true)) and
 * milling at a windmill (showWindMillCraft). Lists the recipes of that place that are unlocked
 * (MainActivity.checkCraftRecipe: KEY_enabled, or KEY{level}_enabled for the next level of a
 * Params.Tool), each a clone of slot_recipe_ref with one clone of slot_material_ref per material,
 * showing what the bag holds against what is needed. craftItem(key) takes the materials and gives
 * the item, or raises the tool through MainActivity.updateTool; without every material it changes
 * nothing. The recipes are plain tables of BuildsManager's Recipe and Mat.
 */
using System;
using System.Collections.Generic;
using Shared;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Every listing is built from the recipe table of the current place, keeps only the recipes that
/// getCraftLevel unlocks, and is rebuilt after each successful craft so that the counts and locks
/// follow the bag.
/// </summary>
public class CraftGUI : Gui {

	public Text title;

	public GameObject slot_recipe_ref;
	public GameObject slot_material_ref;
	public Transform recipes_content;

	/// <summary>
	/// Holds the recipe slots from the last LoadRecipes. They are destroyed and the list is cleared
	/// before each new listing. Material slots are children of their recipe slot, so they go with
	/// it.
	/// </summary>
	public List<ShopSlotItem> recipes_slots = new List<ShopSlotItem>();

	/// <summary>
	/// Only a material's count text is tinted: white when the bag holds enough, reddish when it
	/// holds too little.
	/// </summary>
	Color32 enabled_color = new Color32(255, 255, 255, 255);
	Color32 disabled_color = new Color32(255, 100, 100, 255);

	enum Place { TABLE, COOKING, WINDMILL }
	/// <summary>
	/// Set by showCraft or showWindMillCraft before show(). getRecipes, the title and craftItem's
	/// sound choice all read it. Calling show() directly keeps the place used last.
	/// </summary>
	Place place = Place.TABLE;

	// Tools have one material list per level (materials[level - 1]); any other recipe has one.
	static List<Recipe> table_recipes = new List<Recipe>(){
		new Recipe("HAMMER", new List<Mat>[]{ M("WOOD", 3, "STONE", 2), M("WOOD", 5, "ROPE", 2), M("WOOD", 6, "METAL", 4) }),
		new Recipe("SHOVEL", new List<Mat>[]{ M("WOOD", 2, "STONE", 3), M("WOOD", 4, "METAL", 2), M("METAL", 4, "SILVER", 2) }),
		new Recipe("SAW", new List<Mat>[]{ M("WOOD", 3, "STONE", 2), M("WOOD", 4, "METAL", 2), M("METAL", 4, "SILVER", 2) }),
		new Recipe("PICKAXE", new List<Mat>[]{ M("WOOD", 3, "STONE", 4), M("WOOD", 4, "METAL", 3), M("METAL", 5, "GOLD", 1) }),
		new Recipe("HOE", new List<Mat>[]{ M("WOOD", 3, "STONE", 2), M("WOOD", 4, "METAL", 2), M("METAL", 4, "SILVER", 2) }),
		new Recipe("SPEAR", new List<Mat>[]{ M("WOOD", 3, "STONE", 2), M("WOOD", 3, "METAL", 3), M("METAL", 4, "SILVER", 2, "GEM", 1) }),
		new Recipe("BOW", new List<Mat>[]{ M("WOOD", 4, "ROPE", 2), M("WOOD", 5, "ROPE", 3, "METAL", 1), M("WOOD", 5, "SILVER", 2, "FEATHER", 2) }),
		new Recipe("SICKLE", new List<Mat>[]{ M("WOOD", 2, "METAL", 2) }),
		new Recipe("MAGIC_STAFF", new List<Mat>[]{ M("WOOD", 5, "CRYSTAL", 1, "GEM", 2) }),
		new Recipe("ROPE", new List<Mat>[]{ M("FERN", 2) }),
		new Recipe("TENT", new List<Mat>[]{ M("WOOD", 4, "ROPE", 3) }),
		new Recipe("ARROW", new List<Mat>[]{ M("WOOD", 1, "STONE", 1) }),
		new Recipe("FISHINGROD", new List<Mat>[]{ M("WOOD", 2, "ROPE", 1) }),
		new Recipe("SILVER", new List<Mat>[]{ M("SILVER_STONE", 3) }),
		new Recipe("GOLD", new List<Mat>[]{ M("GOLD_STONE", 3) }),
		new Recipe("CAULDRON", new List<Mat>[]{ M("METAL", 3) }),
		new Recipe("THREAD", new List<Mat>[]{ M("LINEN", 2) }),
		new Recipe("FABRIC", new List<Mat>[]{ M("THREAD", 3) }),
		new Recipe("COAT", new List<Mat>[]{ M("PEEL", 3, "THREAD", 1) }),
		new Recipe("TIE", new List<Mat>[]{ M("FABRIC", 1) }),
		new Recipe("PAINT", new List<Mat>[]{ M("HIBISCUS", 1, "VIOLET", 1, "WATER_BOTTLE", 1) }),
		new Recipe("FRAGANCE", new List<Mat>[]{ M("HIBISCUS", 2, "VIOLET", 1, "BOTTLE", 1) }),
		new Recipe("RING", new List<Mat>[]{ M("SILVER", 1, "GEM", 1) }),
		new Recipe("NECKLACE", new List<Mat>[]{ M("GOLD", 1, "SAPPHIRE", 1) }),
		new Recipe("TIARA", new List<Mat>[]{ M("GOLD", 2, "GEM", 1) }),
		new Recipe("BATTLE_FEATHER", new List<Mat>[]{ M("FEATHER", 2, "BLOOD", 1) }),
		new Recipe("GOLDEN_FEATHER", new List<Mat>[]{ M("FEATHER", 1, "GOLD", 1) })
	};

	/// <summary>
	/// Shared by the campfire and the kitchen, since both open with showCraft(true).
	/// </summary>
	static List<Recipe> cooking_recipes = new List<Recipe>(){
		new Recipe("BREAD", new List<Mat>[]{ M("WHEAT", 2) }),
		new Recipe("FISH_SOUP", new List<Mat>[]{ M("FISH1", 1, "WATER_BOTTLE", 1) }),
		new Recipe("VEGETABLES_SOUP", new List<Mat>[]{ M("CARROT", 1, "RADISH", 1, "WATER_BOTTLE", 1) }),
		new Recipe("MEAT_STEW", new List<Mat>[]{ M("MEAT", 2, "CARROT", 1) }),
		new Recipe("FISH_SKEWER", new List<Mat>[]{ M("FISH1", 2, "WOOD", 1) }),
		new Recipe("ROASTED_VEGETABLES", new List<Mat>[]{ M("CARROT", 1, "GREEN_PEPPER", 1, "TOMATO", 1) }),
		new Recipe("SALAD", new List<Mat>[]{ M("TOMATO", 1, "GREEN_PEPPER", 1, "BROCOLLI", 1) }),
		new Recipe("SUSHI", new List<Mat>[]{ M("FISH2", 1, "GREEN_LAYER", 1) }),
		new Recipe("CHEESE", new List<Mat>[]{ M("MILK", 2) }),
		new Recipe("PIZZA", new List<Mat>[]{ M("FLOUR", 1, "TOMATO", 1, "CHEESE", 1) }),
		new Recipe("PIE", new List<Mat>[]{ M("FLOUR", 1, "APPLE", 2) }),
		new Recipe("CAKE", new List<Mat>[]{ M("FLOUR", 2, "EGGS", 1, "MILK", 1) }),
		new Recipe("DONUT", new List<Mat>[]{ M("FLOUR", 1, "EGGS", 1, "HONEY", 1) }),
		new Recipe("BISCUIT", new List<Mat>[]{ M("FLOUR", 1, "CHOCOLATE", 1) }),
		new Recipe("FLAN", new List<Mat>[]{ M("MILK", 1, "EGGS", 1) }),
		new Recipe("ICECREAM", new List<Mat>[]{ M("MILK", 1, "ICE", 1, "STRAWBERRY", 1) }),
		new Recipe("CANDY", new List<Mat>[]{ M("HONEY", 1, "STRAWBERRY", 1) }),
		new Recipe("FRUIT_COMBO", new List<Mat>[]{ M("APPLE", 1, "GRAPE", 1, "PINEAPPLE", 1) }),
		new Recipe("JUICE", new List<Mat>[]{ M("PINEAPPLE", 1, "STRAWBERRY", 1) }),
		new Recipe("WINE", new List<Mat>[]{ M("GRAPE", 3) }),
		// Potions are brewed in the cauldron too.
		new Recipe("HEALTH_POTION", new List<Mat>[]{ M("SALVIA", 2, "WATER_BOTTLE", 1) }),
		new Recipe("ENERGY_POTION", new List<Mat>[]{ M("MUSHROOM_YELLOW", 2, "WATER_BOTTLE", 1) }),
		new Recipe("LEAFS_POTION", new List<Mat>[]{ M("FERN", 2, "WATER_BOTTLE", 1) }),
		new Recipe("ADVENTURE_POTION", new List<Mat>[]{ M("MUSHROOM_BLUE", 1, "MUSHROOM_RED", 1, "WATER_BOTTLE", 1) }),
		new Recipe("LUCK_POTION", new List<Mat>[]{ M("HIBISCUS", 1, "GEM", 1, "WATER_BOTTLE", 1) }),
		new Recipe("LOVE_POTION", new List<Mat>[]{ M("VIOLET", 2, "HONEY", 1) }),
		new Recipe("ANGEL_POTION", new List<Mat>[]{ M("FEATHER", 2, "CRYSTAL", 1) }),
		new Recipe("LEVEL_POTION", new List<Mat>[]{ M("DIAMOND", 1, "WATER_BOTTLE", 1) })
	};

	static List<Recipe> windmill_recipes = new List<Recipe>(){
		new Recipe("FLOUR", new List<Mat>[]{ M("WHEAT", 2) }),
		new Recipe("STRAW", new List<Mat>[]{ M("WHEAT", 1) })
	};

	/// <summary>
	/// Builds one material list of one to three (key, count) pairs. A pair is added only when its
	/// key is not null, so M("WOOD", 3, "STONE", 2) gives two Mats and M("FERN", 2) gives one.
	/// </summary>
	static List<Mat> M(string key1, int n1, string key2 = null, int n2 = 0, string key3 = null, int n3 = 0)
	{
		List<Mat> list = new List<Mat>();
		list.Add(new Mat(key1, n1));
		if (key2 != null) list.Add(new Mat(key2, n2));
		if (key3 != null) list.Add(new Mat(key3, n3));
		return list;
	}

	public void showCraft(bool b_cooking)
	{
		// There is no windmill here; only showWindMillCraft selects that place.
		place = b_cooking ? Place.COOKING : Place.TABLE;
		show();
	}

	public void showWindMillCraft()
	{
		// Flour is unlocked the first time a windmill opens, as bread is at the first cooking.
		if (!MainActivity.getInstance().checkCraftRecipe("FLOUR"))
		{
			// After this call FLOUR lists at level 1. STRAW gets no such unlock here, so it
			// appears only once its own flag is set.
			MainActivity.getInstance().enableCraftRecipe("FLOUR", true);
		}
		place = Place.WINDMILL;
		show();
	}

	public void show()
	{
		base.show();

		SoundManagerActivity.getInstance().PlaySound(SoundManagerActivity.open_door, 0, false, 0.3f);

		// Each title comes from the "General" language table and is upper-cased.
		if (place == Place.COOKING)
			title.text = Language.Get("cook", "General").ToUpper();
		else if (place == Place.WINDMILL)
			title.text = Language.Get("windmill", "General").ToUpper();
		else
			title.text = Language.Get("craft", "General").ToUpper();

		// The list is rebuilt on every opening, so the counts reflect the bag at that moment.
		LoadRecipes();
	}

	void Awake()
	{
		// The window starts hidden and appears only through one of the show calls.
		this.hide();
	}

	private List<Recipe> getRecipes()
	{
		if (place == Place.COOKING) return cooking_recipes;
		if (place == Place.WINDMILL) return windmill_recipes;
		return table_recipes;
	}

	private bool isTool(string key)
	{
		// This is a case-sensitive match on the names of Params.Tool members, so a recipe is
		// treated as a tool only if its name is exactly one of them.
		return Enum.IsDefined(typeof(Params.Tool), key);
	}

	// The level this recipe makes now (1 for a plain item), or 0 when it is not unlocked. A tool
	// makes its next level, with that level's flag (e.g. HAMMER2_enabled while HAMMER_LV is 1).
	private int getCraftLevel(Recipe recipe)
	{
		if (isTool(recipe.name))
		{
			// The saved level is read as a string and parsed. For example, HAMMER_LV "1" gives lvl
			// 2, and HAMMER2_enabled is then checked.
			int lvl = int.Parse(AppPlayerPrefs.getValue(recipe.name + "_LV", AppPlayerPrefs.PARAM_TYPE.INT)) + 1;
			// Past the recipe's n_levels (for example lvl 4 when n_levels is 3), the tool is
			// hidden and cannot be crafted again.
			if (lvl > recipe.n_levels)
				return 0;
			return MainActivity.getInstance().checkCraftRecipe(recipe.name + lvl) ? lvl : 0;
		}
		// A plain item is always level 1, so its only material list is materials[0].
		return MainActivity.getInstance().checkCraftRecipe(recipe.name) ? 1 : 0;
	}

	private void LoadRecipes()
	{
		// The templates stay inactive. Their clones are switched on only after they are filled.
		slot_recipe_ref.SetActive(false);
		slot_material_ref.SetActive(false);

		for (int i = 0; i < recipes_slots.Count; i++)
		{
			// The old slots are removed before the new ones are added, so repeated listings do not
			// pile up.
			Destroy(recipes_slots[i].gameObject);
		}
		recipes_slots.Clear();

		List<Recipe> recipes = getRecipes();
		for (int i = 0; i < recipes.Count; i++)
		{
			int lvl = getCraftLevel(recipes[i]);
			// A locked recipe gets no slot, and it does not count toward the content height.
			if (lvl == 0)
				continue;

			GameObject new_slot = GameObject.Instantiate(slot_recipe_ref) as GameObject;
			new_slot.transform.SetParent(recipes_content);
			// Scale is reset after reparenting under the UI content, so the clone keeps the
			// template's size.
			new_slot.transform.localScale = new Vector3(1, 1, 1);

			ShopSlotItem slot = new_slot.GetComponent<ShopSlotItem>();
			slot.key = recipes[i].name;
			// The action string matches craftItem's name, and key is the value that method takes.
			slot.action = "craftItem";
			slot.item_name.text = Language.Get(recipes[i].name.ToLower(), "Items");
			if (isTool(recipes[i].name))
			{
				// The tool icon is looked up as name-level, for example "HAMMER-2". The count
				// shows the level that will be made, not a bag amount.
				slot.item_icon.sprite = MainActivity.getInstance().Main_GUI.getToolIcon(recipes[i].name + "-" + lvl);
				slot.item_count.text = "LV " + lvl;
			}
			else
			{
				slot.item_icon.sprite = MainActivity.getInstance().Main_GUI.getItemIcon(recipes[i].name);
				// A plain item shows how many are already in the bag.
				slot.item_count.text = ItemsActivity.getInstance().getInventoryNumObject(recipes[i].name).ToString();
			}

			// The list for the level about to be made is used. HAMMER at lvl 2 needs WOOD 5 and
			// ROPE 2.
			List<Mat> materials = recipes[i].materials[lvl - 1];
			for (int j = 0; j < materials.Count; j++)
			{
				GameObject new_material = GameObject.Instantiate(slot_material_ref) as GameObject;
				new_material.transform.SetParent(new_slot.transform);
				new_material.transform.localScale = new Vector3(1, 1, 1);

				int have = ItemsActivity.getInstance().getInventoryNumObject(materials[j].key);
				ShopSlotItem material = new_material.GetComponent<ShopSlotItem>();
				material.key = materials[j].key;
				material.item_icon.sprite = MainActivity.getInstance().Main_GUI.getItemIcon(materials[j].key);
				material.item_name.text = Language.Get(materials[j].key.ToLower(), "Items");
				// Shows held over needed. For example, 3 WOOD against 5 reads "3/5" in the
				// disabled color.
				material.item_count.text = have + "/" + materials[j].number;
				material.item_count.color = have >= materials[j].number ? enabled_color : disabled_color;

				new_material.SetActive(true);
			}

			new_slot.SetActive(true);
			recipes_slots.Add(slot);
		}

		// The list scrolls back to the top. Its height is 160 per shown recipe, so 6 slots give
		// 960.
		recipes_content.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
		recipes_content.GetComponent<RectTransform>().sizeDelta = new Vector2(800, 160 * recipes_slots.Count);
	}

	// Craft button of a recipe slot
	public void craftItem(string key)
	{
		// Only the current place's table is searched, so a key from another place changes nothing.
		Recipe recipe = getRecipes().Find(delegate (Recipe r){ return r.name == key; });
		if (recipe == null)
			return;

		// The level is worked out again rather than taken from the slot, so it matches the flags
		// at the moment of the click.
		int lvl = getCraftLevel(recipe);
		if (lvl == 0)
			return;

		List<Mat> materials = recipe.materials[lvl - 1];
		// Every material is checked before any is taken. If one is short, nothing is removed and
		// only the alert sound plays.
		for (int i = 0; i < materials.Count; i++)
		{
			if (ItemsActivity.getInstance().getInventoryNumObject(materials[i].key) < materials[i].number)
			{
				SoundManagerActivity.getInstance().PlaySound(SoundManagerActivity.alert_bad, 0, false, 1f);
				return;
			}
		}

		for (int i = 0; i < materials.Count; i++)
		{
			// These removals run only after the whole check above has passed.
			ItemsActivity.getInstance().removeInventoryNumObject(materials[i].key, materials[i].number, true);
		}

		if (isTool(key))
		{
			// isTool has already confirmed that key names a Params.Tool member, so it can be
			// parsed directly. The tool is then raised, and the quest conditions are checked with
			// it.
			Params.Tool tool = (Params.Tool)Enum.Parse(typeof(Params.Tool), key);
			MainActivity.getInstance().updateTool(tool);
			QuestActivity.getInstance().CheckCondition(tool);
			SoundManagerActivity.getInstance().PlaySound(SoundManagerActivity.create_tool, 0, false, 1f);
		}
		else
		{
			// Each craft gives exactly one item.
			ItemsActivity.getInstance().addInventoryNumObject(key, 1, true);
			// Potions get their own sound even though they sit in the cooking list, so this test
			// comes before the place test.
			if (key.EndsWith("_POTION"))
				SoundManagerActivity.getInstance().PlaySound(SoundManagerActivity.create_potion, 0, false, 1f);
			else if (place == Place.COOKING)
				SoundManagerActivity.getInstance().PlaySound(SoundManagerActivity.cook, 0, false, 1f);
			else
				SoundManagerActivity.getInstance().PlaySound(SoundManagerActivity.create_material, 0, false, 1f);
		}

		// The bag changed: list the recipes again.
		LoadRecipes();
	}
}
