/*
 * The monsters' skills, indexed by the ids that Monster.Skills_id holds. Each key is a name that
 * MonsterController.ParticleSkill and Character.hitCharacter act on, and the name of the
 * "/Templates" child whose particles show it. Skills that affect the caster: Courage, Cure,
 * Shell, Speed_up, Immolate; the others hit the character: the elemental ones (Fire, Ice, Water,
 * Thunder, Wind, Rock) deal twice the monster's attack, the rest only apply their state.
 */
using UnityEngine;
using System.Collections.Generic;

public class SkillActivity : Activity
{
	protected static SkillActivity _instance;

	public List<Skill> skills = new List<Skill>();

	public static SkillActivity getInstance() {
		if( _instance == null ) {
			GameObject skill_activity = new GameObject("SkillActivity");
			_instance = skill_activity.AddComponent<SkillActivity>();

			ActivityManager.getInstance().register( _instance );

			Activity.moveToActivitiesGroup(_instance);
			ActivityManager.getInstance().addActivityToExceptionList( _instance );
		}
		return _instance;
	}

	void Awake() {
		// key, energy points, minimum level, affects the caster; the list order is the id
		skills.Add(new Skill("Courage", 10, 1, true));
		skills.Add(new Skill("Cure", 15, 3, true));
		skills.Add(new Skill("Shell", 10, 2, true));
		skills.Add(new Skill("Speed_up", 10, 2, true));
		skills.Add(new Skill("Immolate", 20, 5, true));
		skills.Add(new Skill("Fire", 15, 1, false));
		skills.Add(new Skill("Ice", 15, 1, false));
		skills.Add(new Skill("Water", 15, 1, false));
		skills.Add(new Skill("Thunder", 20, 3, false));
		skills.Add(new Skill("Wind", 15, 1, false));
		skills.Add(new Skill("Rock", 15, 1, false));
		skills.Add(new Skill("Confussion", 10, 2, false));
		skills.Add(new Skill("Intimidate", 10, 1, false));
		skills.Add(new Skill("Poison", 10, 1, false));
		skills.Add(new Skill("Steal_soul", 15, 3, false));
		skills.Add(new Skill("Suction", 20, 4, false));
	}
}
