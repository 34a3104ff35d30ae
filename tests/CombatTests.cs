/*
 * Jobs 51-55: melee and bow combat, monster death and loot, the character's damage and death,
 * and the level-up. Cell 55, west of the start, holds an enemy.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>
/// Each test builds its own Game.Played on a fresh temporary data folder and disposes it at the
/// end, so no test sees another's prefs, inventory or kill counts.
/// </summary>
public class CombatTests
{
	/// <summary>
	/// Looked up through MainActivity on every use, not stored, so it always follows the game that
	/// the current test started.
	/// </summary>
	static Character Hero { get { return MainActivity.getInstance().character; } }

	/// <summary>
	/// The count of the item with that key, as ItemsActivity reports it.
	/// </summary>
	static int Bag(string key) { return ItemsActivity.getInstance().getInventoryNumObject(key); }

	// after the first run's cell copies, enters cell 55 and gives its monster
	static MonsterController EnterMonsterCell(Game game)
	{
		game.Do("wait 20");
		MainActivity.getInstance().scenario_manager.Teleport(55, true);
		// The 6 s wait gives the new cell time to build before /Enemies is read. Game.Find fails
		// the test if /Enemies is not an active object.
		game.Do("wait 6");
		// GetChild(0) takes the cell's enemy to be the first child of /Enemies.
		return Game.Find("/Enemies").transform.GetChild(0).GetComponent<MonsterController>();
	}

	// a monster of that type on tile 20
	static MonsterController Spawn(Monster.type type)
	{
		ScenarioManager scenario = MainActivity.getInstance().scenario_manager;
		// The monster is placed at tile 20's position and given block id 20.
		scenario.combat_manager.SpawnEnemy(type, scenario.grid[20].position, 20);
		Transform enemies = scenario.combat_manager.enemies_parent;
		// The stub's SetParent appends to the end of the child list, so the last child is taken to
		// be the monster just spawned.
		return enemies.GetChild(enemies.childCount - 1).GetComponent<MonsterController>();
	}

	static void Until(Game game, Func<bool> done)
	{
		// Polls in 0.1 s steps for at most 300 steps (30 s of game time), then asserts. A
		// condition never met fails the test rather than passing silently.
		for (int i = 0; i < 300 && !done(); i++) game.Do("wait 0.1");
		Assert.True(done());
	}

	[Fact]
	public void TappingAMonsterStartsAFightWithTheToolsDamageAndTappingATileEndsIt()
	{
		using (var game = Game.Played())
		{
			// Level 3, strength 5 and spear level 2 are the inputs behind the attack damage of 61
			// that is asserted below.
			ItemsActivity.getInstance().setStatusParam("LEVEL", 3);
			ItemsActivity.getInstance().setStatusParam("STRENGTH", 5);
			AppPlayerPrefs.recordValue("SPEAR_LV", "2", AppPlayerPrefs.PARAM_TYPE.INT);
			MonsterController monster = EnterMonsterCell(game);
			// The tool button is picked by the Params.Tool value in its name.
			game.Do("tap /Canvas/MainGUI/tools_group", "tap /Canvas/ToolsGUI/tool" + (int)Params.Tool.SPEAR);
			// Tapping the monster's collider child starts the fight. Until then waits for the
			// first hit to land.
			game.Do("tap /Enemies/" + monster.name + "/collider");
			Until(game, () => monster.current_hp < monster.MAX_HP);
			Assert.True(Hero.combat_enabled);
			Assert.Equal(61, Hero.ATTACK_DAMAGE);
			// Tile 0 stands for any tile that is not the monster.
			game.Do("tap /Scenario/Tile 0");
			Assert.False(Hero.combat_enabled);
		}
	}

	[Fact]
	public void ABareHandIsNoMonstersCriticalTool()
	{
		using (var game = Game.Played())
		{
			MonsterController monster = EnterMonsterCell(game);
			// No tool has been picked, so the empty hand is the one in use.
			Assert.Equal(Params.Tool.EMPTY, MainActivity.getInstance().Main_GUI.selected_tool);
			Monster data = MonsterActivity.getInstance().getMonster(monster.monster_type);
			int hp = monster.current_hp;
			while (monster.current_hp == hp) monster.hitMonster(data.physic_def + monster.level * data.i_physic_def + 10);	// a flying one may dodge
			// Each call passes exactly the monster's defence (base plus per level) plus 10, so a
			// landed hit must take exactly 10 HP. For example, with physic_def 5, i_physic_def 2
			// and level 3, the call passes 21 and HP must fall from 50 to 40.
			Assert.Equal(hp - 10, monster.current_hp);
		}
	}

	[Fact]
	public void TheBowNeedsAnArrowAndGoesBackToTheEmptyHandWithTheLast()
	{
		using (var game = Game.Played())
		{
			MainGUI gui = MainActivity.getInstance().Main_GUI;
			string no_arrow = Language.Get("no_arrow", "Mun_dialog");
			MonsterController monster = EnterMonsterCell(game);
			// Clicks through any dialogue already running, so the later Talk calls return only
			// lines caused by the bow.
			game.Talk();
			game.Do("wait 7");	// the intro's end shows the HUD again, with the empty hand
			// Bow level 1 puts the bow in the tools menu while the bag holds no arrow.
			AppPlayerPrefs.recordValue("BOW_LV", "1", AppPlayerPrefs.PARAM_TYPE.INT);
			game.Do("tap /Canvas/MainGUI/tools_group", "tap /Canvas/ToolsGUI/tool" + (int)Params.Tool.BOW);
			// Without an arrow the pick is refused: the hand stays empty and the no_arrow line is
			// spoken.
			Assert.Equal(Params.Tool.EMPTY, gui.selected_tool);
			Assert.Contains(no_arrow, game.Talk());
			// Exactly one arrow, so the single shot spends the last one and the tool falls back to
			// the empty hand with the same line.
			ItemsActivity.getInstance().addInventoryNumObject("ARROW", 1);
			game.Do("tap /Canvas/MainGUI/tools_group", "tap /Canvas/ToolsGUI/tool" + (int)Params.Tool.BOW, "tap /Enemies/" + monster.name + "/collider", "wait 4");
			Assert.True(monster.current_hp < monster.MAX_HP);
			Assert.Equal(0, Bag("ARROW"));
			Assert.Equal(Params.Tool.EMPTY, gui.selected_tool);
			Assert.Contains(no_arrow, game.Talk());
		}
	}

	[Fact]
	public void AKilledMonsterIsCountedGivesExperienceAndDropsOneOfItsItems()
	{
		using (var game = Game.Played())
		{
			MonsterController monster = EnterMonsterCell(game);
			// Experience before the kill. The kill must add level * experience * 3; for example, a
			// level-2 monster with experience 5 adds 30.
			int exp = ItemsActivity.getInstance().getStatusParam("EXP_POINTS");
			while (monster.current_hp > 0) monster.hitMonster(100000);	// a flying one may dodge
			game.Do("wait 2");
			// A destroyed object compares equal to null in the Unity manner, but the C# reference
			// is kept, so monster.level and key_drop_items can still be read below.
			Assert.True(monster == null);
			Assert.Equal(1, PlayerPrefs.GetInt("n_monsters"));
			Assert.Equal(exp + monster.level * monster.experience * 3, ItemsActivity.getInstance().getStatusParam("EXP_POINTS"));
			// The drop is spawned under /Enemies, and its key must be one of the monster's drop
			// keys.
			Assert.Contains(Game.Get<PickableData>("/Enemies/Enemy_drop(Clone)").key, monster.key_drop_items);
		}
	}

	[Fact]
	public void AMonsterReachingItsTileAsAnotherStandsAheadStopsOnTheMap()
	{
		using (var game = Game.Played())
		{
			MonsterController monster = EnterMonsterCell(game);
			ScenarioManager scenario = MainActivity.getInstance().scenario_manager;
			// This BUN on tile 20 is the other monster that ends up standing ahead.
			Spawn(Monster.type.BUN);
			// Matches a node other than the monster's current one with the same x and z (y is
			// zeroed by the scale), that is, a new tile under the monster.
			Predicate<GameObject> under = n => n != scenario.nodes[monster.current_block_id] &&
				Vector3.Scale(n.transform.position - monster.transform.position, new Vector3(1f, 0f, 1f)) == Vector3.zero;
			// frame by frame until it walks onto a new tile, which the next frame counts as reached
			for (int i = 0; i < 900 && !(monster.monster_action == MonsterController.action.MOVE && Array.Exists(scenario.nodes, under)); i++)
				game.Do("wait 0.0333");
			game.Do("tap /Enemies/BUN(Clone)/collider", "wait 1");	// in that frame the ray ahead hits the other monster
			// The stopped monster must keep a real block id rather than -1.
			Assert.NotEqual(-1, monster.current_block_id);
		}
	}

	[Fact]
	public void ASoulKilledBeforeItsAttackEndsIsRemovedWhenItsDieClipEnds()
	{
		using (var game = Game.Played())
		{
			// No teleport here: the soul spawns in the start cell once the 20 s setup has passed.
			game.Do("wait 20");
			MonsterController soul = Spawn(Monster.type.WOOD_SOUL);
			// Forced into its attack and given 1 s, so the killing blow lands while the attack is
			// still running.
			soul.ChangeActionTo(MonsterController.action.ATTACK);
			game.Do("wait 1");
			soul.hitMonster(1000000);
			game.Do("wait 1.4");	// the end of its attack, 1.9 s in, leaves the die clip playing
			Assert.True(soul == null);
		}
	}

	[Fact]
	public void ABossDefeatIsRecordedAndGivesACrystal()
	{
		using (var game = Game.Played())
		{
			game.Do("wait 20");
			// BOSS2 is killed with one hit as soon as it spawns.
			Spawn(Monster.type.BOSS2).hitMonster(1000000);
			game.Do("wait 2");
			// The defeat flag is an INT pref, read back as the string "1".
			Assert.Equal("1", AppPlayerPrefs.getValue("boss2_defeat", AppPlayerPrefs.PARAM_TYPE.INT));
			Assert.Equal(1, Bag("CRYSTAL"));
			// Only asserts that the boss explosion is spawned and active.
			Game.Find("/Boss_explosion(Clone)");
		}
	}

	[Fact]
	public void DyingTakesYouToTheStartHealedAndListsThreeLosses()
	{
		using (var game = Game.Played())
		{
			game.Do("wait 20");
			// Cell 57 is away from cell 56, the start cell that death must return the character
			// to.
			MainActivity.getInstance().scenario_manager.Teleport(57, true);
			game.Do("wait 6");
			// Takes current_PV - 10 off (for example 120 down to 10), so the following hit of 1000
			// is fatal.
			Hero.damageCharacter(Hero.current_PV - 10);
			Hero.hitCharacter(1000);
			// The death dialogue is clicked through, then 8 s pass for the return to the start.
			game.Talk();
			game.Do("wait 8");
			Assert.Equal("56", AppPlayerPrefs.getValue("current_cell", AppPlayerPrefs.PARAM_TYPE.INT));
			Assert.Equal(Hero.MAX_PV, Hero.current_PV);
			DieGUI die = Game.Get<DieGUI>("/Canvas/DieGUI");
			Assert.True(die.is_visible);
			// Each of the first three loss labels must hold a name.
			for (int i = 0; i < 3; i++) Assert.NotEqual("", die.items_name[i].text);
		}
	}

	[Fact]
	public void AGoldenFeatherIsSpentInsteadOfDying()
	{
		using (var game = Game.Played())
		{
			ItemsActivity.getInstance().addInventoryNumObject("GOLDEN_FEATHER", 1);
			// A hit of 100000 is fatal at any PV, so the feather must be what keeps the character
			// alive.
			Hero.hitCharacter(100000);
			Assert.Equal(Hero.MAX_PV, Hero.current_PV);
			Assert.Equal(0, Bag("GOLDEN_FEATHER"));
			Assert.False(Hero.b_died);
		}
	}

	[Fact]
	public void TheBagStopsTheFightsClockUntilItCloses()
	{
		using (var game = Game.Played())
		{
			MonsterController monster = EnterMonsterCell(game);
			game.Do("tap /Enemies/" + monster.name + "/collider");
			// The bag is opened only once the fight is on, so its pause is measured against a
			// running fight.
			Until(game, () => Hero.combat_enabled);
			game.Do("tap /Canvas/MainGUI/bag_GO");
			// With timeScale 0 the stub's deltaTime is 0, so Time.time and PV must stay as they
			// are here.
			float time = Time.time;
			int pv = Hero.current_PV;
			game.Do("wait 10");
			Assert.Equal(0f, Time.timeScale);
			Assert.Equal(time, Time.time);
			Assert.Equal(pv, Hero.current_PV);
			game.Do("tap /Canvas/InventoryGUI/close", "wait 10");
			Assert.Equal(1f, Time.timeScale);
			// Either side may land the first blows, so damage to one of them shows that the fight
			// resumed.
			Assert.True(Hero.current_PV < pv || monster.current_hp < monster.MAX_HP);
		}
	}

	[Fact]
	public void AKillPastTheNextLevelsExperienceOpensLevelUpWhichRaisesAStat()
	{
		using (var game = Game.Played())
		{
			ItemsActivity items = ItemsActivity.getInstance();
			Func<int> stats = () => items.getStatusParam("STRENGTH") + items.getStatusParam("INTELLIGENCE") +
				items.getStatusParam("STAMINA") + items.getStatusParam("AGILITY");
			MonsterController monster = EnterMonsterCell(game);
			// One point short of level 2's threshold, so any experience from the kill crosses it.
			items.setStatusParam("EXP_POINTS", Params.calculateExp(2) - 1);
			while (monster.current_hp > 0) monster.hitMonster(100000);	// a flying one may dodge
			game.Do("wait 2");
			Assert.Equal(2, items.getStatusParam("LEVEL"));
			Assert.True(Game.Get<LevelUpGUI>("/Canvas/LevelUpGUI").is_visible);
			// Level-up pauses the game until a stat is picked.
			Assert.Equal(0f, Time.timeScale);
			Assert.Equal("2", MainActivity.getInstance().Main_GUI.level_count.text);
			int before = stats();
			game.Do("tap /Canvas/LevelUpGUI/feature1");
			// feature1 raises one of the four stats by one, which is checked through their sum.
			Assert.Equal(before + 1, stats());
			Assert.Equal(1f, Time.timeScale);
			Assert.False(Game.Get<LevelUpGUI>("/Canvas/LevelUpGUI").is_visible);
		}
	}
}
