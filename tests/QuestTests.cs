/*
 * Jobs 56-58: the quest engine, the quest book, and interacting with locations.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>
/// Quest progress is read back through AppPlayerPrefs as strings, so every expected value below is
/// a quoted number.
/// </summary>
public class QuestTests
{
	static string Pref(string key) { return AppPlayerPrefs.getValue(key, AppPlayerPrefs.PARAM_TYPE.INT); }

	// a monster of that type on tile 20, killed
	static void Kill(Game game, Monster.type type)
	{
		ScenarioManager scenario = MainActivity.getInstance().scenario_manager;
		// The new monster is taken as the last child of enemies_parent, which relies on SpawnEnemy
		// adding it there.
		scenario.combat_manager.SpawnEnemy(type, scenario.grid[20].position, 20);
		Transform enemies = scenario.combat_manager.enemies_parent;
		MonsterController monster = enemies.GetChild(enemies.childCount - 1).GetComponent<MonsterController>();
		while (monster.current_hp > 0) monster.hitMonster(100000);
		// The wait lets the death reach the quest counters before the caller reads them.
		game.Do("wait 2");
	}

	[Fact]
	public void AKillQuestCountsItsEnemiesDownAndEndsWhenHandedIn()
	{
		using (var game = Game.Played())
		{
			game.Do("wait 20");
			QuestActivity quests = QuestActivity.getInstance();
			// Quest 1 set to stage 3 and checked enters phase 1 with 2 kills to go. Each wolf
			// lowers the count by one, 2 to 1, and the second kill moves the phase to 2.
			AppPlayerPrefs.recordValue("current_quest_1", "3", AppPlayerPrefs.PARAM_TYPE.INT);
			quests.CheckQuest(1);
			Assert.Equal("1", Pref("current_quest_1_phase"));
			Assert.Equal("2", Pref("current_quest_1_count"));
			Kill(game, Monster.type.SNOW_WOLFIE);
			Assert.Equal("1", Pref("current_quest_1_count"));
			Kill(game, Monster.type.SNOW_WOLFIE);
			Assert.Equal("2", Pref("current_quest_1_phase"));
			// Checking again and talking hands the quest in: stage 3 becomes 4, the phase returns
			// to 0 and no accepted quest is left.
			quests.CheckQuest(1);
			game.Talk();
			game.Do("wait 1");
			Assert.Equal("4", Pref("current_quest_1"));
			Assert.Equal("0", Pref("current_quest_1_phase"));
			Assert.Empty(quests.accepted_quests);
		}
	}

	[Fact]
	public void TheLastRadarPartEndsTheGame()
	{
		// a game saved in cell 87 past quest 53-2, with the radar at phase 2
		using (var game = Game.Played(() =>
		{
			PlayerPrefs.SetInt("first_init_scenario", 1);
			PlayerPrefs.SetInt("current_cell", 87);
			PlayerPrefs.SetInt("current_node", 20);
			PlayerPrefs.SetInt("current_quest_53", 3);
			PlayerPrefs.SetInt("current_quest_56", 1);
			PlayerPrefs.SetInt("current_quest_87", 9);
			PlayerPrefs.SetInt("radar_fase", 2);
		}))
		{
			game.Do("wait 20");
			// After loading, quest 87 at stage 9 is accepted at phase 1, listed as 87-9, with one
			// RADAR3 in the bag.
			Assert.Equal("1", Pref("current_quest_87_phase"));
			Assert.Equal("87-9", AppPlayerPrefs.getValue("accepted_quest", AppPlayerPrefs.PARAM_TYPE.STRING));
			Assert.Equal(1, ItemsActivity.getInstance().getInventoryNumObject("RADAR3"));
			// Uses the transporter from the tools panel, confirms and moves past the dialogue. The
			// game then lands in cell 56 and shows the endquest87_9_1 line.
			game.Do("tap /Canvas/MainGUI/tools_group", "tap /Canvas/ToolsGUI/transporter_GO", "tap /Canvas/MainGUI/confirmation_panel/yes", "wait 2", "tap /Canvas/MainGUI/Character_dialog", "wait 8");
			Assert.Equal(56, MainActivity.getInstance().scenario_manager.current_cell);
			Assert.Equal(Language.Get("endquest87_9_1", "Quest"), MainActivity.getInstance().Main_GUI.Dialog_text.text);
			game.Talk();
			game.Do("wait 1");
			// Handing in places the third radar part: fase3 shows and RADAR3 leaves the bag.
			Assert.True(Game.Get<RadarController>("/Scenario/Radar(Clone)").fase3.activeSelf);
			Assert.Equal(0, ItemsActivity.getInstance().getInventoryNumObject("RADAR3"));
			// Choosing a feature on the level-up panel sets quest 56 to 3, and ten seconds later
			// the game asks to quit.
			game.Do("wait 4", "tap /Canvas/LevelUpGUI/feature1");
			Assert.Equal("3", Pref("current_quest_56"));
			game.Do("wait 10");
			Assert.True(Player.QuitRequested);
		}
	}

	[Fact]
	public void AConditionQuestWaitsForItsCondition()
	{
		// Once checked, quest 27 at stage 4 stays at stage 4, in phase 1 with a count of 5, rather
		// than advancing.
		using (var game = Game.Played(() => PlayerPrefs.SetInt("current_quest_27", 4)))
		{
			game.Do("wait 20");
			QuestActivity.getInstance().CheckQuest(27);
			game.Do("wait 2");
			Assert.Equal("4", Pref("current_quest_27"));
			Assert.Equal("1", Pref("current_quest_27_phase"));
			Assert.Equal("5", Pref("current_quest_27_count"));
		}
	}

	[Fact]
	public void TheQuestBookShowsOneSlotForEachAcceptedQuest()
	{
		// Entries are quest and stage joined by a dash, as 87-9 is for quest 87 at stage 9 above,
		// and are separated by |.
		using (var game = Game.Played(() => AppPlayerPrefs.recordValue("accepted_quest", "1-2|1-3", AppPlayerPrefs.PARAM_TYPE.STRING)))
		{
			QuestGUI book = Game.Get<QuestGUI>("/Canvas/QuestGUI");
			game.Do("wait 20");
			game.Do("tap /Canvas/MainGUI/tools_group", "tap /Canvas/ToolsGUI/quests");
			Assert.True(book.is_visible);
			// Two accepted quests give two slots and a content height of 360.
			Assert.Equal(2, book.quest_content.childCount);
			Assert.Equal(360f, book.quest_content.GetComponent<RectTransform>().sizeDelta.y);
			// The first opening sets quest_tuto2 to 1, so the second opening shows no tutorial.
			Assert.Equal("1", Pref("quest_tuto2"));
			game.Do("tap /Canvas/QuestGUI/close");
			game.Do("tap /Canvas/MainGUI/tools_group", "tap /Canvas/ToolsGUI/quests");
			Assert.Equal(2, book.quest_content.childCount);
			Assert.False(book.tuto.activeSelf);
			// a slot's DETAILS opens the quest's card, its MAP the map at the quest's destination
			SlotQuest slot = book.quest_content.GetChild(1).GetComponent<SlotQuest>();
			game.Do("tap /Canvas/QuestGUI/quest_content/SlotQuest(Clone)[2]/detail_btn");
			Assert.True(Game.Get<QuestDetailGUI>("/Canvas/QuestDetailGUI").is_visible);
			Assert.Equal(slot.id_cell_dest, Game.Get<QuestDetailGUI>("/Canvas/QuestDetailGUI").current_id_cell_dest);
			game.Do("tap /Canvas/QuestDetailGUI/close", "tap /Canvas/QuestGUI/quest_content/SlotQuest(Clone)[2]/map_btn", "wait 1");
			MapGUI map = Game.Get<MapGUI>("/Canvas/MapGUI");
			Assert.True(map.is_visible);
			Assert.Equal(MapGUI.Mode.QUEST, map.map_mode);
		}
	}

	[Fact]
	public void AShipWillNotSailForFortyCoins()
	{
		// 40 COIN is below the fare, so the sail panel stays shut and the no_sail line shows.
		using (var game = PlacesTests.InCell(36, 40))
		{
			game.Do("tap /Scenario/ANK_fishers3(Clone)/Ship", "wait 10");
			Assert.False(Game.Get<SailGUI>("/Canvas/SailGUI").is_visible);
			Assert.Equal(Language.Get("no_sail", "Mun_dialog"), MainActivity.getInstance().Main_GUI.Dialog_text.text);
		}
	}
}
