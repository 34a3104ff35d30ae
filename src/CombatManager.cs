/*
 * Lives on /Main. Places the monsters of a cell and holds the turn lock of a fight: the character
 * (Character.WaitForAttack) and each monster (MonsterController.WaitForAttackSkill) wait until
 * locked_action is false, then take it for their action, so only one side acts at a time.
 * A monster is a clone of the "/Templates" child named after its Monster.type (for example
 * "CATBAT"), put under enemies_parent on a grid node. Random enemies come from the region's list;
 * their level is the player's level, never below the region's own level, give or take one. A boss
 * cell holds its boss until it is defeated. A clone without drop keys gets its type's drops.
 */
using UnityEngine;

public class CombatManager : MonoBehaviour {

	public bool locked_action = false;

	public Transform enemies_parent;

	// in Params.region order, north to south
	private static readonly Monster.type[][] region_enemies = {
		// ICE
		new Monster.type[] { Monster.type.WHITE_SCORP, Monster.type.BLACK_SOUL, Monster.type.SNOW_WOLFIE, Monster.type.SNOW_CHAMAL },
		// SNOW_MOUNTAIN
		new Monster.type[] { Monster.type.SNOW_WOLFIE, Monster.type.SNOW_CHAMAL, Monster.type.THE_EYE, Monster.type.BONE_SOUL },
		// DARK_FOREST
		new Monster.type[] { Monster.type.SPIDER, Monster.type.CARNIVOROUS, Monster.type.WOOD_SOUL, Monster.type.SHADOW_GUARDIAN },
		// FOREST
		new Monster.type[] { Monster.type.CATBAT, Monster.type.BUN, Monster.type.CARROT, Monster.type.PLANT, Monster.type.RED_MORLA, Monster.type.PIRANHA },
		// YELLOW_FOREST
		new Monster.type[] { Monster.type.RATON, Monster.type.ANT, Monster.type.GIANT_BEE, Monster.type.AMPH_EYE, Monster.type.BLUE_MORLA, Monster.type.CRAB },
		// PLAINS
		new Monster.type[] { Monster.type.BUG, Monster.type.WOLFIE, Monster.type.CHAMAL, Monster.type.EARTH_MORLA, Monster.type.GOBL, Monster.type.BLUE_PIRANHA, Monster.type.GHOST },
		// DESERT
		new Monster.type[] { Monster.type.SCORP, Monster.type.BLUE_SCORP, Monster.type.MUMMY, Monster.type.RED_PIRANHA, Monster.type.LIGHT_GUARDIAN, Monster.type.DEMON }
	};

	// lowest level of each region's enemies, in Params.region order: the forest of the start is
	// the easiest, then the yellow forest, plains, desert, dark forest, snow and ice
	private static readonly int[] region_min_level = { 22, 18, 14, 1, 4, 7, 10 };

	public void setEnemies(Params.region enemy_region, Vector3 position, int node_idx) {
		int cell = MainActivity.getInstance().scenario_manager.current_cell;

		// the boss cells keep their boss until its defeat flag is set
		if (cell == 89 && AppPlayerPrefs.getValue("boss1_defeat", AppPlayerPrefs.PARAM_TYPE.INT) == "0") {
			spawn(Monster.type.BOSS1, position, node_idx, bossLevel(Monster.type.BOSS1));
			return;
		} else if (cell == 130 && AppPlayerPrefs.getValue("boss2_defeat", AppPlayerPrefs.PARAM_TYPE.INT) == "0") {
			spawn(Monster.type.BOSS2, position, node_idx, bossLevel(Monster.type.BOSS2));
			return;
		} else if (cell == 37 && AppPlayerPrefs.getValue("boss3_defeat", AppPlayerPrefs.PARAM_TYPE.INT) == "0") {
			spawn(Monster.type.BOSS3, position, node_idx, bossLevel(Monster.type.BOSS3));
			return;
		} else if (cell == 53 && AppPlayerPrefs.getValue("boss4_defeat", AppPlayerPrefs.PARAM_TYPE.INT) == "0") {
			spawn(Monster.type.BOSS4, position, node_idx, bossLevel(Monster.type.BOSS4));
			return;
		}

		Monster.type[] types = region_enemies[(int)enemy_region];
		int level = System.Math.Max(region_min_level[(int)enemy_region], playerLevel()) + Random.Range(-1, 2);

		spawn(types[Random.Range(0, types.Length)], position, node_idx, System.Math.Max(1, level));
	}

	/// <summary>
	/// A quest's enemy, at the player's level give or take one (a boss at its own level).
	/// </summary>
	public void SpawnEnemy(Monster.type type, Vector3 position, int node_idx) {
		int level = bossLevel(type);
		if (level == 0) {
			level = System.Math.Max(1, playerLevel() + Random.Range(-1, 2));
		}

		spawn(type, position, node_idx, level);
	}

	private void spawn(Monster.type type, Vector3 position, int node_idx, int level) {
		GameObject enemy = Instantiate(TemplatesActivity.getInstance().getTemplateGObyName(type.ToString()));
		enemy.transform.SetParent(enemies_parent);
		enemy.transform.position = position;

		MonsterController monster = enemy.GetComponent<MonsterController>();
		monster.monster_type = type;
		monster.scenario_manager = MainActivity.getInstance().scenario_manager;
		monster.current_block_id = node_idx;
		if (monster.key_drop_items == null) {
			monster.key_drop_items = drops(type);
		}

		monster.defineMonster(level);
	}

	private int playerLevel() {
		return ItemsActivity.getInstance().getStatusParam("LEVEL");
	}

	/// <summary>
	/// The bosses' own levels, in the order they are met, never below the player's; 0 for any
	/// other type.
	/// </summary>
	private int bossLevel(Monster.type type) {
		int level = 0;
		switch (type) {
		case Monster.type.BOSS1: level = 8; break;
		case Monster.type.BOSS2: level = 14; break;
		case Monster.type.BOSS3: level = 20; break;
		case Monster.type.BOSS4: level = 26; break;
		case Monster.type.KANGE: level = 30; break;
		default: return 0;
		}
		return System.Math.Max(level, playerLevel());
	}

	/// <summary>
	/// The items a monster of this type may drop (one of them at random, MonsterController.Destruct).
	/// </summary>
	private string[] drops(Monster.type type) {
		switch (type) {
		case Monster.type.CATBAT: return new string[] { "FEATHER", "BLOOD" };
		case Monster.type.BUN: return new string[] { "PEEL" };
		case Monster.type.CARROT: return new string[] { "CARROT", "PEEL" };
		case Monster.type.PLANT: return new string[] { "THORNS", "PEEL" };
		case Monster.type.RED_MORLA:
		case Monster.type.BLUE_MORLA:
		case Monster.type.EARTH_MORLA: return new string[] { "BLOOD" };
		case Monster.type.PIRANHA: return new string[] { "FISH2" };
		case Monster.type.BLUE_PIRANHA:
		case Monster.type.RED_PIRANHA: return new string[] { "FISH3" };
		case Monster.type.RATON: return new string[] { "CHEESE", "TAIL" };
		case Monster.type.ANT: return new string[] { "LARVA" };
		case Monster.type.GIANT_BEE: return new string[] { "HONEY", "STING" };
		case Monster.type.AMPH_EYE:
		case Monster.type.THE_EYE: return new string[] { "EYE" };
		case Monster.type.CRAB: return new string[] { "CLAMP" };
		case Monster.type.BUG: return new string[] { "LARVA", "STING" };
		case Monster.type.WOLFIE:
		case Monster.type.SNOW_WOLFIE: return new string[] { "TAIL", "HAIR" };
		case Monster.type.CHAMAL:
		case Monster.type.SNOW_CHAMAL: return new string[] { "TUSK", "HAIR" };
		case Monster.type.GOBL: return new string[] { "FINGER", "COIN" };
		case Monster.type.SCORP:
		case Monster.type.BLUE_SCORP:
		case Monster.type.WHITE_SCORP: return new string[] { "STING", "CLAMP" };
		case Monster.type.MUMMY: return new string[] { "FINGER", "LINEN" };
		case Monster.type.BIG_MUMMY: return new string[] { "LINEN", "GOLD" };
		case Monster.type.DEMON: return new string[] { "BLOOD", "FINGER", "FLAME" };
		case Monster.type.SPIDER: return new string[] { "THREAD", "BLOOD" };
		case Monster.type.CARNIVOROUS: return new string[] { "THORNS" };
		case Monster.type.BOSS1:
		case Monster.type.BOSS2:
		case Monster.type.BOSS3:
		case Monster.type.BOSS4:
		case Monster.type.KANGE: return new string[] { "GEM" };
		default: return new string[] { "FLAME" }; // the souls, the ghost and the guardians
		}
	}
}
