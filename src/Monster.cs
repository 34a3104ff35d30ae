/*
 * Holds one monster's data. The constructor copies each argument into the field of the same name,
 * b_alone defaults to false, and setSkills attaches the skill ids afterwards.
 */
using UnityEngine;

public class Monster  {
	/// <summary>
	/// Values are numbered from 0 in declaration order, so inserting or reordering members shifts
	/// the integer of every later type.
	/// </summary>
	public enum type{
		CATBAT = 0,THE_EYE,RATON,RED_MORLA,BLUE_MORLA,
		EARTH_MORLA,CHAMAL,SNOW_CHAMAL,WOLFIE,
		SNOW_WOLFIE,PIRANHA,RED_PIRANHA,BLUE_PIRANHA,
		SCORP,BLUE_SCORP,WHITE_SCORP,LIGHT_GUARDIAN,
		SHADOW_GUARDIAN,WOOD_SOUL,BONE_SOUL,
		BLACK_SOUL,MUMMY,BIG_MUMMY,
		AMPH_EYE, GIANT_BEE,BUN,CARROT,BUG,PLANT,
		GHOST,ANT,CRAB,GOBL,DEMON,
		BOSS1,BOSS2,BOSS3,
		CARNIVOROUS,SPIDER,
		BOSS4,KANGE
	};

	public type monster_type;	
	public int level;
	public int HP;
	public int EP;	
	public int speed;
	public int attack;
	public int physic_def;
	public int magic_def;
	public int luck;

	public int i_HP;
	public int i_EP;	
	public int i_speed;
	public int i_attack;
	public int i_physic_def;
	public int i_magic_def;
	public int i_luck;

	public Params.element element;
	public bool b_alone;

	/// <summary>
	/// Stays null until setSkills runs. setSkills keeps the caller's array itself, so later edits
	/// to that array show up here.
	/// </summary>
	public int[] Skills_id;

	public Monster (type _monster_type,int _level, int _HP,int _i_HP,int _EP,int _i_EP,int _speed,int _i_speed,int _attack,int _i_attack,int _physic_def,int _i_physic_def,int _magic_def,int _i_magic_def,int _luck, int _i_luck, Params.element _element, bool _b_alone=false)
	{
		monster_type = _monster_type;
		level = _level;
		HP = _HP;
		i_HP = _i_HP;
		EP = _EP;
		i_EP = _i_EP;
		speed = _speed;
		i_speed = _i_speed;
		attack = _attack;
		i_attack = _i_attack;
		physic_def = _physic_def;
		i_physic_def = _i_physic_def;
		magic_def = _magic_def;
		i_magic_def = _i_magic_def;
		luck = _luck;
		i_luck = _i_luck;
		element = _element;
		b_alone = _b_alone;
	}

	public void setSkills(int[] _skills)
	{
		Skills_id = _skills;
	}
}
