/*
 * Holds one quest's definition. Each constructor fills the shared fields through defineBasicQuest,
 * then sets quest_type and the fields that type uses. The argument types pick the overload: a
 * Monster.type gives KILL_ENEMY, a Params.Structure gives BUILD, a Params.Tool gives MAKE, a
 * Params.Harvest gives PLANT and an Animal.Type gives ANIMAL. An explicit Quest.Type is taken as
 * given.
 */
using System.Collections.Generic;

public class Quest
{
	public enum Type
	{
		TALK,
		KILL_ENEMY,
		GIVE_OBJECT,
		GET_OBJECT,
		BUILD,
		MAKE,
		LOCATION,
		PLANT,
		ANIMAL,
		OTHER
	}


	public int id_quest;
	public int id_character;
	/// <summary>
	/// -1 means no cell; defineBasicQuest overwrites both with the constructor arguments.
	/// </summary>
	public int id_cell_orig = -1;
	public int id_cell_dest = -1;
	public Monster.type Enemy_type;
	public Params.Structure structure;
	public Params.Tool tool;
	/// <summary>
	/// Starts empty. Constructors that assign a caller's list store that same list instance, so
	/// later changes to it show here.
	/// </summary>
	public List<Mat> pre_objects = new List<Mat> ();
	public List<Mat> quest_objects = new List<Mat> ();
	public List<Mat> reward_objects = new List<Mat> ();
	public Quest.Type quest_type;
	public bool auto_launch;
	public bool auto_next;
	public bool auto_end;
	public Params.Harvest harvest_type;
	public Animal.Type animal_type;

	public int condition_cnt = -1;			//Cantidad condición a cumplir (para KILL, BUILD, MAKE, PLANT)
	public bool b_details = true;			//La quest tendrá la descripción de la misión en detalle
	public string pre_condition = string.Empty;
	public string aux_icon = string.Empty;


	/// <summary>
	/// Talk quest. Rewards default to null, which replaces the empty reward list, and condition_cnt
	/// stays -1.
	/// </summary>
	public Quest (int _id_quest, int _id_character, int _id_cell_orig, List<Mat> _reward_objects = null, int _id_cell_dest = -1)
	{
		defineBasicQuest (_id_quest, _id_character, _id_cell_orig, _reward_objects, _id_cell_dest);
		quest_type = Quest.Type.TALK;
	}

	/// <summary>
	/// The objects go to pre_objects, and _count goes to condition_cnt, which defaults to 0 here
	/// rather than -1.
	/// </summary>
	public Quest (int _id_quest, int _id_character, int _id_cell_orig, List<Mat> _reward_objects, List<Mat> _objects, int _id_cell_dest, int _count = 0)
	{
		defineBasicQuest (_id_quest, _id_character, _id_cell_orig, _reward_objects, _id_cell_dest);
		quest_type = Quest.Type.OTHER;
		pre_objects = _objects;
		condition_cnt = _count;
	}

	/// <summary>
	/// The enemy type defaults to AMPH_EYE when omitted.
	/// </summary>
	public Quest (int _id_quest, int _id_character, int _id_cell_orig, List<Mat> _reward_objects, int _id_cell_dest, int _condition_cnt, Monster.type _Enemy_type = Monster.type.AMPH_EYE)
	{
		defineBasicQuest (_id_quest, _id_character, _id_cell_orig, _reward_objects, _id_cell_dest);
		Enemy_type = _Enemy_type;
		condition_cnt = _condition_cnt;
		quest_type = Quest.Type.KILL_ENEMY;
	}

	public Quest (int _id_quest, int _id_character, int _id_cell_orig, List<Mat> _reward_objects, int _id_cell_dest, List<Mat> objects, Quest.Type _quest_type)
	{
		defineBasicQuest (_id_quest, _id_character, _id_cell_orig, _reward_objects, _id_cell_dest);
		quest_type = _quest_type;
		// Only GET_OBJECT quests keep the list as quest_objects; every other type passed here
		// stores it as pre_objects.
		if (quest_type == Quest.Type.GET_OBJECT) {
			quest_objects = objects;
		} else {
			pre_objects = objects;
		}
	}

	public Quest (int _id_quest, int _id_character, int _id_cell_orig, List<Mat> _reward_objects, int _id_cell_dest, List<Mat> _pre_objects, int _condition_cnt, Params.Harvest _harvest_type)
	{
		defineBasicQuest (_id_quest, _id_character, _id_cell_orig, _reward_objects, _id_cell_dest);
		harvest_type = _harvest_type;
		pre_objects = _pre_objects;
		condition_cnt = _condition_cnt;
		quest_type = Quest.Type.PLANT;
	}

	/// <summary>
	/// A null _pre_objects keeps the initial empty list. The MAKE and ANIMAL constructors do the
	/// same, while the PLANT and OTHER ones assign whatever they get.
	/// </summary>
	public Quest (int _id_quest, int _id_character, int _id_cell_orig, List<Mat> _reward_objects, int _id_cell_dest, int _condition_cnt, Params.Structure _structure = Params.Structure.CAMPFIRE, List<Mat> _pre_objects = null)
	{
		defineBasicQuest (_id_quest, _id_character, _id_cell_orig, _reward_objects, _id_cell_dest);
		structure = _structure;
		condition_cnt = _condition_cnt;
		if (_pre_objects != null) {
			pre_objects = _pre_objects;
		}
		quest_type = Quest.Type.BUILD;
	}

	public Quest (int _id_quest, int _id_character, int _id_cell_orig, List<Mat> _reward_objects, int _id_cell_dest, int _condition_cnt, Params.Tool _tool = Params.Tool.HAMMER, List<Mat> _pre_objects = null)
	{
		defineBasicQuest (_id_quest, _id_character, _id_cell_orig, _reward_objects, _id_cell_dest);
		tool = _tool;
		condition_cnt = _condition_cnt;
		if (_pre_objects != null) {
			pre_objects = _pre_objects;
		}
		quest_type = Quest.Type.MAKE;
	}

	public Quest (int _id_quest, int _id_character, int _id_cell_orig, List<Mat> _reward_objects, int _id_cell_dest, int _condition_cnt, List<Mat> _pre_objects, Animal.Type _animal_type)
	{
		defineBasicQuest (_id_quest, _id_character, _id_cell_orig, _reward_objects, _id_cell_dest);
		animal_type = _animal_type;
		condition_cnt = _condition_cnt;
		if (_pre_objects != null) {
			pre_objects = _pre_objects;
		}
		quest_type = Quest.Type.ANIMAL;
	}

	/// <summary>
	/// Assigns rewards by reference, so a null argument leaves reward_objects null rather than
	/// empty.
	/// </summary>
	private void defineBasicQuest (int _id_quest, int _id_character, int _id_cell_orig, List<Mat> _reward_objects = null, int _id_cell_dest = -1)
	{
		this.id_quest = _id_quest;
		this.id_character = _id_character;
		this.id_cell_orig = _id_cell_orig;
		this.reward_objects = _reward_objects;
		this.id_cell_dest = _id_cell_dest;
	}

}
