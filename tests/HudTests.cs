/*
 * Jobs 23-33: the HUD, the tool belt, the dialogue box, status badges and the counter, unlock
 * notices and recipe flags, tool level-up, lantern and battery, the free-item ad offer, return to
 * base, the teleporter, sleeping and waiting.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Checks the HUD and the tools screen by driving a running game. Each test opens a game with
/// Game.Played, often seeding PlayerPrefs in the lambda it passes, then scripts taps and waits
/// through game.Do. It then reads back widgets, the ItemsActivity status values and saved prefs.
/// The MainGUI behind Hud and the PlayerPrefs keys are the shared state the assertions compare. The
/// wait lengths decide which stage of an animation, a drain tick or a transition each assertion
/// lands on, so changing one can move a check to a different stage.
/// </summary>
public class HudTests
{
	/// <summary>
	/// Looked up through MainActivity on every access rather than cached, so each test reads the
	/// MainGUI of the game it has just started.
	/// </summary>
	static MainGUI Hud { get { return MainActivity.getInstance().Main_GUI; } }

	// --- 23: HUD ---

	[Fact]
	public void StatusBarsFollowHealthAndLevel()
	{
		using (var game = Game.Played())
		{
			// MAX_PV is set before PV so the bar is scaled against 100; with PV 50, half of that,
			// the expected bar width is 55.
			MainActivity.getInstance().character.MAX_PV = 100;
			ItemsActivity.getInstance().setStatusParam("PV", 50);
			ItemsActivity.getInstance().setStatusParam("LEVEL", 3);
			Hud.updateCharacterStatus();
			Assert.Equal(55f, Hud.health_bar.sizeDelta.x);
			Assert.Equal("3", Hud.level_count.text);
		}
	}

	[Fact]
	public void HudHidesBagAndMapUntilTheMapTutorial()
	{
		// map_tuto is seeded to 0 before the game starts, so the first show() keeps both the bag
		// and the map hidden.
		using (var game = Game.Played(() => PlayerPrefs.SetInt("map_tuto", 0)))
		{
			Hud.show();
			Assert.False(Hud.bag_GO.activeSelf);
			Assert.False(Hud.map_GO.activeSelf);
			// The pref changes while the HUD is up; the second show() must read it again to turn
			// both buttons on.
			AppPlayerPrefs.recordValue("map_tuto", "1", AppPlayerPrefs.PARAM_TYPE.INT);
			Hud.show();
			Assert.True(Hud.bag_GO.activeSelf);
			Assert.True(Hud.map_GO.activeSelf);
		}
	}

	// --- 24: tool belt ---

	[Fact]
	public void SelectingTheShovelShowsItsLevelAndPutsItInHand()
	{
		// SHOVEL_LV 2 sets the shovel's level; both the expected sprite name SHOVEL-2 and the
		// prefab clone SHOVEL2 carry that level.
		using (var game = Game.Played(() => PlayerPrefs.SetInt("SHOVEL_LV", 2)))
		{
			game.Do("wait 20");
			game.Do("tap /Canvas/MainGUI/tools_group");
			ToolsGUI tools = Game.Get<ToolsGUI>("/Canvas/ToolsGUI");
			// With only SHOVEL_LV seeded, the slot holding icon 1 is expected to be shown and the
			// slot of icon 2 hidden.
			Assert.True(tools.tool_icons[1].transform.parent.gameObject.activeSelf);
			Assert.False(tools.tool_icons[2].transform.parent.gameObject.activeSelf);
			game.Do("tap /Canvas/ToolsGUI/tool1/info");	// the shovel's card, at its level
			DescriptionGUI card = Game.Get<DescriptionGUI>("/Canvas/DescriptionGUI");
			Assert.True(card.is_visible);
			Assert.Equal("Shovel", card.item_name.text);
			// The shovel's card hides eat_btn, which the bag's card shows for food.
			Assert.False(card.eat_btn.activeSelf);
			// The card is closed first, then the belt slot numbered by the enum value is tapped;
			// the HUD then shows both ability buttons, and the character holds the level-2 prefab
			// under tool_parent.
			game.Do("tap /Canvas/DescriptionGUI/close", "tap /Canvas/ToolsGUI/tool" + (int)Params.Tool.SHOVEL);
			Assert.Equal("SHOVEL-2", Hud.tool_icon.sprite.name);
			Assert.True(Hud.hability1_GO.activeSelf);
			Assert.True(Hud.hability2_GO.activeSelf);
			Assert.Equal("SHOVEL2(Clone)", MainActivity.getInstance().character.tool_parent.GetChild(0).name);
		}
	}

	[Fact]
	public void TheBowWithoutArrowsFallsBackToBareHands()
	{
		// BOW_LV 1 makes the bow selectable, but with no arrows in the bag the selection is
		// refused.
		using (var game = Game.Played(() => PlayerPrefs.SetInt("BOW_LV", 1)))
		{
			game.Do("wait 20");
			game.Do("tap /Canvas/MainGUI/tools_group");
			// The 2 s wait gives the refusal time to put selected_tool back to EMPTY and to type
			// the no_arrow line.
			game.Do("tap /Canvas/ToolsGUI/tool" + (int)Params.Tool.BOW, "wait 2");
			Assert.Equal(Params.Tool.EMPTY, Hud.selected_tool);
			Assert.Equal(Language.Get("no_arrow", "Mun_dialog"), Hud.Dialog_text.text);
		}
	}

	// --- 25: dialogue box ---

	[Fact]
	public void DialogueOpensTypesAndClosesAfterNext()
	{
		using (var game = Game.Played())
		{
			// After 1 s the short text is fully typed and the box is open.
			Hud.TypeTextMessage("hi", 0, 0);
			game.Do("wait 1");
			Assert.True(Hud.Character_dialog.activeSelf);
			Assert.Equal("hi", Hud.Dialog_text.text);
			// Tapping the box with nothing queued closes it; 0.6 s is enough for it to deactivate
			// and for b_typing_text to clear.
			game.Do("tap /Canvas/MainGUI/Character_dialog", "wait 0.6");
			Assert.False(Hud.Character_dialog.activeSelf);
			Assert.False(Hud.b_typing_text);
		}
	}

	[Fact]
	public void QueuedMessagesFollowEachOther()
	{
		using (var game = Game.Played())
		{
			// Both messages are queued at once. Only the first shows until the box is tapped; then
			// the box stays open with the second.
			Hud.TypeTextMessage("one", 0, 0);
			Hud.TypeTextMessage("two", 0, 0);
			game.Do("wait 1");
			Assert.Equal("one", Hud.Dialog_text.text);
			game.Do("tap /Canvas/MainGUI/Character_dialog", "wait 1");
			Assert.True(Hud.Character_dialog.activeSelf);
			Assert.Equal("two", Hud.Dialog_text.text);
		}
	}

	// --- 26: status badges and counter ---

	[Fact]
	public void CounterShowsTheChangeThenTheSumThenFades()
	{
		using (var game = Game.Played())
		{
			ElementCounterAnim counter = Hud.element_counter;
			// WOOD with a current amount of 5 and a change of 3 runs through three stages. At 0.1
			// s the counter shows 5, by 0.5 s +3 appears, and by 1 s it shows the sum 8. By 2.5 s
			// in all it hides and b_showing is false.
			Hud.showCounter("WOOD", 5, 3);
			game.Do("wait 0.1");
			Assert.Equal("5", counter.value.text);
			Assert.True(counter.value.gameObject.activeSelf);
			game.Do("wait 0.4");
			Assert.True(counter.change_value.gameObject.activeSelf);
			Assert.Equal("+3", counter.change_value.text);
			game.Do("wait 0.5");
			Assert.Equal("8", counter.value.text);
			game.Do("wait 1.5");
			Assert.False(counter.value.gameObject.activeSelf);
			Assert.False(counter.b_showing);
		}
	}

	[Fact]
	public void StateBadgeIsShownOncePerKeyAndRemoved()
	{
		using (var game = Game.Played())
		{
			Hud.ShowAlterateState("POISON");
			// A second call with the same key must not add a second slot.
			Hud.ShowAlterateState("POISON");
			game.Do("wait 0.1");
			// Passing true also counts inactive slots, so a hidden duplicate would still fail this
			// check.
			Assert.Single(Hud.alterate_states_parent.gameObject.GetComponentsInChildren<StateSlot>(true));
			Assert.Equal(Language.Get("poison", "General"), Hud.alterate_states_parent.gameObject.GetComponentsInChildren<StateSlot>(true)[0].state_name.text);
			// Hiding must remove the slot, not only deactivate it, because inactive slots are
			// counted here too.
			Hud.HideAlterateState("POISON");
			game.Do("wait 0.1");
			Assert.Empty(Hud.alterate_states_parent.gameObject.GetComponentsInChildren<StateSlot>(true));
		}
	}

	// --- 27: unlock notice and recipe flags ---

	[Fact]
	public void UnlockingAStructureSetsItsFlagAndSlidesInTheNotice()
	{
		using (var game = Game.Played())
		{
			NotifyController notify = MainActivity.getInstance().notify_controller;
			// Enabling WELL sets the flag that checkCraftRecipe reads and starts the notice; after
			// 1 s the panel has slid to x 25, compared to one decimal place.
			MainActivity.getInstance().enableCraftRecipe("WELL");
			game.Do("wait 1");
			Assert.True(MainActivity.getInstance().checkCraftRecipe("WELL"));
			Assert.Equal(Language.Get("unlock_structure", "General"), notify.notify_text.text);
			Assert.Equal(25f, notify.notify_panel.anchoredPosition.x, 1);
		}
	}

	[Fact]
	public void UnlockingAToolFlagsItsNextLevel()
	{
		// With HAMMER_LV 1, enabling HAMMER sets HAMMER2_enabled, the name plus the next level,
		// and leaves HAMMER_enabled at 0.
		using (var game = Game.Played(() => PlayerPrefs.SetInt("HAMMER_LV", 1)))
		{
			MainActivity.getInstance().enableCraftRecipe("HAMMER");
			game.Do("wait 1");
			Assert.Equal(1, PlayerPrefs.GetInt("HAMMER2_enabled"));
			Assert.Equal(0, PlayerPrefs.GetInt("HAMMER_enabled"));
			Assert.Equal(Language.Get("unlock_tool", "General"), MainActivity.getInstance().notify_controller.notify_text.text);
		}
	}

	// --- 28: tool level-up ---

	[Fact]
	public void HammerLevelTwoUnlocksItsRecipes()
	{
		using (var game = Game.Played(() => PlayerPrefs.SetInt("HAMMER_LV", 1)))
		{
			// updateTool raises HAMMER_LV from 1 to 2 and unlocks four recipes; STONE_BRIDGE stays
			// locked at this level.
			MainActivity.getInstance().updateTool(Params.Tool.HAMMER);
			Assert.Equal(2, PlayerPrefs.GetInt("HAMMER_LV"));
			foreach (string key in new string[] { "WOOD_BRIDGE", "WELL", "ROPE", "TENT" })
				Assert.True(MainActivity.getInstance().checkCraftRecipe(key), key);
			Assert.False(MainActivity.getInstance().checkCraftRecipe("STONE_BRIDGE"));
		}
	}

	[Fact]
	public void ToolLevelStopsAtThree()
	{
		using (var game = Game.Played(() => PlayerPrefs.SetInt("SAW_LV", 3)))
		{
			// At level 3, updateTool leaves SAW_LV at 3 instead of going to 4.
			MainActivity.getInstance().updateTool(Params.Tool.SAW);
			Assert.Equal(3, PlayerPrefs.GetInt("SAW_LV"));
		}
	}

	// --- 29: lantern and battery ---

	[Fact]
	public void AGameLoadedByDayLeavesTheLanternOffAndTheBatteryAsSaved()
	{
		// first_init 1, a climate_current_time of 100 and a saved battery_level of 30 make a load
		// by day; after 12 s the lantern is still off and the battery still reads 30.
		using (var game = Game.Played(() => { PlayerPrefs.SetInt("first_init", 1); PlayerPrefs.SetInt("climate_current_time", 100); PlayerPrefs.SetInt("battery_level", 30); }))
		{
			game.Do("wait 12", "tap /Canvas/MainGUI/tools_group");
			Assert.False(Hud.b_lantern);
			Assert.Equal("OFF", Game.Get<ToolsGUI>("/Canvas/ToolsGUI").lantern_state_text.text);
			Assert.Equal(30, PlayerPrefs.GetInt("battery_level"));
		}
	}

	[Fact]
	public void AnEmptyBatterySwitchesTheLanternOff()
	{
		// LANTERN_enabled makes the lantern switchable from the tools screen.
		using (var game = Game.Played(() => PlayerPrefs.SetInt("LANTERN_enabled", 1)))
		{
			game.Do("wait 9");	// dawn switches the lantern off; the drain's 7 s tick has passed
			// The charge of 1 is written after the dawn switch-off, so it is not spent before the
			// lantern is turned on.
			AppPlayerPrefs.recordValue("battery_level", "1", AppPlayerPrefs.PARAM_TYPE.INT);
			game.Do("tap /Canvas/MainGUI/tools_group");
			game.Do("tap /Canvas/ToolsGUI/lantern_GO");
			Assert.True(MainActivity.getInstance().character.lantern.activeSelf);
			game.Do("wait 10");	// the drain takes 1 every 7 s
			// Within the 10 s one tick takes the charge from 1 to 0; that switches the lantern
			// off, hides the character's lantern and types battery_off.
			Assert.False(Hud.b_lantern);
			Assert.False(MainActivity.getInstance().character.lantern.activeSelf);
			Assert.Equal(0, PlayerPrefs.GetInt("battery_level"));
			Assert.Equal(Language.Get("battery_off", "Mun_dialog"), Hud.Dialog_text.text);
		}
	}

	[Fact]
	public void ABatteryItemKeepsTheLanternCharged()
	{
		using (var game = Game.Played(() => PlayerPrefs.SetInt("LANTERN_enabled", 1)))
		{
			// With a BATTERY in the bag and the charge at 1, the lantern is still on after 15 s
			// and battery_level reads 100.
			ItemsActivity.getInstance().addInventoryNumObject("BATTERY", 1);
			AppPlayerPrefs.recordValue("battery_level", "1", AppPlayerPrefs.PARAM_TYPE.INT);
			game.Do("wait 8");
			game.Do("tap /Canvas/MainGUI/tools_group");
			game.Do("tap /Canvas/ToolsGUI/lantern_GO", "wait 15");
			Assert.True(Hud.b_lantern);
			Assert.Equal(100, PlayerPrefs.GetInt("battery_level"));
		}
	}

	// --- 30: free-item ad offer ---

	[Fact]
	public void NoAdIsReadySoNoOfferShowsAndShowAdPaysNothing()
	{
		using (var game = Game.Played())
		{
			ItemsActivity items = ItemsActivity.getInstance();
			// With no ad ready, ShowRewardAdvice leaves ad_slot hidden.
			MainActivity.getInstance().ShowRewardAdvice();
			Assert.False(Hud.ad_slot.activeSelf);
			// The item count is summed over all inventory_items before and after the tap, so any
			// reward would change the total.
			int before = items.inventory_items.ConvertAll(x => items.getInventoryNumObject(x.key)).Sum();
			// The tap on the inactive slot is expected to record exactly one error in
			// Program.errors, which the test then sets back to 0.
			Program.Do("tap /Canvas/MainGUI/ad_slot");	// hidden: no active object
			Assert.Equal(1, Program.errors);
			Program.errors = 0;
			Assert.Equal(before, items.inventory_items.ConvertAll(x => items.getInventoryNumObject(x.key)).Sum());
		}
	}

	// --- 31: return to base ---

	[Fact]
	public void TheTransporterTakesYouBackToTheSpaceship()
	{
		// The game starts in cell 57 on node 35 with first_init_scenario set. After the
		// confirmation, a tap past the dialogue and 8 s of travel, both scenario_manager and the
		// saved prefs show cell 56, node 36.
		using (var game = Game.Played(() => { PlayerPrefs.SetInt("first_init_scenario", 1); PlayerPrefs.SetInt("current_cell", 57); PlayerPrefs.SetInt("current_node", 35); }))
		{
			game.Do("wait 20");
			game.Do("tap /Canvas/MainGUI/tools_group");
			game.Do("tap /Canvas/ToolsGUI/transporter_GO");
			Assert.True(Hud.confirmation_panel.activeSelf);
			game.Do("tap /Canvas/MainGUI/confirmation_panel/yes", "wait 2", "tap /Canvas/MainGUI/Character_dialog", "wait 8");
			Assert.Equal(56, MainActivity.getInstance().scenario_manager.current_cell);
			Assert.Equal(56, PlayerPrefs.GetInt("current_cell"));
			Assert.Equal(36, PlayerPrefs.GetInt("current_node"));
			Assert.False(Hud.confirmation_panel.activeSelf);
		}
	}

	// --- 32: teleporter device ---

	[Fact]
	public void TheTeleporterTakesYouToADiscoveredCell()
	{
		// Only cell 44 is seeded as discovered; the teleporter button shows only once a TELEPORTER
		// is in the bag.
		using (var game = Game.Played(() => PlayerPrefs.SetInt("cell_44_discovered", 1)))
		{
			ToolsGUI tools = Game.Get<ToolsGUI>("/Canvas/ToolsGUI");
			game.Do("wait 20");
			game.Do("tap /Canvas/MainGUI/tools_group");
			Assert.False(tools.teleporter_GO.activeSelf);
			ItemsActivity.getInstance().addInventoryNumObject("TELEPORTER", 1);
			// Tapped again so the tools screen is rebuilt after the item was added.
			game.Do("tap /Canvas/MainGUI/tools_group");
			Assert.True(tools.teleporter_GO.activeSelf);
			game.Do("tap /Canvas/ToolsGUI/teleporter_GO", "wait 1");
			MapGUI map = MainActivity.getInstance().Map_GUI;
			Assert.Equal(MapGUI.Mode.TELEPORT, map.map_mode);
			// In TELEPORT mode the discovered cell's location_background is shown so that it can
			// be tapped.
			Assert.True(map.map_slots[44].location_background.gameObject.activeSelf);
			// The index in these paths is one above the slot index, so [45] is map_slots[44].
			game.Do("tap /Canvas/MapGUI/map_parent/MapSlot(Clone)[45]/location_background",	// slot 44
				"wait 2", "tap /Canvas/MainGUI/Character_dialog", "wait 8");
			// The jump lands on node 2 of cell 44.
			Assert.Equal(44, PlayerPrefs.GetInt("current_cell"));
			Assert.Equal(2, PlayerPrefs.GetInt("current_node"));
		}
	}

	// --- 33: sleep and wait ---

	[Fact]
	public void SleepingUsesUpTheLastNightOfATent()
	{
		using (var game = Game.Played())
		{
			game.Do("wait 20");
			ItemsActivity.getInstance().addInventoryNumObject("TENT", 1);
			// TENT_count 1 makes this the tent's last night; sleeping uses the tent up, and
			// TENT_count then reads 3.
			AppPlayerPrefs.recordValue("TENT_count", "1", AppPlayerPrefs.PARAM_TYPE.INT);
			MainActivity.getInstance().character.current_TIREDNESS = 40;
			// The day flag is read before sleeping so the test can require that sleep flips it.
			bool day = MainActivity.getInstance().climate.b_day;
			game.Do("tap /Canvas/MainGUI/tools_group");
			game.Do("tap /Canvas/ToolsGUI/tent_GO", "wait 5");
			Assert.Equal(0, ItemsActivity.getInstance().getInventoryNumObject("TENT"));
			Assert.Equal(3, PlayerPrefs.GetInt("TENT_count"));
			// From TIREDNESS 40, sleeping fills it to 100, and HUNGRY reads 80 afterwards.
			Assert.Equal(100, ItemsActivity.getInstance().getStatusParam("TIREDNESS"));
			Assert.Equal(80, ItemsActivity.getInstance().getStatusParam("HUNGRY"));
			Assert.NotEqual(day, MainActivity.getInstance().climate.b_day);
		}
	}

	[Fact]
	public void WaitingRestsHalfwayAndCostsFood()
	{
		using (var game = Game.Played())
		{
			game.Do("wait 20");
			MainActivity.getInstance().character.current_TIREDNESS = 40;
			game.Do("tap /Canvas/MainGUI/tools_group");
			game.Do("tap /Canvas/ToolsGUI/wait_GO", "wait 5");
			// From 40, waiting raises TIREDNESS by 50 to 90 rather than to 100; HUNGRY and THIRST
			// both read 80 afterwards.
			Assert.Equal(90, ItemsActivity.getInstance().getStatusParam("TIREDNESS"));
			Assert.Equal(80, ItemsActivity.getInstance().getStatusParam("HUNGRY"));
			Assert.Equal(80, ItemsActivity.getInstance().getStatusParam("THIRST"));
		}
	}
}
