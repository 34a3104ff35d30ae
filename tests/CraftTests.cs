/*
 * Jobs 48-50: crafting at a table and cooking at a campfire (CraftGUI), fishing, and feeding an
 * animal. Start cell 56, the character on node 35 next to tile 36; water at 13, 14 and 22.
 */
using UnityEngine;
using Xunit;

/// <summary>
/// Most tests wait 20 s first so the start cell's setup is done before they act.
/// </summary>
public class CraftTests
{
	/// <summary>
	/// Looked up on every use, so each test reads the live object of its own game.
	/// </summary>
	static ScenarioManager Scenario { get { return Game.Get<ScenarioManager>("/Scenario"); } }
	static ItemsActivity Items { get { return ItemsActivity.getInstance(); } }
	static CraftGUI Craft { get { return Game.Get<CraftGUI>("/Canvas/CraftGUI"); } }
	const string FirstRecipe = "/Canvas/CraftGUI/recipes_content/RecipeSlot(Clone)[1]";

	// builds a structure of the hammer's list on tile 36, its materials given
	static void Build(Game game, Params.Structure structure)
	{
		// Gives exactly the materials the structure's build entry lists, so the build cannot fail
		// for lack of them.
		foreach (Mat mat in MainActivity.getInstance().builds_manager.builds[(int)structure].materials)
			Items.addInventoryNumObject(mat.key, mat.number);
		// The hammer and the structure's recipe are set directly. The build then goes through a
		// player's taps: tools, hammer, its first ability, the structure button, and tile 36's
		// edit marker, with 7 s to finish.
		MainActivity.getInstance().updateTool(Params.Tool.HAMMER);
		MainActivity.getInstance().enableCraftRecipe(structure.ToString(), true);
		game.Do("tap /Canvas/MainGUI/tools_group", "tap /Canvas/ToolsGUI/tool" + (int)Params.Tool.HAMMER, "tap /Canvas/MainGUI/hability1_GO",
			"tap /Canvas/StructuresGUI/struct_buttons_" + (int)structure, "tap /Scenario/Tile 36/EditTile", "wait 7");
	}

	[Fact]
	public void TableListsTheHammersNextLevelAndCraftsIt()
	{
		using (var game = Game.Played())
		{
			game.Do("wait 20");
			Build(game, Params.Structure.TABLE);
			// Five wood and two rope are what the hammer's next level costs, as the zero count
			// after crafting shows.
			MainActivity.getInstance().enableCraftRecipe("HAMMER", true);
			Items.addInventoryNumObject("WOOD", 5);
			Items.addInventoryNumObject("ROPE", 2);
			game.Do("tap /Scenario/Tile 36");
			Assert.True(Craft.is_visible);
			// Single fails unless the table lists this one recipe only.
			Assert.Equal("HAMMER", Assert.Single(Craft.recipes_slots).key);
			// HAMMER_LV starts at 1, as the next test asserts, so the slot offers level 2.
			Assert.Equal("LV 2", Craft.recipes_slots[0].item_count.text);
			game.Do("tap " + FirstRecipe);
			Assert.Equal(2, PlayerPrefs.GetInt("HAMMER_LV"));
			// Crafting hammer level 2 also switches on the wood bridge recipe.
			Assert.Equal(1, PlayerPrefs.GetInt("WOOD_BRIDGE_enabled"));
			Assert.Equal(0, Items.getInventoryNumObject("WOOD") + Items.getInventoryNumObject("ROPE"));
		}
	}

	[Fact]
	public void CraftingWithoutEveryMaterialChangesNothing()
	{
		using (var game = Game.Played())
		{
			game.Do("wait 20");
			MainActivity.getInstance().updateTool(Params.Tool.HAMMER);
			MainActivity.getInstance().enableCraftRecipe("HAMMER", true);
			Items.addInventoryNumObject("WOOD", 5);
			// One rope short of the two the recipe takes.
			Items.addInventoryNumObject("ROPE", 1);
			Craft.showCraft(false);	// as the table does
			game.Do("tap " + FirstRecipe);
			Assert.Equal(1, PlayerPrefs.GetInt("HAMMER_LV"));
			Assert.Equal(5, Items.getInventoryNumObject("WOOD"));
			Assert.Equal(1, Items.getInventoryNumObject("ROPE"));
		}
	}

	[Fact]
	public void CookingAtACampfireMakesAKitchenAndCooksBread()
	{
		using (var game = Game.Played())
		{
			game.Do("wait 20");
			Build(game, Params.Structure.CAMPFIRE);
			// With a cauldron in the bag, option2 makes the campfire structure 20 and takes the
			// cauldron.
			Items.addInventoryNumObject("CAULDRON", 1);
			Items.addInventoryNumObject("WHEAT", 2);
			MainActivity.getInstance().climate.rain_heavy.SetActive(false);	// a fire does not burn in heavy rain
			game.Do("tap /Scenario/Tile 36", "tap /Canvas/ActionsGUI/option2");
			Assert.Equal(20, Scenario.cell.structure[36]);
			Assert.Equal(0, Items.getInventoryNumObject("CAULDRON"));
			// The single recipe offered is bread, and the two wheat are spent on it.
			Assert.Equal("BREAD", Assert.Single(Craft.recipes_slots).key);
			game.Do("tap " + FirstRecipe);
			Assert.Equal(1, Items.getInventoryNumObject("BREAD"));
			Assert.Equal(0, Items.getInventoryNumObject("WHEAT"));
		}
	}

	// the fish bites when its clip's event fires: reeled during the bite it is caught, before it not
	[Fact]
	public void FishingCatchesAFishOnlyDuringTheBite()
	{
		using (var game = Game.Played())
		{
			game.Do("wait 20");
			// Two larvae so that one cast's bait use shows as a count of 1.
			Items.addInventoryNumObject("LARVA", 2);
			Items.addInventoryNumObject("FISHINGROD", 1);
			GameObject signal = MainActivity.getInstance().scenario_manager.nodes[13].GetComponent<BlockController>().fish_signal;
			signal.SetActive(true);	// the one-in-twenty draw
			// Tapping tile 21 walks the character beside water tile 13, with 5 s for the walk. The
			// signal is then tapped.
			game.Do("tap /Scenario/Tile 21", "wait 5", "tap /Scenario/Tile 13/Fish_signal");
			Assert.True(Game.Get<ActionsGUI>("/Canvas/ActionsGUI").is_visible);
			game.Do("tap /Canvas/ActionsGUI/option1", "wait 3.5");	// the fade's 0.5 s, then 3 s: within the bite
			Assert.Equal(1, Items.getInventoryNumObject("LARVA"));
			// Game.Find fails the test unless the bite alert is active at this moment.
			Game.Find("/Canvas/FishingGUI/fish_scene/fish/fish_alert");
			game.Do("tap /Canvas/FishingGUI/fish_scene", "wait 5");
			// Either of two fish may be drawn, so their sum is checked.
			Assert.Equal(1, Items.getInventoryNumObject("FISH1") + Items.getInventoryNumObject("FISH2"));
			Assert.Equal(1, PlayerPrefs.GetInt("FISHINGROD_enabled"));
			Assert.False(Game.Get<FishingGUI>("/Canvas/FishingGUI").is_visible);

			signal.SetActive(true);	// fishing used it up: another draw
			// 0.6 s is past the 0.5 s fade but before the bite.
			game.Do("tap /Scenario/Tile 13/Fish_signal", "tap /Canvas/ActionsGUI/option1", "wait 0.6");
			// GameObject.Find gives null while the alert is inactive.
			Assert.Null(GameObject.Find("/Canvas/FishingGUI/fish_scene/fish/fish_alert"));
			game.Do("tap /Canvas/FishingGUI/fish_scene");
			Assert.Equal(Language.Get("fish_no_caught", "Mun_dialog"), Game.Get<FishingGUI>("/Canvas/FishingGUI").info_text.text);
			game.Do("wait 5");
			// Reeling too early adds no second fish.
			Assert.Equal(1, Items.getInventoryNumObject("FISH1") + Items.getInventoryNumObject("FISH2"));
		}
	}

	[Fact]
	public void FeedingAPigARadishMakesItFollowAndDropMeat()
	{
		// The pref is set before the first scene is built, so the pig is placed from it and can be
		// found under /Animals.
		using (var game = new Game(before: () => PlayerPrefs.SetString("Animal_8_location", "56,20")))
		{
			game.Do("wait 20");
			Items.addInventoryNumObject("RADISH", 1);
			AnimalController pig = Game.Find("/Animals/PIG(Clone)").GetComponent<AnimalController>();
			ActionsGUI actions = Game.Get<ActionsGUI>("/Canvas/ActionsGUI");
			for (int i = 0; i < 10 && !actions.is_visible; i++)	// it wanders: run after it as a player does
				game.Do("tap /Animals/PIG(Clone)", "wait 2");
			Assert.True(actions.is_visible);
			game.Do("tap /Canvas/ActionsGUI/option1");
			// The radish is used up by feeding.
			Assert.Equal(0, Items.getInventoryNumObject("RADISH"));
			Assert.Equal(AnimalController.action.FOLLOW, pig.animal_action);
			Assert.Equal("MEAT", Game.Get<PickableData>("/Animals/Enemy_drop(Clone)").key);
			Quaternion fell = Game.Find("/Animals/Enemy_drop(Clone)").transform.rotation;
			// A unit quaternion's squared components sum to 1 (to 3 decimals). For example,
			// identity gives 0 + 0 + 0 + 1 = 1.
			Assert.Equal(1f, fell.x * fell.x + fell.y * fell.y + fell.z * fell.z + fell.w * fell.w, 3);	// a real rotation
		}
	}
}
