/*
 * Runs one enemy in a Unity scene as a state machine over the action enum: waiting, walking
 * between scenario blocks, attacking, using skills, reacting to hits and dying. defineMonster must
 * run first, because it derives the level-scaled stats, wait time, size and texture from the
 * MonsterActivity table. Each frame, Update pins the monster to its block's height, measures the
 * elapsed wait and picks the next action. Attacks and skills go through WaitForAttackSkill, which
 * holds the shared CombatManager.locked_action flag, so a monster stalls while another holds it;
 * delayed coroutines then deliver damage to the character. hitMonster and magicHitMonster apply
 * defense and can trigger HIT or DEATH, and Destruct then hands out effects, drops, records and
 * experience before destroying the object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MonsterController : MonoBehaviour {

    /// <summary>
    /// Time.time when the current wait or action began; Update compares the elapsed time against
    /// waiting_time and against clip lengths.
    /// </summary>
    public float ini_action_time;
    /// <summary>
    /// Seconds of idling between actions; defineMonster overwrites this default using the monster's
    /// speed.
    /// </summary>
    public float waiting_time = 5f;

    public Animation anim;
    public Collider collider;

    public CombatManager combat_manager;
    
    /// <summary>
    /// Current state. Once it is DEATH, ChangeActionTo ignores every later request.
    /// </summary>
    public action monster_action;

    /// <summary>
    /// Buff flags, each set for Params.COURAGE_TIME by its skill coroutine: courage raises basic
    /// attack damage by 20%, shell raises physical defense by half, speed_up halves the wait.
    /// </summary>
    public bool b_courage;
    public bool b_shell = false;
    public bool b_speed_up = false;

    /// <summary>
    /// Fractions from 0 to 1: waiting_p is set by Update, and health_p and energy_p are recomputed
    /// whenever HP or EP change. health_p scales the 110-unit status bar.
    /// </summary>
    public float waiting_p = 0f;
    public float health_p = 1f;
    public float energy_p = 1f;
    public float move_speed = 2f;

    public bool b_boss;
    //Server definitions
    public int MAX_HP = 100;
    public int MAX_EP = 100;

    /// <summary>
    /// Defaults only; defineMonster replaces these with table values scaled by level.
    /// </summary>
    private int ATTACK_DAMAGE = 10;
    private int PHYSIC_DEF_VALUE = 10;
    private int MAGIC_DEF_VALUE = 10;
    private int DEFENSE_TIME = 8;

    public int DROP_ELEMENT_PROBABILITY = 2;// cada cuantos fuegos fatuos un elemento cae
    public int DROP_ELEMENT_QUANTITY = 1; // cantidad de elementos soltados por el fuego fatuo

    public int experience = 5;

    public Monster.type monster_type;
    
    public AudioClip attack_sound;

    /// <summary>
    /// Start of the HIT reaction, kept apart from ini_action_time so a hit does not restart the
    /// wait.
    /// </summary>
    private float ini_hit_time;
    /// <summary>
    /// True while WaitForAttackSkill runs, including its one-second hold. It blocks a second run
    /// and keeps Update from ending ATTACK or SKILL early.
    /// </summary>
    private bool b_action_waiting = false;
    public Vector2 data_offset = new Vector2(-75f, 0f);
    public Vector3 particles_offset = new Vector3(0f, 0f, 0f);

    public int current_hp, current_ep;

    public EnemyDataController monster_data_controller;
    /// <summary>
    /// Flying monsters dodge one in five physical hits unless the player's selected tool is the
    /// bow.
    /// </summary>
    private bool is_flying = false;

    public float player_height_offset;
    public float player_scale = 1f;

    /// <summary>
    /// Skill ids copied from the monster table. When the list is empty, WAITING never chooses
    /// SKILL.
    /// </summary>
    public List<int> available_skills = new List<int>();
    /// <summary>
    /// Whether the character is in range and can be engaged. When it is false, an expired wait
    /// turns into MOVE.
    /// </summary>
    private bool b_combat = false;

    public ScenarioManager scenario_manager;
    /// <summary>
    /// Index into scenario_manager.nodes for the block the monster stands on.
    /// </summary>
    public int current_block_id;
    /// <summary>
    /// -1 means no movement target.
    /// </summary>
    private int dest_block_id = -1;

    /// <summary>
    /// Status bar instance under combat_GUI. It is created on the first hit or attack and destroyed
    /// when the character leaves range, when the monster moves, dies or is destroyed.
    /// </summary>
    private GameObject enemy_status;
    public CombatGUI combat_GUI;

    /// <summary>
    /// When the player's selected tool matches, physical damage is doubled before defense; NONE
    /// disables this.
    /// </summary>
    public Params.Tool critical_tool;

    public float attack_min_distance = 2.5f;

    /// <summary>
    /// One entry is chosen at random as the drop on death; an empty array means no drop.
    /// </summary>
    public string[] key_drop_items;

    /// <summary>
    /// Set for models that need facing reversed; every turn then points forward along the negated
    /// vector.
    /// </summary>
    private bool b_need_rotation_correction = false;

    public int level = 1;

    /// <summary>
    /// Index 0 is used below level 15, index 1 for levels 15 to 24 and index 2 from level 25,
    /// falling back to 1 when there are only two.
    /// </summary>
    public Texture[] level_textures;
    public Material mat;

    /// <summary>
    /// A single effect slot. skillParticles does nothing while it holds an object.
    /// </summary>
    private GameObject skill_particles;

    void Awake()
    {
        // Throws if no object exists at the root path /Main or it lacks a CombatManager.
        combat_manager = GameObject.Find("/Main").GetComponent<CombatManager>();
        
        if(anim == null)
        {
            anim = GetComponent<Animation>();
        }
        
    }

    // Use this for initialization
    void Start () {


    }

    /// <summary>
    /// Must be called before Update needs real stats. Each stat is base + level × increment: for
    /// example base HP 50, increment 10 and level 3 give MAX_HP 80.
    /// </summary>
    public void defineMonster(int _level = 1)
    {
        level = _level;

        is_flying = MonsterActivity.getInstance().isFlying(monster_type);
        // Starts the idle animation and, unless the monster is in HIT, the wait timer.
        ChangeActionTo(action.WAITING);
        // Adds to available_skills and never clears it, so a second call lists each skill twice.
        defineEnemySkills();

        MAX_HP = MonsterActivity.getInstance().getMonster(monster_type).HP + level * MonsterActivity.getInstance().getMonster(monster_type).i_HP;
        MAX_EP = MonsterActivity.getInstance().getMonster(monster_type).EP + level * MonsterActivity.getInstance().getMonster(monster_type).i_EP;

        current_hp = MAX_HP;
        current_ep = MAX_EP;

        // Both fractions start at 1 because HP and EP were just filled.
        health_p = (float)current_hp / MAX_HP;
        energy_p = (float)current_ep / MAX_EP;

        ATTACK_DAMAGE = MonsterActivity.getInstance().getMonster(monster_type).attack + level * MonsterActivity.getInstance().getMonster(monster_type).i_attack;
        PHYSIC_DEF_VALUE = MonsterActivity.getInstance().getMonster(monster_type).physic_def + level * MonsterActivity.getInstance().getMonster(monster_type).i_physic_def;
        MAGIC_DEF_VALUE = MonsterActivity.getInstance().getMonster(monster_type).magic_def + level * MonsterActivity.getInstance().getMonster(monster_type).i_magic_def;

        // Linear interpolation on effective speed: speed 0 gives MAX_WAITING_TIME, speed equal to
        // MAX_SPEED gives MIN_WAITING_TIME, and half of MAX_SPEED lands midway.
        waiting_time = Params.MIN_WAITING_TIME + (Params.MAX_WAITING_TIME - Params.MIN_WAITING_TIME) * (1 - ((MonsterActivity.getInstance().getMonster(monster_type).speed + level * MonsterActivity.getInstance().getMonster(monster_type).i_speed) / Params.MAX_SPEED));

        // b_boss ignores the angel protection, changes particle placement and the death explosion,
        // and unlocks the boss rewards in Destruct.
        if (monster_type == Monster.type.BOSS1 ||
            monster_type == Monster.type.BOSS2 ||
            monster_type == Monster.type.BOSS3 ||
            monster_type == Monster.type.BOSS4 ||
            monster_type == Monster.type.KANGE)
        {
            b_boss = true;
        }
        else
        {
            b_boss = false;
        }

        // Reversed facing applies to the soul types, RATON, AMPH_EYE and every boss except KANGE.
        if(monster_type == Monster.type.WOOD_SOUL ||
            monster_type == Monster.type.BLACK_SOUL ||
            monster_type == Monster.type.BONE_SOUL ||
            monster_type == Monster.type.RATON || 
            monster_type == Monster.type.AMPH_EYE ||
            ( b_boss && monster_type != Monster.type.KANGE))
        {
            b_need_rotation_correction = true;
        }

        //Dificultad de enemigos

        float mobility_dif = ((float)level / 3 - 1) / 10;
        // Level 1 gives (0.333 - 1) / 10 = -0.067, which clamps to 0, so there is no growth. Level
        // 13 gives 0.333, which means scale ×1.167. The clamp reaches 1 at level 33, the most
        // being ×1.5.
        mobility_dif = Mathf.Clamp(mobility_dif, 0f, 1f);
        // Multiplies the current scale, so a second call compounds the growth.
        transform.localScale = transform.localScale * (1f + mobility_dif * 0.5f);     
        
        // With one texture or none, the material is left unchanged at every level.
        if(level < 15 && level_textures.Length > 1)
        {
            mat.mainTexture = level_textures[0];
        }
        
        if(level >= 15 && level < 25)
        {      
            if (level_textures.Length > 1)
            {
                mat.mainTexture = level_textures[1];
            }  
        }
        else if(level >= 25)
        {      
            if (level_textures.Length > 2)
            {
                mat.mainTexture = level_textures[2];
            }
            else if (level_textures.Length > 1)
            {
                mat.mainTexture = level_textures[1];
            }

        }
    }

    private void defineEnemySkills()
    {
        // The monster's table entry is looked up again on each pass; entries are appended in table
        // order.
        for(int i = 0; i < MonsterActivity.getInstance().getMonster(monster_type).Skills_id.Length; i++)
        {
            int skill_id = MonsterActivity.getInstance().getMonster(monster_type).Skills_id[i];
            available_skills.Add(skill_id);
        }
    }

    // Update is called once per frame
    void Update () {

        // The height is pinned 0.1 above the current block's node even while walking toward
        // another block; the destination height takes over only once current_block_id changes on
        // arrival.
        transform.position = new Vector3(transform.position.x, scenario_manager.nodes[current_block_id].transform.position.y + 0.1f, transform.position.z);

        // Example: waiting_time 5 with 2 seconds elapsed gives 0.4; the clamp keeps it at 1 after
        // the wait.
        waiting_p = (Time.time - ini_action_time) / (waiting_time);
        waiting_p = Mathf.Clamp(waiting_p, 0f, 1f);

        if (monster_action == action.WAITING) {

            // True while the wait has not run out; speed_up halves the wait.
            bool b_wait_until = false;

            if (b_speed_up)
            {
                if (Time.time - ini_action_time < waiting_time / 2f)
                {
                    b_wait_until = true;
                }
            }
            else
            {
                if (Time.time - ini_action_time < waiting_time)
                {
                    b_wait_until = true;
                }
            }

            // During the wait the monster only tracks engagement. It refuses combat while the
            // initial menu is open, or against an angel character unless it is a boss.
            if (b_wait_until) {
                if (Vector3.Distance(transform.position, scenario_manager.character.transform.position) < attack_min_distance)
                {
                    if (MainActivity.getInstance().b_ini_menu || (scenario_manager.character.b_angel && !b_boss))
                    {
                        b_combat = false;
                    }
                    else
                    {
                        b_combat = true;
                    }
                }
                else
                {
                    b_combat = false;
                    if (enemy_status != null)
                    {
                        Destroy(enemy_status);
                    }
                }

            }
            else
            {
                // Once the wait is over, an engaged monster that sees the character out of range
                // simply stays idle. The timer is not reset, so it rolls as soon as the character
                // is back in range.
                if (b_combat)
                {
                    if (Vector3.Distance(transform.position, scenario_manager.character.transform.position) < attack_min_distance)
                    {
                        // Random.Range with ints excludes 11, so the values run from 0 to 10. 0 to
                        // 6 attacks (7/11), 7 to 9 uses a skill (3/11), and 10 does nothing, as 7 to
                        // 9 does for a monster without skills. Then the wait has already passed, so
                        // the roll repeats next frame.
                        int action_id = Random.Range(0, 11);

                        if(action_id < 7)
                        {
                            ChangeActionTo(action.ATTACK);
                        }
                        else if(action_id < 10 && available_skills.Count > 0)
                        {
                            ChangeActionTo(action.SKILL);
                        }     
                        
                    }
                }
                else
                {
                    // Not engaged, so the monster looks for another block.
                    ChangeActionTo(action.MOVE);
                }
            }
        }
        else if(monster_action == action.ATTACK)
        {
            // The direction is flattened to the ground plane so turning never tilts the model.
            Vector3 lookat_vec = scenario_manager.character.transform.position - transform.position;
            lookat_vec = new Vector3(lookat_vec.x, 0f, lookat_vec.z);

            // Very close offsets are skipped, so forward is never set from a near-zero vector.
            if (lookat_vec.magnitude > 0.1f)
            {
                // Saves the rotation, snaps forward to the target, then lerps from the saved
                // rotation by 10 × deltaTime. This yields a partial turn each frame instead of a
                // snap.
                Quaternion rot = transform.localRotation;
                transform.forward = lookat_vec;

                if (b_need_rotation_correction)
                {
                    transform.forward = - lookat_vec;
                }

                transform.localRotation = Quaternion.Lerp(rot, transform.localRotation, Time.deltaTime * 10f);
                
            }

            // While WaitForAttackSkill holds, the state is not ended here. After that, ATTACK ends
            // once 80% of the Attack clip has passed since the coroutine reset ini_action_time.
            if (b_action_waiting) return;

            if ( Time.time - ini_action_time < anim["Attack"].length * 0.8f) {
                return;
            }

            ChangeActionTo(action.WAITING);
            
        }
        else if (monster_action == action.SKILL)
        {

            Vector3 lookat_vec = scenario_manager.character.transform.position - transform.position;
            lookat_vec = new Vector3(lookat_vec.x, 0f, lookat_vec.z);

            // Same turning as ATTACK, but only an exactly zero offset is skipped.
            if (lookat_vec != Vector3.zero)
            {
                Quaternion rot = transform.localRotation;
                transform.forward = lookat_vec;

                if (b_need_rotation_correction)
                {
                    transform.forward = -lookat_vec;
                }

                transform.localRotation = Quaternion.Lerp(rot, transform.localRotation, Time.deltaTime * 10f);

            }

            if (b_action_waiting) return;

            // Measured from the moment WaitForAttackSkill reset ini_action_time when the skill
            // started.
            if (Time.time - ini_action_time < anim["Hability"].length * 0.8f)
            {
                return;
            }

            ChangeActionTo(action.WAITING);
        }
        else if (monster_action == action.HIT)
        {
            // HIT lasts 80% of the Hit clip. Returning to WAITING from HIT keeps the earlier
            // ini_action_time, so the interrupted wait resumes.
            if (Time.time - ini_hit_time < anim["Hit"].length * 0.8f)
            {
                return;
            }

            ChangeActionTo(action.WAITING);
        }
        else if (monster_action == action.MOVE)
        {
            // ChangeActionTo clears dest_block_id on every call, so each MOVE starts by asking for
            // a new block.
            if (dest_block_id == -1)
            {
                if (enemy_status != null)
                {
                    Destroy(enemy_status);
                }

                // -1 means no free block; the branch below then returns to WAITING, which restarts
                // the full wait.
                dest_block_id = scenario_manager.EnemyCheckForFreeBlock(current_block_id);

                if(dest_block_id != -1)
                {
                    // The walk animation starts only when a target exists.
                    anim.CrossFade("Walk");
                }
            }

            if (dest_block_id != -1)
            {
                Vector3 lookat_vec = scenario_manager.nodes[dest_block_id].transform.position - transform.position;
                lookat_vec = new Vector3(lookat_vec.x, 0f, lookat_vec.z);

                //LAST MINUTE FIX

                RaycastHit hit = new RaycastHit();
                // Casts a ray 1.5 units along the current facing from 0.5 above the feet. Hitting
                // a collider whose parent carries a MonsterController stops the walk and waits,
                // leaving current_block_id unchanged.
                Ray raygun = new Ray(transform.position + new Vector3(0f, 0.5f, 0f), transform.forward);
                Debug.DrawRay(transform.position + new Vector3(0f, 0.5f, 0f), transform.forward * 1.5f, Color.green);

                if(Physics.Raycast(raygun, out hit, 1.5f) && hit.collider.transform.parent != null && hit.collider.transform.parent.gameObject.GetComponent<MonsterController>())
                {
                    ChangeActionTo(action.WAITING);
                    return;
                }


                //END LAST MINUTE FIX 

                if (lookat_vec != Vector3.zero)
                {
                    Quaternion rot = transform.localRotation;
                    transform.forward = lookat_vec;

                    if (b_need_rotation_correction)
                    {
                        transform.forward = -lookat_vec;
                    }

                    transform.localRotation = Quaternion.Lerp(rot, transform.localRotation, Time.deltaTime * 10f);
                    // MoveTowards moves at most move_speed × deltaTime and returns its target once
                    // it is within one step, so the monster never overshoots the node
                    // horizontally.
                    transform.position = Vector3.MoveTowards(transform.position, transform.position + lookat_vec, Time.deltaTime * move_speed);
                }
                else
                {
                    // The block is committed only on arrival, when the flattened offset is exactly
                    // zero.
                    current_block_id = dest_block_id;
                    dest_block_id = -1;

                    ChangeActionTo(action.WAITING);
                }
            }
            else
            {
                ChangeActionTo(action.WAITING);
            }

        }

    }

    /// <summary>
    /// Every transition passes through here. DEATH is final, and any call clears a pending move
    /// target.
    /// </summary>
    public void ChangeActionTo(action Action)
    {
        if (monster_action == action.DEATH) return;

        dest_block_id = -1;

        // The wait timer restarts unless the monster is leaving HIT, so a hit does not lengthen
        // the wait.
        if(Action == action.WAITING && monster_action != action.HIT)
        {
            ini_action_time = Time.time;
        }

        monster_action = Action;

        if (monster_action == action.WAITING)
        {
            anim.CrossFade("Idle");
        }
        else if (monster_action == action.ATTACK)
        {
            // ATTACK and SKILL animate later, in the coroutine, which may wait for the combat lock
            // and may turn SKILL into ATTACK.
            StartCoroutine(WaitForAttackSkill(true));
        }
        else if(monster_action == action.SKILL)
        {
            StartCoroutine(WaitForAttackSkill(false));
        }
        else if(monster_action == action.HIT)
        {
            if (enemy_status == null)
            {
                showEnemyStatus();
            }            

            ini_hit_time = Time.time;

            // BOSS3 and BOSS4 have no hit reaction. The nested call leaves HIT at once, and since
            // the state is HIT at that moment, the wait timer is not reset.
            if (monster_type != Monster.type.BOSS3 && monster_type != Monster.type.BOSS4)
            {
                anim.CrossFade("Hit");
            }
            else
            {
                ChangeActionTo(action.WAITING);
            }
        }
        else if(monster_action == action.MOVE)
        {
            ini_action_time = Time.time;
            collider.enabled = false;
            collider.enabled = true;
        }
        else if(monster_action == action.DEATH)
        {
            if (enemy_status != null)
            {
                Destroy(enemy_status);
            }

            anim.CrossFade("Die");
            // Destruct waits for the Die clip to finish before removing the object.
            StartCoroutine(Destruct());
            
        }
    }

    /// <summary>
    /// It returns at once if a run is already active. Otherwise it polls each frame until no
    /// monster holds the lock, takes the lock, starts the action and keeps the lock one second. It
    /// sets monster_action directly, bypassing ChangeActionTo.
    /// </summary>
    IEnumerator WaitForAttackSkill(bool b_attack = true)
    {
        if(b_action_waiting) yield break;
        b_action_waiting = true;

        while (combat_manager.locked_action)
        {
            yield return new WaitForEndOfFrame();
        }

        // A monster that died while waiting skips the action entirely.
        if (monster_action != action.DEATH)
        {
            // The clip timing that Update checks starts here, when the animation actually begins,
            // not when the action was requested.
            ini_action_time = Time.time;
            combat_manager.locked_action = true;

            // Random.Range(0,2) yields 0 or 1, so the sound plays half the time.
            if (attack_sound != null && Random.Range(0,2) == 0)
            {
                SoundManagerActivity.getInstance().PlaySound(attack_sound, 0f, false, 0.3f);
            }

            if (b_attack)
            {
                monster_action = action.ATTACK;
                anim.CrossFade("Attack");

                if (enemy_status == null)
                {
                    showEnemyStatus();
                }

                // The soul types also get EndAttack, which returns them to idle later.
                if (monster_type == Monster.type.BLACK_SOUL || monster_type == Monster.type.WOOD_SOUL || monster_type == Monster.type.BONE_SOUL)
                {
                    StartCoroutine(EndAttack());
                }

                // Damage lands halfway through the Attack clip. Skills deliver theirs through
                // ParticleSkill instead.
                StartCoroutine(HitCoroutine());

            }
            else
            {
                if (enemy_status == null)
                {
                    showEnemyStatus();
                }

                // Picks a random skill. Without enough energy it falls back to a plain attack.
                int skill_id = available_skills[Random.Range(0, available_skills.Count)];

                // Example: a skill costing 20 with current_ep 15 falls back to a plain attack, and
                // no energy is spent.
                if (current_ep >= SkillActivity.getInstance().skills[skill_id].energy_pt)
                {
                    monster_action = action.SKILL;
                    // Energy is deducted now; the effect itself arrives halfway through the
                    // Hability clip.
                    useSkill(skill_id);
                    anim.CrossFade("Hability");

                    if (monster_type == Monster.type.BLACK_SOUL || monster_type == Monster.type.WOOD_SOUL || monster_type == Monster.type.BONE_SOUL)
                    {
                        StartCoroutine(EndAttack());
                    }
                }
                else
                {
                    monster_action = action.ATTACK;
                    anim.CrossFade("Attack");

                    if (monster_type == Monster.type.BLACK_SOUL || monster_type == Monster.type.WOOD_SOUL || monster_type == Monster.type.BONE_SOUL)
                    {
                        StartCoroutine(EndAttack());
                    }

                    StartCoroutine(HitCoroutine());
                }
            }

        }
        else
        {
            // A monster that died while waiting never took the lock, so it leaves it alone.
            yield break;
        }

        yield return new WaitForSeconds(1f);

        // Releasing the lock lets a waiting monster act. Update can end ATTACK or SKILL only once
        // b_action_waiting is cleared.
        combat_manager.locked_action = false;
        b_action_waiting = false;

    }

    /// <summary>
    /// A monster whose parent is named "Templates" never gets a bar. The bar's width is 110 ×
    /// health_p, with a height of 5.
    /// </summary>
    void showEnemyStatus()
    {
        if (enemy_status == null && transform.parent.name != "Templates")
        {
            enemy_status = Instantiate(TemplatesActivity.getInstance().getTemplateGObyName("EnemyStatus"));
            enemy_status.transform.SetParent(combat_GUI.transform);
            enemy_status.GetComponent<EnemyStatusController>().enemy_controller = this;
            enemy_status.GetComponent<EnemyStatusController>().lifeBar.sizeDelta = new Vector2(health_p * 110, 5);
            enemy_status.GetComponent<EnemyStatusController>().level.text = level.ToString();
            
        }       
    }

    /// <summary>
    /// Engages and restarts the wait. During the wait, Update recomputes b_combat from distance, so
    /// the forced value lasts only until the next waiting frame.
    /// </summary>
    public void WaitForCharacter() {
        b_combat = true;
        ChangeActionTo(action.WAITING);
    }

    /// <summary>
    /// Order: critical doubling, then defense, then the flying dodge. Example: 30 becomes 60 with
    /// the critical tool, then 50 after defense 10; with shell it becomes 60 - 15 = 45. The result
    /// is at least 1 unless dodged.
    /// </summary>
    public void hitMonster(int damage)
    {
        if(critical_tool != Params.Tool.NONE && MainActivity.getInstance().Main_GUI.selected_tool == critical_tool)
        {
            damage *= 2;
        }

        if (b_shell)
        {
            damage = Mathf.Clamp(damage - (int)(PHYSIC_DEF_VALUE * 1.5f), 1, 10000);
        }
        else
        {
            damage = Mathf.Clamp(damage - PHYSIC_DEF_VALUE, 1, 10000);
        }

        // Random.Range(0, 5) gives 0 to 4, so a flying monster dodges one non-bow hit in five.
        if(is_flying && MainActivity.getInstance().Main_GUI.selected_tool != Params.Tool.BOW && Random.Range(0, 5) == 0)
        {
            damage = 0;
        }

        current_hp -= damage;
        current_hp = Mathf.Clamp(current_hp, 0, MAX_HP);

        health_p = (float)current_hp / MAX_HP;

        if (enemy_status == null)
        {
            showEnemyStatus();
        }

        if (enemy_status != null)
        {
            enemy_status.GetComponent<EnemyStatusController>().lifeBar.sizeDelta = new Vector2(health_p * 110, 5);
            enemy_status.GetComponent<EnemyStatusController>().Damage(damage);
        }

        // Death is checked before the hit reaction, so the killing blow never plays Hit.
        if(health_p == 0)
        {
            ChangeActionTo(action.DEATH);
            return;
        }

        // Only an idle monster staggers. Attacks, skills and walking are not interrupted, and a
        // dodged hit of 0 never staggers.
        if (damage != 0 && anim.IsPlaying("Idle"))
        {
            ChangeActionTo(action.HIT);
        }

    }

    /// <summary>
    /// The magic path has no critical, shell or dodge, and its minimum is 0. The number is shown
    /// through monster_data_controller rather than the status bar.
    /// </summary>
    public void magicHitMonster(int damage)
    {
        damage = Mathf.Clamp(damage - MAGIC_DEF_VALUE, 0, 10000);

        current_hp -= damage;
        current_hp = Mathf.Clamp(current_hp, 0, MAX_HP);

        health_p = (float)current_hp / MAX_HP;

        monster_data_controller.showDamage(damage);

        if (health_p == 0)
        {
            ChangeActionTo(action.DEATH);
            return;
        }

        if (damage != 0 && anim.IsPlaying("Idle"))
        {
            ChangeActionTo(action.HIT);
        }

    }

    /// <summary>
    /// The energy is spent when the skill is chosen, before its effect lands.
    /// </summary>
    public void useSkill(int skill_id)
    {
        useEnergy(SkillActivity.getInstance().skills[skill_id].energy_pt);
        string key = SkillActivity.getInstance().skills[skill_id].key;

        StartCoroutine(ParticleSkill(skill_id, key));

    }

    IEnumerator ParticleSkill(int skill_id, string skill_key)
    {
        // The effect lands halfway through the Hability clip, and dying before then cancels it.
        yield return new WaitForSeconds(anim["Hability"].length / 2f);
        if (monster_action == action.DEATH) yield break;

        string key;
        key = SkillActivity.getInstance().skills[skill_id].key;

        // Self-affecting skills are dispatched by key. Any unknown self key only shows its
        // particle effect.
        if (SkillActivity.getInstance().skills[skill_id].b_affect_me)
        {
            if (key == "Courage")
            {
                StartCoroutine(CourageState());
            }
            else if (key == "Cure")
            {
                // Integer division: MAX_HP 90 heals 22.
                cureMonster(MAX_HP / 4);
            }
            else if (key == "Immolate")
            {
                StartCoroutine(Immolate());
            }
            else if (key == "Shell")
            {
                StartCoroutine(ShellState());
            }
            else if (key == "Speed_up")
            {
                StartCoroutine(Speed_upState());
            }
            else
            {
                skillParticles(key);
            }
        }
        else
        {
            // The elemental keys deal twice ATTACK_DAMAGE. Every other key calls hitCharacter with
            // 0 damage but passes the key along.
            if (skill_key == "Ice" || skill_key == "Fire" || skill_key == "Thunder" || skill_key == "Water" || skill_key == "Wind" || skill_key == "Rock")
            {
                MainActivity.getInstance().character.hitCharacter(ATTACK_DAMAGE * 2, key);
            }
            else
            {
                MainActivity.getInstance().character.hitCharacter(0, key);
            }            
        }
    }

    /// <summary>
    /// The template's own position is reused as a local offset under this monster. Bosses other
    /// than KANGE instead get the effect 2 units above them in world space.
    /// </summary>
    public void skillParticles(string key)
    {
        if (skill_particles == null)
        {
            skill_particles = Instantiate(TemplatesActivity.getInstance().getTemplateGObyName(key));
            Vector3 original_pos = skill_particles.transform.position;
            skill_particles.transform.SetParent(transform);

            if (!b_boss || monster_type == Monster.type.KANGE)
            {
                skill_particles.transform.localPosition = particles_offset + original_pos;
            }
            else
            {
                skill_particles.transform.position = transform.position + new Vector3(0f, 2f, 0f);
            }
        }
    }

    /// <summary>
    /// Clamped so EP never goes below 0 or above MAX_EP.
    /// </summary>
    public void useEnergy(int energy_pt)
    {
        current_ep -= energy_pt;
        current_ep = Mathf.Clamp(current_ep, 0, MAX_EP);

        energy_p = (float)current_ep / MAX_EP;

    }

    /// <summary>
    /// Does nothing while courage is active. The particles are stopped and destroyed a second later
    /// so emitted particles can fade. Because the slot is shared, the object stopped is whatever
    /// occupies skill_particles at that moment.
    /// </summary>
    IEnumerator CourageState()
    {
        if(!b_courage)
        {
           
            b_courage = true;
            skillParticles("Courage");
            yield return new WaitForSeconds(Params.COURAGE_TIME);

            b_courage = false;

            if (skill_particles != null)
            {
                skill_particles.GetComponent<ParticleSystem>().Stop();

                yield return new WaitForSeconds(1f);
                Destroy(skill_particles);
            }
        }
    }

    IEnumerator ShellState()
    {
        if (!b_shell)
        {            
            b_shell = true;
            skillParticles("Shell");

            // The shell lasts Params.COURAGE_TIME, like courage.
            yield return new WaitForSeconds(Params.COURAGE_TIME);

            b_shell = false;

            if (skill_particles != null)
            {
                skill_particles.GetComponent<ParticleSystem>().Stop();

                yield return new WaitForSeconds(1f);
                Destroy(skill_particles);
            }
        }
    }

    IEnumerator Speed_upState()
    {
        if (!b_speed_up)
        {

            b_speed_up = true;
            skillParticles("Speed_up");
            // Params.COURAGE_TIME is also the duration here; Update halves the wait while the flag
            // is set.
            yield return new WaitForSeconds(Params.COURAGE_TIME);

            b_speed_up = false;

            if (skill_particles != null)
            {
                skill_particles.GetComponent<ParticleSystem>().Stop();

                yield return new WaitForSeconds(1f);
                Destroy(skill_particles);
            }
        }
    }

    /// <summary>
    /// The amount passed to Cure is the requested one. Example: at 90/100, a cure of 25 reaches 100
    /// and still reports 25.
    /// </summary>
    public void cureMonster(int cure_pv)
    {
        skillParticles("Cure");

        current_hp = Mathf.Clamp(current_hp + cure_pv, 0, MAX_HP);
        health_p = (float)current_hp / MAX_HP;

        if (enemy_status != null)
        {
            enemy_status.GetComponent<EnemyStatusController>().lifeBar.sizeDelta = new Vector2(health_p * 110, 5);
            enemy_status.GetComponent<EnemyStatusController>().Cure(cure_pv);
        }
   
    }

    /// <summary>
    /// Enters DEATH, which starts Destruct with its rewards, and then hits the character for three
    /// times ATTACK_DAMAGE.
    /// </summary>
    IEnumerator Immolate()
    {
        skillParticles("Immolate");

        ChangeActionTo(action.DEATH);

        MainActivity.getInstance().character.hitCharacter(ATTACK_DAMAGE * 3);

        yield return new WaitForSeconds(1f);

    }

    /// <summary>
    /// Strikes at the midpoint of the Attack clip. Courage gives untyped damage of 1.2× truncated,
    /// so 15 becomes 18. Otherwise bosses strike with their element.
    /// </summary>
    IEnumerator HitCoroutine()
    {
        yield return new WaitForSeconds(anim["Attack"].length / 2f);
        if (monster_action == action.DEATH) yield break;

        if (b_courage)
        {
            scenario_manager.character.hitCharacter((int)(ATTACK_DAMAGE * 1.2f));
            
        }
        else
        {
            if(monster_type == Monster.type.BOSS1)
            {
                scenario_manager.character.hitCharacter(ATTACK_DAMAGE, "Rock");
            }
            else if(monster_type == Monster.type.BOSS2)
            {
                scenario_manager.character.hitCharacter(ATTACK_DAMAGE, "Fire");
            }
            else if (monster_type == Monster.type.BOSS3)
            {
                scenario_manager.character.hitCharacter(ATTACK_DAMAGE, "Water");
            }
            else if (monster_type == Monster.type.BOSS4)
            {
                scenario_manager.character.hitCharacter(ATTACK_DAMAGE, "Thunder");
            }
            else if (monster_type == Monster.type.KANGE)
            {
                scenario_manager.character.hitCharacter(ATTACK_DAMAGE, "Thunder");
            }
            else
            {
                scenario_manager.character.hitCharacter(ATTACK_DAMAGE);
            }
                      
        }

    }

    IEnumerator EndAttack()
    {
        // This runs only for the soul types and forces them back to idle just before 2 attack-clip
        // lengths, unless they died meanwhile.
        yield return new WaitForSeconds(anim["Attack"].length * 2f - 0.1f);
        if (monster_action == action.DEATH) yield break;
        anim.Stop();
        anim.CrossFade("Idle");
        // ChangeActionTo restarts the wait timer, since the state here is not HIT.
        ChangeActionTo(action.WAITING);
    }

    /// <summary>
    /// Polls each frame until no clip is playing, which covers the Die crossfade, then handles
    /// music, boss rewards, effects, drops, counters and experience before destroying the object.
    /// </summary>
    IEnumerator Destruct()
    {
        while (anim.isPlaying)
        {
            yield return new WaitForEndOfFrame();
        }

        // A childCount under 2 means this monster is its parent's only child left, so the fight
        // theme stops.
        if(transform.parent.childCount < 2 && SoundManagerActivity.getInstance().IsPlayingMusic(SoundManagerActivity.Fight_theme))
        {
            SoundManagerActivity.getInstance().StopMusic(SoundManagerActivity.Fight_theme, false);
        }

        string path;

        path = "Death_explosion";
        if (b_boss)
        {
            path = "Boss_explosion";
            if (monster_type == Monster.type.BOSS1)
            {
                QuestActivity.getInstance().CheckQuest(MainActivity.getInstance().scenario_manager.current_cell, false, false);
                AppPlayerPrefs.recordValue("boss1_defeat", "1", AppPlayerPrefs.PARAM_TYPE.INT);
                Analytics.GetInstance().SendEvent("boss_defeat", "1");
            }
            else if (monster_type == Monster.type.BOSS2)
            {
                ItemsActivity.getInstance().addInventoryNumObject("CRYSTAL", 1, true);
                AppPlayerPrefs.recordValue("boss2_defeat", "1", AppPlayerPrefs.PARAM_TYPE.INT);
                Analytics.GetInstance().SendEvent("boss_defeat", "2");
            }
            else if (monster_type == Monster.type.BOSS3)
            {
                ItemsActivity.getInstance().addInventoryNumObject("CRYSTAL", 1, true);
                AppPlayerPrefs.recordValue("boss3_defeat", "1", AppPlayerPrefs.PARAM_TYPE.INT);
                Analytics.GetInstance().SendEvent("boss_defeat", "3");
            }
            else if (monster_type == Monster.type.BOSS4)
            {
                ItemsActivity.getInstance().addInventoryNumObject("CRYSTAL", 1, true);
                AppPlayerPrefs.recordValue("boss4_defeat", "1", AppPlayerPrefs.PARAM_TYPE.INT);
                QuestActivity.getInstance().CheckQuest(MainActivity.getInstance().scenario_manager.current_cell, false, false);
                Analytics.GetInstance().SendEvent("boss_defeat", "4");
            }
            else if (monster_type == Monster.type.KANGE)
            {
                AppPlayerPrefs.recordValue("kange_defeat", "1", AppPlayerPrefs.PARAM_TYPE.INT);
                QuestActivity.getInstance().CheckQuest(MainActivity.getInstance().scenario_manager.current_cell, false, false);
                Analytics.GetInstance().SendEvent("boss_defeat", "kange");
            }
        }

        GameObject particles = Instantiate(TemplatesActivity.getInstance().getTemplateGObyName(path));

        if(path == "Death_explosion")
        {
            // The explosion is placed 0.5 above the monster as a local offset, then moved under
            // the grandparent so it outlives this object.
            particles.transform.SetParent(this.transform);
            particles.transform.localPosition = new Vector3(0f, 0.5f, 0f);
            particles.transform.SetParent(this.transform.parent.parent);
        }
        else
        {
            // The boss explosion stays at the scene root, 1 unit above the monster.
            particles.transform.position = this.transform.position + new Vector3(0f, 1f, 0f);
        }
        

        if(key_drop_items.Length > 0)
        {
            GameObject drop_go = Instantiate(TemplatesActivity.getInstance().getTemplateGObyName("Enemy_drop"));            
            // The drop is parented here only to copy the monster's spot, then moved to the parent
            // so it survives Destroy.
            drop_go.transform.SetParent(this.transform);
            drop_go.transform.localPosition = new Vector3(0f, 0.1f, 0f);
            drop_go.transform.localRotation = new Quaternion(0f, 0f, 0f, 0f);
            drop_go.transform.SetParent(this.transform.parent);
            drop_go.GetComponent<PickableData>().key = key_drop_items[Random.Range(0, key_drop_items.Length)];

            // CHEESE always drops one; other keys drop DROP_ELEMENT_QUANTITY.
            if(drop_go.GetComponent<PickableData>().key == "CHEESE")
            {
                drop_go.GetComponent<PickableData>().quantity = 1;
            }
            else
            {
                drop_go.GetComponent<PickableData>().quantity = DROP_ELEMENT_QUANTITY;
            }

        }

        // int.Parse throws if the stored value is not numeric.
        int current_monster_catch = int.Parse(AppPlayerPrefs.getValue("n_monsters", AppPlayerPrefs.PARAM_TYPE.INT));
        AppPlayerPrefs.recordValue("n_monsters", (current_monster_catch + 1).ToString(), AppPlayerPrefs.PARAM_TYPE.INT);

        // Example: level 4 with experience 5 grants 60.
        Params.increaseExp(level * experience * 3);
        QuestActivity.getInstance().CheckCondition(monster_type);

        Destroy(this.gameObject);

    }

    /// <summary>
    /// Covers removal by any path, so the status bar never outlives its monster.
    /// </summary>
    void OnDestroy()
    {
        if (enemy_status != null)
        {
            Destroy(enemy_status);
        }
    }

    /// <summary>
    /// WAITING is the hub: every other state except DEATH returns to it.
    /// </summary>
    public enum action {WAITING, MOVE, ATTACK, HIT, SKILL, DEATH};
}
