/*
 * The game's constants, enums and experience rules, used statically everywhere.
 * Enum orders follow their int uses: Structure is the index of BuildsManager.builds and of the
 * tile's structure prefabs (StructuresGUI lists the first eight), Tool is the id of the tools
 * panel buttons (0 is the bare hands), Harvest is the crop code stored in the cell files (0 is a
 * tilled field, so crops start at 1), region runs from the north rows of the world to the south.
 * Experience: EXP_POINTS is the total gathered, calculateExp(level) the total that reaches level.
 */
using UnityEngine;

public static class Params {

	public const int CELL_SIZE = 8;
	public const int WORLD_SIZE = 12;

	public static int MAX_INVENTORY_ITEMS = 100;

	// times in seconds
	public static float ACTIONS_TIME = 5f;
	public static float HARVEST_TIME = 60f;
	public static int MINE_TIME = 120;
	public static float COURAGE_TIME = 10f;
	public static float CONFUSSION_TIME = 10f;
	public static float INTIMIDATE_TIME = 10f;
	public static float POISSON_TIME = 20f;
	public static float ANIMAL_FOLLOW_TIME = 30f;
	public static float REWARD_TIME = 30f;
	public static float REWARD_TIME_MIN = 120f;
	public static float REWARD_TIME_MAX = 300f;

	// monster turn wait, from MAX_WAITING_TIME at speed 0 to MIN_WAITING_TIME at MAX_SPEED
	public static float MIN_WAITING_TIME = 2f;
	public static float MAX_WAITING_TIME = 5f;
	public static float MAX_SPEED = 10f;

	// experience factor, 2 while the LEARN state lasts
	private static float extra_exp = 1f;

	public enum Structure {
		WOOD_BRIDGE,
		WOOD_STAIRS,
		STONE_BRIDGE,
		STONE_STAIRS,
		CAMPFIRE,
		WELL,
		TABLE,
		FENCE,
		KITCHEN,
		PORTAL,
		RUINED_STRUCT,
		CHEST
	}

	public enum Tool {
		EMPTY,
		SHOVEL,
		HAMMER,
		PICKAXE,
		SAW,
		HOE,
		SPEAR,
		BOW,
		SICKLE,
		MAGIC_STAFF,
		NONE
	}

	public enum Harvest {
		CARROT = 1,
		RADISH,
		BROCOLLI,
		EGG,
		TOMATO,
		GREEN_PEPPER,
		GRAPE,
		PINEAPPLE,
		STRAWBERRY,
		WHEAT
	}

	public enum Param {
		STRENGTH,
		INTELLIGENCE,
		STAMINA,
		AGILITY,
		HUNGRY,
		THIRST,
		COLD,
		TIREDNESS,
		LEVEL
	}

	public enum region {
		ICE,
		SNOW_MOUNTAIN,
		DARK_FOREST,
		FOREST,
		YELLOW_FOREST,
		PLAINS,
		DESERT
	}

	public enum element {
		NONE
	}

	/// <summary>
	/// Structure of a stored code: stairs 1-8, bridges 9-16, 17 campfire, 18 well, 19 table,
	/// 20 kitchen, 21 portal, 22 ruins, 23-25 chests, fences above 10000. Any other code (-1 for
	/// none, 98 and 99) is no structure and gives -1.
	/// </summary>
	public static Structure getStructureType(int structureValue) {
		if (structureValue >= 1 && structureValue <= 4) {
			return Structure.WOOD_STAIRS;
		} else if (structureValue >= 5 && structureValue <= 8) {
			return Structure.STONE_STAIRS;
		} else if (structureValue >= 9 && structureValue <= 12) {
			return Structure.WOOD_BRIDGE;
		} else if (structureValue >= 13 && structureValue <= 16) {
			return Structure.STONE_BRIDGE;
		} else if (structureValue == 17) {
			return Structure.CAMPFIRE;
		} else if (structureValue == 18) {
			return Structure.WELL;
		} else if (structureValue == 19) {
			return Structure.TABLE;
		} else if (structureValue == 20) {
			return Structure.KITCHEN;
		} else if (structureValue == 21) {
			return Structure.PORTAL;
		} else if (structureValue == 22) {
			return Structure.RUINED_STRUCT;
		} else if (structureValue >= 23 && structureValue <= 25) {
			return Structure.CHEST;
		} else if (structureValue > 10000) {
			return Structure.FENCE;
		}
		return (Structure)(-1);
	}

	/// <summary>
	/// Whole seconds as "1h 2m 5s"; leading zero units are left out ("2m 5s", "5s").
	/// </summary>
	public static string getTime(float seconds) {
		int total = System.Math.Max(0, (int)seconds);
		int h = total / 3600;
		int m = (total % 3600) / 60;
		int s = total % 60;

		if (h > 0) {
			return h + "h " + m + "m " + s + "s";
		} else if (m > 0) {
			return m + "m " + s + "s";
		}
		return s + "s";
	}

	/// <summary>
	/// Total experience that reaches a level: 100 for level 1 (the start), 400 for 2, 900 for 3.
	/// </summary>
	public static int calculateExp(int level) {
		return 100 * level * level;
	}

	/// <summary>
	/// Adds experience (times the extra factor); each threshold passed raises LEVEL by one, and a
	/// raise opens the level-up screen.
	/// </summary>
	public static void increaseExp(int points) {
		int exp = ItemsActivity.getInstance().getStatusParam("EXP_POINTS") + (int)(points * extra_exp);
		ItemsActivity.getInstance().setStatusParam("EXP_POINTS", exp);

		int level = ItemsActivity.getInstance().getStatusParam("LEVEL");
		bool b_level_up = false;
		while (exp >= calculateExp(level + 1)) {
			level++;
			b_level_up = true;
		}

		if (b_level_up) {
			ItemsActivity.getInstance().setStatusParam("LEVEL", level);
			MainActivity.getInstance().showLevelUp();
		}
		MainActivity.getInstance().updateExp();
	}

	/// <summary>
	/// Adds a share of the experience between the current level and the next (0.3 = 30%).
	/// </summary>
	public static void increaseExpPercent(float share) {
		int level = ItemsActivity.getInstance().getStatusParam("LEVEL");
		increaseExp((int)((calculateExp(level + 1) - calculateExp(level)) * share));
	}

	/// <summary>
	/// Recomputes the values derived from the stats and the timed states: the character's PV and
	/// PE maximums and the experience factor (double while LEARN lasts). b_refresh also redraws
	/// the HUD bars.
	/// </summary>
	public static void updateExtra(bool b_refresh) {
		Character character = MainActivity.getInstance().character;
		if (character == null) {
			return;
		}

		character.calculateMaxPV();
		character.calculateMaxPE();

		extra_exp = character.b_levelUp ? 2f : 1f;

		if (b_refresh) {
			MainActivity.getInstance().Main_GUI.updateCharacterStatus();
		}
	}
}
