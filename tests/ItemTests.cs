/*
 * Jobs 34-39: the bag, eating, drinking and using items, item effects, the pantry, the world map
 * and the portals.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Checks the bag, using items, the pantry, the world map and the portals in a running game. Items
/// are seeded through the ItemsActivity singleton, and taps are scripted on UI paths. Bag and
/// pantry slots are reached by path with a one-based index, so the order in which items are added
/// decides which slot a tap hits. The helpers open the bag and read the names of its active slots,
/// which is how filtering and removal are observed.
/// </summary>
public class ItemTests
{
	/// <summary>
	/// Both properties are looked up on every access, so each test reads the objects of its own
	/// running game.
	/// </summary>
	static ItemsActivity Items { get { return ItemsActivity.getInstance(); } }
	static Character Mun { get { return MainActivity.getInstance().character; } }
	// the bag's n-th slot is Slot + "[n]"; the bag lists in the order of ItemsActivity's items
	const string Slot = "/Canvas/InventoryGUI/inventory_content/SlotItem(Clone)";

	static string[] SlotNames(Transform content)
	{
		// Passing false skips inactive slots, so only the items the current filter shows are
		// named, in child order.
		return content.gameObject.GetComponentsInChildren<SlotItem>(false).Select(x => x.item_name.text).ToArray();
	}

	static InventoryGUI OpenBag(Game game)
	{
		// Tapping bag_GO opens the bag; the InventoryGUI is then found by path and returned for
		// reading.
		game.Do("tap /Canvas/MainGUI/bag_GO");
		return Game.Get<InventoryGUI>("/Canvas/InventoryGUI");
	}

	// --- 34: bag ---

	[Fact]
	public void TheMaterialsFilterListsOnlyMaterials()
	{
		using (var game = Game.Played())
		{
			Items.addInventoryNumObject("WOOD", 3);
			Items.addInventoryNumObject("SNACK", 1);
			InventoryGUI bag = OpenBag(game);
			// filter2 leaves only the wood listed. Capacity still reads 4/100, the 3 WOOD plus 1
			// SNACK, and the choice is saved as inventory_filter 2.
			game.Do("tap /Canvas/InventoryGUI/filter2");
			Assert.Equal(new[] { Language.Get("wood", "Items") }, SlotNames(bag.inventory_content));
			Assert.Equal("4/100", bag.capacity.text);
			Assert.Equal(2, PlayerPrefs.GetInt("inventory_filter"));
		}
	}

	[Fact]
	public void TheDeleteButtonDropsAnItemFromTheBag()
	{
		using (var game = Game.Played())
		{
			Items.addInventoryNumObject("BREAD", 2);
			Items.addInventoryNumObject("WOOD", 3);
			Items.addInventoryNumObject("STONE", 4);
			OpenBag(game);
			// The first tap turns on delete mode. Slot [2] is WOOD, the second item added;
			// dropping it removes all three pieces while BREAD and STONE stay.
			game.Do("tap /Canvas/InventoryGUI/delete_btn", "tap " + Slot + "[2]/delete_btn");
			Assert.Equal(0, Items.getInventoryNumObject("WOOD"));
			Assert.Equal(4, Items.getInventoryNumObject("STONE"));
			InventoryGUI bag = Game.Get<InventoryGUI>("/Canvas/InventoryGUI");
			Assert.Equal(new[] { Language.Get("bread", "Items"), Language.Get("stone", "Items") }, SlotNames(bag.inventory_content));
		}
	}

	[Fact]
	public void TheChosenFilterIsKeptForTheNextStart()
	{
		using (var first = Game.Played())
		{
			Items.addInventoryNumObject("WOOD", 3);
			Items.addInventoryNumObject("SNACK", 1);
			OpenBag(first);
			first.Do("tap /Canvas/InventoryGUI/filter2");
			// A second game started from the first game's data opens the bag already filtered to
			// wood.
			using (var game = new Game(data: first.data))
				Assert.Equal(new[] { Language.Get("wood", "Items") }, SlotNames(OpenBag(game).inventory_content));
		}
	}

	// --- 35: eat, drink or use ---

	[Fact]
	public void EatingBreadFeedsAndTakesOne()
	{
		using (var game = Game.Played())
		{
			Items.addInventoryNumObject("BREAD", 2);
			Mun.current_HUNGRY = 50;
			OpenBag(game);
			// The bread is the only item, so it sits in slot [1], and its card offers eat_btn.
			game.Do("tap " + Slot + "[1]");
			DescriptionGUI description = Game.Get<DescriptionGUI>("/Canvas/DescriptionGUI");
			Assert.True(description.eat_btn.activeSelf);
			game.Do("tap /Canvas/DescriptionGUI/eat_btn");
			Assert.Equal(1, Items.getInventoryNumObject("BREAD"));
			// Eating adds the bread's own hungry_value to the hunger of 50, takes one bread and
			// closes the card.
			Assert.Equal(50 + Items.inventory_items.Find(x => x.key == "BREAD").hungry_value, Items.getStatusParam("HUNGRY"));
			Assert.False(description.is_visible);
		}
	}

	[Fact]
	public void BottledWaterQuenchesThirstOnlyToHalf()
	{
		using (var game = Game.Played())
		{
			Items.addInventoryNumObject("WATER_BOTTLE", 1);
			Mun.current_THIRST = 40;
			OpenBag(game);
			game.Do("tap " + Slot + "[1]", "tap /Canvas/DescriptionGUI/eat_btn");
			// From 40 the bottle brings THIRST to 50 and no higher.
			Assert.Equal(50, Items.getStatusParam("THIRST"));
			Assert.Equal(0, Items.getInventoryNumObject("WATER_BOTTLE"));
			Items.addInventoryNumObject("WATER_BOTTLE", 1);	// above half it adds nothing
			Mun.current_THIRST = 80;
			OpenBag(game);
			game.Do("tap " + Slot + "[1]", "tap /Canvas/DescriptionGUI/eat_btn");
			// From 80 THIRST stays at 80.
			Assert.Equal(80, Items.getStatusParam("THIRST"));
		}
	}

	// --- 36: item effects ---

	[Fact]
	public void AHealthPotionHealsFully()
	{
		using (var game = Game.Played())
		{
			Items.addInventoryNumObject("HEALTH_POTION", 1);
			Mun.current_PV = 10;
			OpenBag(game);
			game.Do("tap " + Slot + "[1]", "tap /Canvas/DescriptionGUI/eat_btn");
			// Healing brings PV to MAX_PV from any value, here from 10.
			Assert.Equal(Mun.MAX_PV, Items.getStatusParam("PV"));
			Assert.Equal(0, Items.getInventoryNumObject("HEALTH_POTION"));
		}
	}

	[Fact]
	public void ABandageHealsAShareAndTheAdventurePotionFillsEveryNeed()
	{
		using (var game = Game.Played())
		{
			Mun.current_PV = 10;
			Mun.useItem("BANDAGE");
			// The bandage adds 30 percent of MAX_PV, truncated; with MAX_PV 100 that gives 10 + 30
			// = 40.
			Assert.Equal(10 + (int)(Mun.MAX_PV * 0.3f), Items.getStatusParam("PV"));
			Mun.current_HUNGRY = Mun.current_THIRST = Mun.current_COLD = Mun.current_TIREDNESS = 30;
			// ADVENTURE_POTION fills all four needs from 30 to 100.
			Mun.useItem("ADVENTURE_POTION");
			foreach (string need in new[] { "HUNGRY", "THIRST", "COLD", "TIREDNESS" })
				Assert.Equal(100, Items.getStatusParam(need));
		}
	}

	// --- 37: pantry ---

	[Fact]
	public void ThePantryMovesItemsBothWays()
	{
		using (var game = new Game())
		{
			game.Do("wait 20");
			Items.addInventoryNumObject("WOOD", 3);
			// Tapping the spaceship and waiting 8 s opens the pantry and sets pantry_tuto.
			game.Do("tap /Scenario/Spaceship(Clone)", "wait 8");
			PantryGUI pantry = Game.Get<PantryGUI>("/Canvas/PantryGUI");
			Assert.True(pantry.is_visible);
			Assert.Equal(1, PlayerPrefs.GetInt("pantry_tuto"));
			// Capacity counts what is in the bag. It reads 3 WOOD here, and still 3 after one
			// SNACK comes in and one WOOD goes out.
			Assert.Equal("3/100", pantry.capacity.text);
			// Moving one SNACK out of the pantry leaves 4 there and puts 1 in the bag.
			game.Do("tap /Canvas/PantryGUI/pantry_content/PantrySlot(Clone)[1]");	// SNACK, WATER_BOTTLE
			Assert.Equal(4, Items.getPantryNumObject("SNACK"));
			Assert.Equal(1, Items.getInventoryNumObject("SNACK"));
			game.Do("tap /Canvas/PantryGUI/inventory_content/PantryInventorySlot(Clone)[1]");	// WOOD, SNACK
			Assert.Equal(2, Items.getInventoryNumObject("WOOD"));
			Assert.Equal(1, Items.getPantryNumObject("WOOD"));
			Assert.Equal("3/100", pantry.capacity.text);
		}
	}

	[Fact]
	public void AnEmptiedPantrySlotIsHidden()
	{
		using (var game = new Game())
		{
			game.Do("wait 20", "tap /Scenario/Spaceship(Clone)", "wait 8");
			PantryGUI pantry = Game.Get<PantryGUI>("/Canvas/PantryGUI");
			Shared.ShopSlotItem water = pantry.items_pantry.Find(x => x.key == "WATER_BOTTLE");
			game.Do("tap /Canvas/PantryGUI/pantry_content/PantrySlot(Clone)[2]");	// SNACK, WATER_BOTTLE
			Assert.True(water.gameObject.activeSelf);
			// The two taps move both bottles; once the pantry count reaches 0 the slot object is
			// deactivated.
			game.Do("tap /Canvas/PantryGUI/pantry_content/PantrySlot(Clone)[2]");
			Assert.False(water.gameObject.activeSelf);
			Assert.Equal(0, Items.getPantryNumObject("WATER_BOTTLE"));
			Assert.Equal(2, Items.getInventoryNumObject("WATER_BOTTLE"));
		}
	}

	// --- 38: world map ---

	[Fact]
	public void TheFirstMapShowsOnlyTheStartCell()
	{
		using (var game = Game.Played(() => PlayerPrefs.SetInt("map_tuto", 0)))
		{
			// With map_tuto 0, the first opening of the map shows its tutorial and sets map_tuto
			// to 1.
			game.Do("wait 20", "tap /Canvas/MainGUI/map_GO", "wait 1");
			MapGUI map = MainActivity.getInstance().Map_GUI;
			Assert.EndsWith(" 0%", map.exploration.text);
			Assert.False(map.map_slots[56].hide_sprite.activeSelf);
			// Only slot 56, the start cell, is uncovered; 143 other slots keep hide_sprite on, and
			// exploration ends in 0%.
			Assert.Equal(143, map.map_slots.Count(x => x.hide_sprite.activeSelf));
			Assert.Equal(1, PlayerPrefs.GetInt("map_tuto"));
			Assert.True(map.tuto.activeSelf);
		}
	}

	// --- 39: portals ---

	static void AtThePortal()
	{
		// Seeds a start in cell 87 on node 20, next to tile 21, where the taps below reach the
		// portal.
		PlayerPrefs.SetInt("first_init_scenario", 1);
		PlayerPrefs.SetInt("current_cell", 87);
		PlayerPrefs.SetInt("current_node", 20);
	}

	[Fact]
	public void ASphereSwitchesThePortalOn()
	{
		using (var game = Game.Played(AtThePortal))
		{
			game.Do("wait 20");
			Items.addInventoryNumObject("SPHERE", 1);
			// Tapping the portal with a SPHERE in the bag uses the sphere up and sets
			// first_portal_enabled; after the dialogue the character is still in cell 87 on node
			// 20.
			game.Do("tap /Scenario/Tile 21", "wait 2");
			Assert.Equal(0, Items.getInventoryNumObject("SPHERE"));
			Assert.Equal(1, PlayerPrefs.GetInt("first_portal_enabled"));
			game.Do("tap /Canvas/MainGUI/Character_dialog", "wait 8");
			Assert.Equal(87, PlayerPrefs.GetInt("current_cell"));
			Assert.Equal(20, PlayerPrefs.GetInt("current_node"));
		}
	}

	[Fact]
	public void AnOpenPortalRefusesTheNorthPortalUntilItIsOn()
	{
		// The portal is already on and cell 11 is discovered. Tapping the portal opens the map in
		// PORTAL mode; choosing cell 11 closes the map, types no_portal and leaves the character
		// in cell 87.
		using (var game = Game.Played(() => { AtThePortal(); PlayerPrefs.SetInt("first_portal_enabled", 1); PlayerPrefs.SetInt("cell_11_discovered", 1); }))
		{
			game.Do("wait 20", "tap /Scenario/Tile 21", "wait 1");
			MapGUI map = MainActivity.getInstance().Map_GUI;
			Assert.Equal(MapGUI.Mode.PORTAL, map.map_mode);
			Assert.True(map.is_visible);
			game.Do("tap /Canvas/MapGUI/map_parent/MapSlot(Clone)[12]/location_background", "wait 2");	// slot 11
			Assert.False(map.is_visible);
			Assert.Equal(Language.Get("no_portal", "Mun_dialog"), MainActivity.getInstance().Main_GUI.Dialog_text.text);
			game.Do("tap /Canvas/MainGUI/Character_dialog", "wait 8");
			Assert.Equal(87, PlayerPrefs.GetInt("current_cell"));
		}
	}
}
