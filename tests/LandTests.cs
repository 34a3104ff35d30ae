/*
 * Jobs 40-47: raising terrain with the shovel, building and dismantling with the hammer (and the
 * wooden bridge's nodes), breaking rocks, cutting trees, farming, picking up drops and chests, and
 * the well's interaction. Start cell 56: tile i at column i/8, row i%8; the character starts on
 * node 35; trees at 46 (code 5) and 53, rocks at 47 and 48 (code 6), water at 13, 14 and 22.
 */
using System.IO;
using UnityEngine;
using XMLSafeSave;
using Xunit;

/// <summary>
/// Drives the land tools on start cell 56. Results are checked in ScenarioManager's live cell
/// arrays, in the bag and, where it matters, in the cell saved by DataActivity. The helpers select
/// a tool or a structure with the same taps a player uses. A tile with an EditTile child is one the
/// selected ability offers; tapping that child applies it, and 7 s are then waited. Neighbours
/// follow the header's layout: tile 36 at column 4, row 4 sits beside node 35 at column 4, row 3.
/// </summary>
public class LandTests
{
	/// <summary>
	/// Found by path on every access, so it is always the scenario of the running game.
	/// </summary>
	static ScenarioManager Scenario { get { return Game.Get<ScenarioManager>("/Scenario"); } }
	static ItemsActivity Items { get { return ItemsActivity.getInstance(); } }

	static bool Offered(int tile)
	{
		// True when the tile has an EditTile child, which marks the tiles the selected ability may
		// act on.
		return GameObject.Find("/Scenario/Tile " + tile + "/EditTile") != null;
	}

	// picks a structure from the hammer's list (its recipe unlocked): the tiles it may go on are offered
	static void Choose(Game game, Params.Structure structure)
	{
		// The hammer is levelled and the recipe enabled before any tap, so the structure's button
		// can be chosen.
		MainActivity.getInstance().updateTool(Params.Tool.HAMMER);
		MainActivity.getInstance().enableCraftRecipe(structure.ToString(), true);
		// hability1_GO opens the structures list; the button name carries the structure's enum int
		// value.
		game.Do("tap /Canvas/MainGUI/tools_group", "tap /Canvas/ToolsGUI/tool" + (int)Params.Tool.HAMMER, "tap /Canvas/MainGUI/hability1_GO",
			"tap /Canvas/StructuresGUI/struct_buttons_" + (int)structure);
	}

	static void Build(Game game, Params.Structure structure, int tile)
	{
		Choose(game, structure);
		game.Do("tap /Scenario/Tile " + tile + "/EditTile", "wait 7");
	}

	[Fact]
	public void ShovelRaisesANeighbourForOneSoilAndSavesTheCell()
	{
		using (var game = Game.Played())
		{
			game.Do("wait 20");
			MainActivity.getInstance().updateTool(Params.Tool.SHOVEL);
			Items.addInventoryNumObject("SOIL", 1);
			// Tile 36 is next to node 35, so the shovel offers it. One SOIL raises h[36] from 2 to
			// 3, and the saved cell 56 holds the same height.
			game.Do("tap /Canvas/MainGUI/tools_group", "tap /Canvas/ToolsGUI/tool" + (int)Params.Tool.SHOVEL, "tap /Canvas/MainGUI/hability1_GO", "tap /Scenario/Tile 36/EditTile", "wait 7");
			Assert.Equal(3, Scenario.cell.h[36]);
			Assert.Equal(0, Items.getInventoryNumObject("SOIL"));
			Assert.Equal(3, DataActivity.getInstance().LoadCell(56).h[36]);
		}
	}

	[Fact]
	public void ShovelWithoutSoilRaisesNothing()
	{
		using (var game = Game.Played())
		{
			game.Do("wait 20");
			MainActivity.getInstance().updateTool(Params.Tool.SHOVEL);
			game.Do("tap /Canvas/MainGUI/tools_group", "tap /Canvas/ToolsGUI/tool" + (int)Params.Tool.SHOVEL, "tap /Canvas/MainGUI/hability1_GO");
			// Without SOIL the tile is still offered, but tapping it leaves the height at 2.
			Assert.True(Offered(36));
			game.Do("tap /Scenario/Tile 36/EditTile", "wait 7");
			Assert.Equal(2, Scenario.cell.h[36]);
		}
	}

	[Fact]
	public void HammerBuildsACampfireAndTakesItsMaterials()
	{
		using (var game = Game.Played())
		{
			game.Do("wait 20");
			Items.addInventoryNumObject("WOOD", 2);
			Items.addInventoryNumObject("STONE", 4);
			Build(game, Params.Structure.CAMPFIRE, 36);
			// The campfire uses all of the 2 WOOD and 4 STONE, leaves the code 17 on tile 36 and
			// sets n_structures to 1.
			Assert.Equal(17, Scenario.cell.structure[36]);
			Assert.Equal(0, Items.getInventoryNumObject("WOOD"));
			Assert.Equal(0, Items.getInventoryNumObject("STONE"));
			Assert.Equal(1, PlayerPrefs.GetInt("n_structures"));
		}
	}

	[Fact]
	public void WoodenBridgeIsOfferedOverTheWaterAndBuilt()
	{
		using (var game = Game.Played())
		{
			// Tile 21 is at column 2, row 5. Water tiles 13 (column 1, row 5) and 22 (column 2,
			// row 6) are beside it, so both are offered for the bridge.
			game.Do("wait 20", "tap /Scenario/Tile 21", "wait 5");
			Items.addInventoryNumObject("WOOD", 5);
			Items.addInventoryNumObject("ROPE", 1);
			Choose(game, Params.Structure.WOOD_BRIDGE);
			Assert.True(Offered(13) && Offered(22));
			game.Do("tap /Scenario/Tile 22/EditTile", "wait 7");
			Assert.Equal(9, Scenario.cell.structure[22]);
			Assert.Equal(0, Items.getInventoryNumObject("WOOD") + Items.getInventoryNumObject("ROPE"));
		}
	}

	[Fact]
	public void HammerDismantlesACampfireForHalfItsMaterials()
	{
		using (var game = Game.Played())
		{
			game.Do("wait 20");
			Items.addInventoryNumObject("WOOD", 2);
			Items.addInventoryNumObject("STONE", 4);
			Build(game, Params.Structure.CAMPFIRE, 36);
			// hability2_GO dismantles: the structure goes back to -1, and half of 2 WOOD and 4
			// STONE, that is 1 and 2, returns to the bag.
			game.Do("tap /Canvas/MainGUI/hability2_GO", "tap /Scenario/Tile 36/EditTile", "wait 7");
			Assert.Equal(-1, Scenario.cell.structure[36]);
			Assert.Equal(1, Items.getInventoryNumObject("WOOD"));
			Assert.Equal(2, Items.getInventoryNumObject("STONE"));
		}
	}

	[Fact]
	public void HammerDoesNotOfferAChestToDismantle()
	{
		using (var game = Game.Played())
		{
			AppPlayerPrefs.recordValue("map_tuto", "1", AppPlayerPrefs.PARAM_TYPE.INT);
			game.Do("wait 20");
			// cellRight moves to cell 57, which has a chest on tile 21; standing on 13 puts the
			// character beside both 12 and 21.
			Scenario.cellRight();
			game.Do("wait 6", "tap /Scenario/Tile 13", "wait 8");
			Items.addInventoryNumObject("WOOD", 2);
			Items.addInventoryNumObject("STONE", 4);
			Build(game, Params.Structure.CAMPFIRE, 12);
			game.Do("tap /Canvas/MainGUI/hability2_GO");
			Assert.Equal(23, Scenario.cell.structure[21]);
			// After the campfire is built on 12, dismantling offers that campfire but not the
			// chest, code 23, on tile 21.
			Assert.True(Offered(12));
			Assert.False(Offered(21));
		}
	}

	[Fact]
	public void PickaxeBreaksARockStepForStone()
	{
		using (var game = Game.Played())
		{
			game.Do("wait 20");
			MainActivity.getInstance().updateTool(Params.Tool.PICKAXE);
			// Tile 40, column 5 row 0, is beside the rock at 48, column 6 row 0; one strike lowers
			// the rock to 2 and gives 2 STONE.
			game.Do("tap /Scenario/Tile 40", "wait 5");
			game.Do("tap /Canvas/MainGUI/tools_group", "tap /Canvas/ToolsGUI/tool" + (int)Params.Tool.PICKAXE, "tap /Scenario/Tile 48/EditTile", "wait 7");
			Assert.Equal(2, Scenario.cell.rocks[48]);
			Assert.Equal(2, Items.getInventoryNumObject("STONE"));
		}
	}

	[Fact]
	public void SawCutsATreeStepForWood()
	{
		using (var game = Game.Played())
		{
			game.Do("wait 20");
			MainActivity.getInstance().updateTool(Params.Tool.SAW);
			game.Do("tap /Scenario/Tile 45", "wait 5");
			// Tile 45 is beside the tree at 46; one cut takes its vegetation code from 5 to 1 and
			// gives 2 WOOD.
			game.Do("tap /Canvas/MainGUI/tools_group", "tap /Canvas/ToolsGUI/tool" + (int)Params.Tool.SAW, "tap /Scenario/Tile 46/EditTile", "wait 7");
			Assert.Equal(1, Scenario.cell.vegetation[46]);
			Assert.Equal(2, Items.getInventoryNumObject("WOOD"));
		}
	}

	// a saved cell 56 with a flower (vegetation code 12) on tile 36, next to the start node
	[Fact]
	public void SawCutsAFlowerAwayWhole()
	{
		using (var game = Game.Played(() =>
		{
			// StreamingAssets is found four directories above the test binary's base directory.
			string streaming = Path.Combine(System.AppContext.BaseDirectory, "../../../../StreamingAssets");
			File.Copy(Path.Combine(streaming, "Cell55.xml"), Path.Combine(Application.persistentDataPath, "Cell55.xml"));	// a later launch
			XmlDataStorage<Cell> storage = new XmlDataStorage<Cell>();
			// Cell 56 is read from StreamingAssets, given vegetation code 12 on tile 36 and saved
			// to persistentDataPath; the game then shows a Flower on that tile.
			Cell cell = storage.Load(Path.Combine(streaming, "Cell56.xml"), false);
			cell.vegetation[36] = 12;
			storage.Save(cell, Path.Combine(Application.persistentDataPath, "Cell56.xml"), false);
		}))
		{
			game.Do("wait 20");
			Assert.NotNull(GameObject.Find("/Scenario/Tile 36/Flower"));
			MainActivity.getInstance().updateTool(Params.Tool.SAW);
			game.Do("tap /Canvas/MainGUI/tools_group", "tap /Canvas/ToolsGUI/tool" + (int)Params.Tool.SAW, "tap /Scenario/Tile 36/EditTile", "wait 7");
			// One cut removes the flower whole: vegetation goes to -1 and its Flower object is
			// gone.
			Assert.Equal(-1, Scenario.cell.vegetation[36]);
			Assert.Null(GameObject.Find("/Scenario/Tile 36/Flower"));
		}
	}

	[Fact]
	public void HoeTillsByTheWaterPlantsAndPicksACarrot()
	{
		using (var game = Game.Played())
		{
			game.Do("wait 20");
			MainActivity.getInstance().updateTool(Params.Tool.HOE);
			game.Do("tap /Canvas/MainGUI/tools_group", "tap /Canvas/ToolsGUI/tool" + (int)Params.Tool.HOE, "tap /Canvas/MainGUI/hability2_GO");
			// Tilling is only offered beside water, so tile 35 is not among the offered tiles.
			Assert.False(Offered(35));	// no water next to the start node
			Items.addInventoryNumObject("CARROT", 1);
			// From tile 21, next to water at 13 and 22, tilling sets harvest[21] to 0, tilled but
			// empty.
			game.Do("tap /Scenario/Tile 21", "wait 5", "tap /Scenario/Tile 21/EditTile", "wait 7");
			Assert.Equal(0, Scenario.cell.harvest[21]);
			// hability1_GO with the first plant slot sows the one CARROT, which writes the CARROT
			// code into harvest[21].
			game.Do("tap /Canvas/MainGUI/hability1_GO", "tap /Canvas/PlantGUI/plant_slots_0", "tap /Scenario/Tile 21/EditTile", "wait 7");
			Assert.Equal((int)Params.Harvest.CARROT, Scenario.cell.harvest[21]);
			Assert.Equal(0, Items.getInventoryNumObject("CARROT"));
			// After HARVEST_TIME plus 2 s the crop shows harvest_alert; picking it gives 2 carrots
			// for the 1 sown.
			game.Do("wait " + ((int)Params.HARVEST_TIME + 2));
			Assert.True(Scenario.nodes[21].GetComponent<BlockController>().harvest_alert.activeSelf);
			game.Do("tap /Scenario/Tile 21", "wait 7");
			Assert.Equal(2, Items.getInventoryNumObject("CARROT"));
		}
	}

	[Fact]
	public void WalkingOntoADropPicksItUpButAnHerbNeedsTheSickle()
	{
		using (var game = Game.Played())
		{
			game.Do("wait 20");
			PickableData meat = Drop("MEAT", 36);
			// The herb prefab is placed under node 36's transform, at its local origin.
			GameObject herb = Object.Instantiate(Scenario.plant_prefabs[3]);	// as defineMap places it
			herb.transform.SetParent(Scenario.nodes[36].transform);
			herb.transform.localPosition = Vector3.zero;
			game.Do("tap /Scenario/Tile 36", "wait 3");
			Assert.Equal(1, Items.getInventoryNumObject("MEAT"));
			// A destroyed Unity object compares as false, so this checks that the drop was
			// removed.
			Assert.False(meat);
			Assert.Equal(0, Items.getInventoryNumObject("SALVIA"));
			Assert.True(herb);
			// With SICKLE_LV set and the sickle chosen, stepping to 35 and back onto 36 gathers
			// the herb as SALVIA.
			AppPlayerPrefs.recordValue("SICKLE_LV", "1", AppPlayerPrefs.PARAM_TYPE.INT);
			game.Do("tap /Canvas/MainGUI/tools_group", "tap /Canvas/ToolsGUI/tool" + (int)Params.Tool.SICKLE, "tap /Scenario/Tile 35", "wait 3", "tap /Scenario/Tile 36", "wait 3");
			Assert.Equal(1, Items.getInventoryNumObject("SALVIA"));
			Assert.False(herb);
		}
	}

	// a clone of the drop template on a tile, as a monster or an animal leaves it
	static PickableData Drop(string key, int tile)
	{
		GameObject drop = Object.Instantiate(TemplatesActivity.getInstance().getTemplateGObyName("Enemy_drop"));
		// Placed 0.1 above the node's position on the tile.
		drop.transform.position = Scenario.nodes[tile].transform.position + new Vector3(0f, 0.1f, 0f);
		PickableData data = drop.GetComponent<PickableData>();
		data.key = key;
		data.quantity = 1;
		return data;
	}

	[Fact]
	public void WalkingOntoAChestOpensItForGood()
	{
		using (var game = Game.Played())
		{
			AppPlayerPrefs.recordValue("map_tuto", "1", AppPlayerPrefs.PARAM_TYPE.INT);
			game.Do("wait 20");
			Scenario.cellRight();
			// Walking onto the chest on tile 21 of cell 57 opens it. chest_tuto is set, the
			// counter shows the gain and the saved cell no longer holds the chest.
			game.Do("wait 6", "tap /Scenario/Tile 21", "wait 8");
			Assert.Equal(1, PlayerPrefs.GetInt("chest_tuto"));
			Assert.Equal(3, Items.total_weight);	// two of a tier-1 good and one ore
			Assert.NotEmpty(Game.Get<ElementCounterAnim>("/Canvas/MainGUI/element_counter").value.text);
			Assert.Equal(-1, DataActivity.getInstance().LoadCell(57).structure[21]);
		}
	}

	[Fact]
	public void TappingAWellNextToYouFillsTheThirst()
	{
		using (var game = Game.Played())
		{
			game.Do("wait 20");
			Items.addInventoryNumObject("STONE", 15);
			Items.addInventoryNumObject("METAL", 1);
			// The well uses 15 STONE and 1 METAL; tapping it from node 35 fills THIRST from 10 to
			// 100 and sets well_first_time.
			Build(game, Params.Structure.WELL, 36);
			Game.Get<Character>("/Character").current_THIRST = 10;
			game.Do("tap /Scenario/Tile 36", "wait 1");
			Assert.Equal(100, Items.getStatusParam("THIRST"));
			Assert.Equal(1, PlayerPrefs.GetInt("well_first_time"));
		}
	}
}
