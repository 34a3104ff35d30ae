/*
 * The monsters' stat table, one Monster record per Monster.type. MonsterController.defineMonster
 * turns a record into a monster of a level: each stat is base + level * increment. The base values
 * rise with the region the monster lives in (CombatManager places them), from the forest around
 * the start to the ice of the north: FOREST, YELLOW_FOREST, PLAINS, DESERT, DARK_FOREST,
 * SNOW_MOUNTAIN, ICE. Speed has no increment: MonsterController divides it by Params.MAX_SPEED
 * to shorten the monster's wait, so it stays below that. Every monster has at least one skill.
 * Also which monsters fly, and the cells where no enemies are placed.
 */
using UnityEngine;
using System.Collections.Generic;

public class MonsterActivity : Activity
{
	protected static MonsterActivity _instance;

	Monster[] monsters;

	// monsters that dodge one hit in five unless hit by the bow
	Monster.type[] flying = {
		Monster.type.CATBAT, Monster.type.THE_EYE, Monster.type.AMPH_EYE,
		Monster.type.GIANT_BEE, Monster.type.GHOST
	};

	// the start (56), the camps and villages (15, 32, 58, 61, 71, 82, 87, 95, 114, 139) and the
	// fishers' harbours (5, 36, 119, 134)
	int[] safe_cells = { 56, 15, 32, 58, 61, 71, 82, 87, 95, 114, 139, 5, 36, 119, 134 };

	public static MonsterActivity getInstance() {
		if( _instance == null ) {
			GameObject monster_activity = new GameObject("MonsterActivity");
			_instance = monster_activity.AddComponent<MonsterActivity>();

			ActivityManager.getInstance().register( _instance );

			Activity.moveToActivitiesGroup(_instance);
			ActivityManager.getInstance().addActivityToExceptionList( _instance );
		}
		return _instance;
	}

	void Awake() {
		List<Monster> table = new List<Monster>();

		// type, level, HP, i_HP, EP, i_EP, speed, i_speed, attack, i_attack, physic_def, i_physic_def,
		// magic_def, i_magic_def, luck, i_luck, element, alone

		// FOREST
		table.Add(monster(new Monster(Monster.type.CATBAT, 1, 50, 15, 30, 3, 4, 0, 14, 4, 1, 1, 2, 1, 4, 0, Params.element.NONE), "Suction", "Speed_up"));
		table.Add(monster(new Monster(Monster.type.BUN, 1, 60, 18, 30, 3, 2, 0, 12, 3, 2, 1, 2, 1, 5, 0, Params.element.NONE), "Cure", "Speed_up"));
		table.Add(monster(new Monster(Monster.type.CARROT, 1, 60, 18, 30, 3, 2, 0, 13, 4, 2, 1, 3, 1, 3, 0, Params.element.NONE), "Cure"));
		table.Add(monster(new Monster(Monster.type.PLANT, 1, 70, 20, 30, 3, 1, 0, 15, 4, 3, 1, 2, 1, 3, 0, Params.element.NONE), "Poison", "Cure"));
		table.Add(monster(new Monster(Monster.type.RED_MORLA, 1, 65, 18, 35, 3, 2, 0, 15, 4, 2, 1, 2, 1, 3, 0, Params.element.NONE), "Fire", "Courage"));
		table.Add(monster(new Monster(Monster.type.PIRANHA, 1, 55, 16, 30, 3, 4, 0, 16, 4, 1, 1, 2, 1, 3, 0, Params.element.NONE), "Water", "Speed_up"));

		// YELLOW_FOREST
		table.Add(monster(new Monster(Monster.type.RATON, 1, 75, 20, 35, 3, 4, 0, 18, 4, 2, 1, 3, 1, 6, 0, Params.element.NONE), "Courage", "Speed_up"));
		table.Add(monster(new Monster(Monster.type.ANT, 1, 80, 21, 35, 3, 3, 0, 18, 4, 4, 1, 3, 1, 4, 0, Params.element.NONE), "Courage", "Shell"));
		table.Add(monster(new Monster(Monster.type.GIANT_BEE, 1, 70, 19, 35, 3, 5, 0, 19, 4, 2, 1, 3, 1, 4, 0, Params.element.NONE), "Poison", "Speed_up"));
		table.Add(monster(new Monster(Monster.type.AMPH_EYE, 1, 75, 20, 40, 4, 3, 0, 17, 4, 2, 1, 4, 1, 4, 0, Params.element.NONE), "Water", "Confussion"));
		table.Add(monster(new Monster(Monster.type.BLUE_MORLA, 1, 85, 21, 35, 3, 3, 0, 18, 4, 3, 1, 3, 1, 4, 0, Params.element.NONE), "Water", "Shell"));
		table.Add(monster(new Monster(Monster.type.CRAB, 1, 95, 23, 35, 3, 2, 0, 17, 4, 5, 1, 3, 1, 4, 0, Params.element.NONE), "Shell", "Water"));

		// PLAINS
		table.Add(monster(new Monster(Monster.type.BUG, 1, 90, 22, 40, 4, 5, 0, 22, 4, 3, 1, 4, 1, 5, 0, Params.element.NONE), "Poison"));
		table.Add(monster(new Monster(Monster.type.WOLFIE, 1, 90, 22, 40, 4, 6, 0, 24, 4, 3, 1, 3, 1, 5, 0, Params.element.NONE), "Speed_up", "Intimidate"));
		table.Add(monster(new Monster(Monster.type.CHAMAL, 1, 110, 26, 40, 4, 3, 0, 22, 4, 5, 1, 4, 1, 5, 0, Params.element.NONE), "Courage", "Intimidate"));
		table.Add(monster(new Monster(Monster.type.EARTH_MORLA, 1, 105, 24, 40, 4, 3, 0, 21, 4, 5, 1, 4, 1, 5, 0, Params.element.NONE), "Rock", "Shell"));
		table.Add(monster(new Monster(Monster.type.GOBL, 1, 100, 24, 40, 4, 4, 0, 23, 4, 4, 1, 4, 1, 7, 0, Params.element.NONE), "Courage", "Confussion"));
		table.Add(monster(new Monster(Monster.type.BLUE_PIRANHA, 1, 90, 22, 40, 4, 5, 0, 23, 4, 3, 1, 5, 1, 5, 0, Params.element.NONE), "Water", "Ice"));
		table.Add(monster(new Monster(Monster.type.GHOST, 1, 90, 22, 45, 4, 4, 0, 21, 4, 3, 1, 6, 1, 5, 0, Params.element.NONE), "Confussion", "Steal_soul"));

		// DESERT
		table.Add(monster(new Monster(Monster.type.SCORP, 1, 115, 26, 45, 4, 5, 0, 26, 4, 6, 1, 5, 1, 6, 0, Params.element.NONE), "Poison", "Shell"));
		table.Add(monster(new Monster(Monster.type.BLUE_SCORP, 1, 120, 27, 45, 4, 5, 0, 27, 4, 6, 1, 6, 1, 6, 0, Params.element.NONE), "Poison", "Water", "Shell"));
		table.Add(monster(new Monster(Monster.type.MUMMY, 1, 135, 29, 45, 4, 3, 0, 26, 4, 6, 1, 5, 1, 6, 0, Params.element.NONE), "Poison", "Intimidate"));
		table.Add(monster(new Monster(Monster.type.RED_PIRANHA, 1, 110, 26, 45, 4, 6, 0, 28, 4, 4, 1, 5, 1, 6, 0, Params.element.NONE), "Fire", "Speed_up"));
		table.Add(monster(new Monster(Monster.type.LIGHT_GUARDIAN, 1, 140, 29, 50, 5, 4, 0, 25, 4, 7, 1, 7, 1, 6, 0, Params.element.NONE), "Thunder", "Cure", "Shell"));
		table.Add(monster(new Monster(Monster.type.DEMON, 1, 120, 27, 50, 5, 5, 0, 29, 4, 5, 1, 6, 1, 6, 0, Params.element.NONE), "Fire", "Intimidate", "Steal_soul"));
		table.Add(monster(new Monster(Monster.type.BIG_MUMMY, 1, 250, 40, 60, 5, 3, 0, 30, 5, 8, 1, 6, 1, 8, 0, Params.element.NONE, true), "Poison", "Intimidate", "Cure", "Courage"));

		// DARK_FOREST
		table.Add(monster(new Monster(Monster.type.SPIDER, 1, 135, 29, 50, 5, 6, 0, 30, 5, 5, 2, 6, 2, 7, 0, Params.element.NONE), "Poison", "Suction"));
		table.Add(monster(new Monster(Monster.type.CARNIVOROUS, 1, 155, 32, 50, 5, 3, 0, 31, 5, 7, 2, 6, 2, 7, 0, Params.element.NONE), "Poison", "Suction"));
		table.Add(monster(new Monster(Monster.type.WOOD_SOUL, 1, 130, 28, 55, 5, 6, 0, 30, 5, 5, 2, 7, 2, 7, 0, Params.element.NONE), "Fire", "Immolate"));
		table.Add(monster(new Monster(Monster.type.SHADOW_GUARDIAN, 1, 160, 33, 55, 5, 5, 0, 30, 5, 8, 2, 7, 2, 7, 0, Params.element.NONE), "Steal_soul", "Intimidate", "Shell"));

		// SNOW_MOUNTAIN
		table.Add(monster(new Monster(Monster.type.SNOW_WOLFIE, 1, 150, 31, 55, 5, 7, 0, 35, 5, 6, 2, 7, 2, 8, 0, Params.element.NONE), "Ice", "Speed_up", "Intimidate"));
		table.Add(monster(new Monster(Monster.type.SNOW_CHAMAL, 1, 175, 35, 55, 5, 5, 0, 34, 5, 8, 2, 7, 2, 8, 0, Params.element.NONE), "Ice", "Courage", "Intimidate"));
		table.Add(monster(new Monster(Monster.type.THE_EYE, 1, 150, 31, 60, 5, 6, 0, 33, 5, 6, 2, 8, 2, 8, 0, Params.element.NONE), "Confussion", "Intimidate"));
		table.Add(monster(new Monster(Monster.type.BONE_SOUL, 1, 155, 32, 60, 5, 6, 0, 34, 5, 7, 2, 8, 2, 8, 0, Params.element.NONE), "Ice", "Immolate", "Steal_soul"));

		// ICE
		table.Add(monster(new Monster(Monster.type.WHITE_SCORP, 1, 180, 36, 60, 6, 7, 0, 38, 5, 9, 2, 8, 2, 9, 0, Params.element.NONE), "Poison", "Ice", "Shell"));
		table.Add(monster(new Monster(Monster.type.BLACK_SOUL, 1, 170, 34, 65, 6, 7, 0, 39, 5, 8, 2, 9, 2, 9, 0, Params.element.NONE), "Steal_soul", "Immolate", "Confussion"));

		// bosses, in the order they are met: 89, 130, 37, 53 and the quest's KANGE
		table.Add(monster(new Monster(Monster.type.BOSS1, 1, 400, 40, 80, 5, 4, 0, 25, 4, 8, 2, 8, 2, 10, 0, Params.element.NONE, true), "Rock", "Shell", "Courage"));
		table.Add(monster(new Monster(Monster.type.BOSS2, 1, 500, 50, 90, 5, 5, 0, 30, 5, 10, 2, 10, 2, 10, 0, Params.element.NONE, true), "Fire", "Cure", "Courage"));
		table.Add(monster(new Monster(Monster.type.BOSS3, 1, 600, 55, 100, 6, 5, 0, 35, 5, 12, 2, 12, 2, 12, 0, Params.element.NONE, true), "Water", "Ice", "Shell", "Cure"));
		table.Add(monster(new Monster(Monster.type.BOSS4, 1, 700, 60, 110, 6, 6, 0, 40, 6, 14, 2, 14, 2, 12, 0, Params.element.NONE, true), "Thunder", "Wind", "Speed_up", "Cure"));
		table.Add(monster(new Monster(Monster.type.KANGE, 1, 800, 65, 120, 7, 6, 0, 45, 6, 16, 2, 16, 2, 14, 0, Params.element.NONE, true), "Thunder", "Steal_soul", "Suction", "Speed_up", "Courage"));

		monsters = new Monster[System.Enum.GetValues(typeof(Monster.type)).Length];
		foreach (Monster m in table) {
			monsters[(int)m.monster_type] = m;
		}
	}

	/// <summary>
	/// Gives the record its skills, named by their SkillActivity keys.
	/// </summary>
	Monster monster(Monster m, params string[] skill_keys) {
		int[] ids = new int[skill_keys.Length];
		for (int i = 0; i < skill_keys.Length; i++) {
			ids[i] = SkillActivity.getInstance().skills.FindIndex(s => s.key == skill_keys[i]);
		}
		m.setSkills(ids);
		return m;
	}

	public Monster getMonster(Monster.type type) {
		return monsters[(int)type];
	}

	public bool isFlying(Monster.type type) {
		return System.Array.IndexOf(flying, type) >= 0;
	}

	/// <summary>
	/// True for the cells where no enemies are placed.
	/// </summary>
	public bool checkSafeCell(int cell) {
		return System.Array.IndexOf(safe_cells, cell) >= 0;
	}
}
