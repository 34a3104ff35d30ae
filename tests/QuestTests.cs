/*
 * Jobs 56-58: the quest engine, the quest book, and interacting with locations.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class QuestTests
{
	static string Pref(string key) { return AppPlayerPrefs.getValue(key, AppPlayerPrefs.PARAM_TYPE.INT); }

	// a monster of that type on tile 20, killed
	static void Kill(Game game, Monster.type type)
	{
		ScenarioManager scenario = MainActivity.getInstance().scenario_manager;
		scenario.combat_manager.SpawnEnemy(type, scenario.grid[20].position, 20);
		Transform enemies = scenario.combat_manager.enemies_parent;
		MonsterController monster = enemies.GetChild(enemies.childCount - 1).GetComponent<MonsterController>();
		while (monster.current_hp > 0) monster.hitMonster(100000);
		game.Do("wait 2");
	}

	[Fact]
	public void AKillQuestCountsItsEnemiesDownAndEndsWhenHandedIn()
	{
		using (var game = new Game())
		{
			game.Do("wait 20");
			QuestActivity quests = QuestActivity.getInstance();
			AppPlayerPrefs.recordValue("current_quest_1", "3", AppPlayerPrefs.PARAM_TYPE.INT);
			quests.CheckQuest(1);
			Assert.Equal("1", Pref("current_quest_1_phase"));
			Assert.Equal("2", Pref("current_quest_1_count"));
			Kill(game, Monster.type.SNOW_WOLFIE);
			Assert.Equal("1", Pref("current_quest_1_count"));
			Kill(game, Monster.type.SNOW_WOLFIE);
			Assert.Equal("2", Pref("current_quest_1_phase"));
			quests.CheckQuest(1);
			game.Talk();
			game.Do("wait 1");
			Assert.Equal("4", Pref("current_quest_1"));
			Assert.Equal("0", Pref("current_quest_1_phase"));
			Assert.Empty(quests.accepted_quests);
		}
	}

	[Fact]
	public void TheQuestBookShowsOneSlotForEachAcceptedQuest()
	{
		using (var game = new Game(before: () => AppPlayerPrefs.recordValue("accepted_quest", "1-2|1-3", AppPlayerPrefs.PARAM_TYPE.STRING)))
		{
			QuestGUI book = Game.Get<QuestGUI>("/Canvas/QuestGUI");
			ToolsGUI tools = Game.Get<ToolsGUI>("/Canvas/ToolsGUI");
			game.Do("wait 20");
			tools.show();	// the HUD's tool belt button
			game.Do("call /Canvas/ToolsGUI showQuests");
			Assert.True(book.is_visible);
			Assert.Equal(2, book.quest_content.childCount);
			Assert.Equal(360f, book.quest_content.GetComponent<RectTransform>().sizeDelta.y);
			Assert.Equal("1", Pref("quest_tuto2"));
			game.Do("call /Canvas/QuestGUI hide");
			tools.show();
			game.Do("call /Canvas/ToolsGUI showQuests");
			Assert.Equal(2, book.quest_content.childCount);
			Assert.False(book.tuto.activeSelf);
		}
	}

	[Fact]
	public void AShipWillNotSailForFortyCoins()
	{
		using (var game = PlacesTests.InCell(36, 40))
		{
			game.Do("tap /Scenario/ANK_fishers3(Clone)/Ship", "wait 10");
			Assert.False(Game.Get<SailGUI>("/Canvas/SailGUI").is_visible);
			Assert.Equal(Language.Get("no_sail", "Mun_dialog"), MainActivity.getInstance().Main_GUI.Dialog_text.text);
		}
	}
}
