/*
 * Models animals that wander a grid of scenario nodes and react to the player character. Animal
 * holds one animal's saved data, and AnimalController drives its scene object through a WAITING,
 * MOVE and FOLLOW state machine in Update. ChangeActionTo switches state and resets the timer,
 * animation and particles. OnTriggerEnter starts FOLLOW or offers feeding when the running
 * character touches the targeted animal. Node changes are saved through AnimalActivity, either
 * when a walk between nodes ends or, after a two-frame delay, through SavePosition.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Plain data for one animal. The constructor also sets food, the inventory key checked before
/// feeding is offered, from the animal's type.
/// </summary>
public class Animal{
    public enum Type
    {
        MOUSE,
        PIG,
        DUCK,
        RABBIT,
    };

    public Type type;
    public int id;
    public int cell;
    /// <summary>
    /// Index into scenario_manager.nodes. Start reads it as the node the animal appears on.
    /// </summary>
    public int last_block; //id new node
    public string food;

    public Animal(int _id,Type _type, int _cell, int _last_block)
    {
        id = _id;
        type = _type;
        cell = _cell;
        last_block = _last_block;
        if (type==Type.MOUSE)
        {
            food = "CHEESE";
        }
        else if(type == Type.PIG)
        {
            food="RADISH";
        }
        else if (type == Type.DUCK)
        {
            food="FISH4";
        }
        else if (type == Type.RABBIT)
        {
            food = "CARROT";
        }
    }
}

public class AnimalController : MonoBehaviour {

    /// <summary>
    /// WAITING idles on a node, MOVE walks to a free neighbouring node, and FOLLOW trails the
    /// character for a fixed time.
    /// </summary>
    public enum action {WAITING,MOVE,FOLLOW};
    public action animal_action;

    /// <summary>
    /// Time.time at which the current WAITING or FOLLOW period began. MOVE does not reset it.
    /// </summary>
    public float ini_action_time;

    public float waiting_time=5;

    public Animation anim;
    /// <summary>
    /// Share of waiting_time elapsed since ini_action_time, clamped to 0..1. For example, 2.5 s
    /// into a 5 s wait gives 0.5.
    /// </summary>
    public float waiting_p;

    public ScenarioManager scenario_manager;

    public int current_block_id;
    /// <summary>
    /// -1 means no destination has been chosen yet.
    /// </summary>
    private int dest_block_id = -1;
    public float move_speed=2f;

    public Animal animal_ref;

    public ParticleSystem love_particles;

    // Use this for initialization
    void Start()
    {

        scenario_manager = MainActivity.getInstance().scenario_manager;

        if (animal_ref != null)
        {
            current_block_id = animal_ref.last_block;

            // An animal saved on an output node is moved to a random node, and that node is
            // written back into animal_ref.last_block.
            if (MainActivity.getInstance().scenario_manager.isOutput(current_block_id))
            {
                current_block_id = MainActivity.getInstance().scenario_manager.getRandomNodeId();
                animal_ref.last_block = current_block_id;
            }
        }
        
        ChangeActionTo(action.WAITING);

    }
    // Update is called once per frame
    void Update()
    {
        // Computed every frame whatever the state.
        waiting_p = (Time.time - ini_action_time) / waiting_time;
        waiting_p = Mathf.Clamp(waiting_p, 0, 1);

        if (animal_action == action.WAITING)
        {
            // Waiting goes on only while the timer is under waiting_time and the current node is
            // not an output.
            if (Time.time - ini_action_time < waiting_time && !scenario_manager.cell.checkOutput(current_block_id))
            {
                //still waiting
                transform.position = new Vector3(transform.position.x, scenario_manager.nodes[current_block_id].transform.position.y + 0.1f, transform.position.z);
            }
            else
            {
                // Random.Range with ints excludes the upper bound, so this is a 1 in 2 chance to
                // move, and standing on an output always forces a move. Otherwise the wait
                // restarts, with a 1 in 4 chance of the Idle2 animation.
                if (Random.Range(0, 2) == 0 || scenario_manager.cell.checkOutput(current_block_id))
                {
                    ChangeActionTo(action.MOVE);
                }
                else
                {
                    ini_action_time = Time.time;
                    if (Random.Range(0, 4) == 0)
                        anim.CrossFade("Idle2");
                    else
                        anim.CrossFade("Idle");
                }
            }
        }
        else if (animal_action == action.MOVE)
        {
            // A destination is picked once per walk. When EnemyCheckForFreeBlock finds none it
            // returns -1, and the animal falls back to WAITING.
            if (dest_block_id == -1)
            {
                dest_block_id = scenario_manager.EnemyCheckForFreeBlock(current_block_id);
                if (dest_block_id != -1)
                {
                    anim.CrossFade("Walk");
                }
            }

            if (dest_block_id != -1)
            {
                // Only the horizontal direction is used. Height is set separately from the current
                // node.
                Vector3 new_pos = scenario_manager.nodes[dest_block_id].transform.position - transform.position;
                new_pos = new Vector3(new_pos.x, 0, new_pos.z);
                if (new_pos.magnitude > 0.1f)
                {
                    Quaternion ori = transform.localRotation;
                    transform.forward = new_pos;
                    // Setting forward snaps the rotation, then the Lerp from the old rotation
                    // keeps only part of the turn. At 60 fps t is about 0.17, so each frame turns
                    // a sixth of the remaining angle.
                    transform.localRotation = Quaternion.Lerp(ori, transform.localRotation, Time.deltaTime * 10);

                    // The step is at most move_speed times deltaTime, so at 2 units per second and
                    // 60 fps it is about 0.033 per frame.
                    transform.position = Vector3.MoveTowards(transform.position, transform.position + new_pos, Time.deltaTime * (move_speed));
                }
                else
                {
                    // On arrival the destination becomes the current node and is saved with the
                    // animal's cell. There is a 1 in 3 chance to wait; otherwise the next frame
                    // picks another destination.
                    current_block_id = dest_block_id;
                    dest_block_id = -1;
                    AnimalActivity.getInstance().SavePosition(animal_ref, animal_ref.cell, current_block_id);
                    
                    if (Random.Range(0, 3) == 0)
                        ChangeActionTo(action.WAITING);
                }
            }
            else
            {
                ChangeActionTo(action.WAITING);
            }

            // While walking, height follows the node the animal left, because current_block_id
            // only changes on arrival.
            transform.position = new Vector3(transform.position.x, scenario_manager.nodes[current_block_id].transform.position.y + 0.1f, transform.position.z);
            return;
        }
        else if (animal_action == action.FOLLOW)
        {
            // Following lasts Params.ANIMAL_FOLLOW_TIME seconds, counted from when FOLLOW began.
            if (Time.time - ini_action_time < Params.ANIMAL_FOLLOW_TIME)
            {
                // Closes in only while farther than 1.2 units, at the character's current speed
                // and 0.1 above the character's height.
                if (Vector3.Distance(transform.position, scenario_manager.character.transform.position) > 1.2f)
                {
                    anim.CrossFade("Walk");
                    Vector3 new_pos = scenario_manager.character.transform.position - transform.position;
                    new_pos = new Vector3(new_pos.x, 0, new_pos.z);
                    transform.position = Vector3.MoveTowards(transform.position, transform.position + new_pos, Time.deltaTime * (MainActivity.getInstance().character.current_speed));

                    transform.position = new Vector3(transform.position.x, scenario_manager.character.transform.position.y + 0.1f, transform.position.z);
                    Quaternion ori = transform.localRotation;
                    transform.forward = new_pos;
                    transform.localRotation = Quaternion.Lerp(ori, transform.localRotation, Time.deltaTime * 10);

                    // Tracks the scenario's current node so the animal has a valid node when
                    // following ends.
                    current_block_id = scenario_manager.current_node;
                }
                else
                {
                    anim.CrossFade("Idle");
                }
            }
            else
            {
                // When time runs out on an output node, the follow timer restarts, so following
                // extends for another full period.
                if (!scenario_manager.cell.checkOutput(current_block_id))
                {
                    current_block_id = scenario_manager.character.current_block_id;
                    ChangeActionTo(action.WAITING);
                }
                else
                {
                    ini_action_time = Time.time;
                }
            }
        }
    }

    /// <summary>
    /// Only WAITING and FOLLOW restart ini_action_time, so entering MOVE keeps the old start time.
    /// </summary>
    public void ChangeActionTo(action Action)
    {
        if (Action == action.WAITING || Action == action.FOLLOW)
        {
            ini_action_time = Time.time;
        }

        animal_action = Action;
        if (animal_action == action.WAITING)
        {

            anim.CrossFade("Idle");
            if(love_particles!=null)
                love_particles.Stop();
        }

        if (animal_action == action.FOLLOW)
        {
            if(love_particles!=null)
                love_particles.Play();
            // MOUSE has no drop, so the empty string skips spawning.
            string drop = string.Empty;
            if (animal_ref.type == Animal.Type.PIG)
            {
                drop = "MEAT";
            }
            else if(animal_ref.type == Animal.Type.DUCK)
            {
                drop = "EGGS";
            }
            else if (animal_ref.type == Animal.Type.RABBIT)
            {
                drop = "HAIR";
            }

            if (drop != string.Empty)
            {
                // getTemplateGObyName activates the template for the current frame, so the
                // instantiated copy starts active.
                GameObject prefab = Instantiate(TemplatesActivity.getInstance().getTemplateGObyName("Enemy_drop"));
                // The drop is parented first so it can be placed 0.1 above the animal. SetParent
                // keeps the world position by default, so reparenting to the animal's parent
                // leaves the drop there when the animal walks away.
                prefab.transform.SetParent(this.transform);
                prefab.transform.localPosition = new Vector3(0, 0.1f, 0);
                prefab.transform.localRotation = Quaternion.identity;
                prefab.transform.SetParent(this.transform.parent);

                prefab.GetComponent<PickableData>().key = drop;
                prefab.GetComponent<PickableData>().quantity = 1;
            }
        }
        
    }


    /// <summary>
    /// Saves the animal under another cell. The save runs in a coroutine, so it happens after this
    /// call returns.
    /// </summary>
    public void SavePosition(int next_id_cell)
    {
        StartCoroutine(waitForSavePosition(next_id_cell));
    }

    IEnumerator waitForSavePosition(int next_id_cell)
    {
        // selectedNode is read only after two frame ends have passed, so the node saved is the one
        // selected by then.
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        AnimalActivity.getInstance().SavePosition(animal_ref, next_id_cell, scenario_manager.selectedNode.idx);
        current_block_id = scenario_manager.selectedNode.idx;
        // Clears any pending walk so MOVE picks a fresh destination from the new node.
        dest_block_id = -1;

        this.transform.localPosition = scenario_manager.character.transform.position;
    }

    void OnTriggerEnter(Collider col)
    {

        
        // Matches the other collider by its object name.
        if (col.name == "Character")
        {
            // Reacts only when this animal is the scenario's target, is not already following, is
            // not on an output, there is at most one marker, and the character is playing Run.
            if (scenario_manager.animal_target!=null && scenario_manager.animal_target==this && animal_action != action.FOLLOW && !scenario_manager.cell.checkOutput(current_block_id) && scenario_manager.markers.Count<=1 && scenario_manager.character.anim.IsPlaying("Run"))
            {
                scenario_manager.stopCharacter();
                // Each type plays its own sound with the same remaining arguments.
                if (animal_ref.type == Animal.Type.MOUSE)
                {
                    SoundManagerActivity.getInstance().PlaySound(SoundManagerActivity.mouse, 0, false, 0.4f);
                }
                else if (animal_ref.type == Animal.Type.PIG)
                {
                    SoundManagerActivity.getInstance().PlaySound(SoundManagerActivity.pig, 0, false, 0.4f);
                }
                else if (animal_ref.type == Animal.Type.DUCK)
                {
                    SoundManagerActivity.getInstance().PlaySound(SoundManagerActivity.duck, 0, false, 0.4f);
                }
                else if (animal_ref.type == Animal.Type.RABBIT)
                {
                    SoundManagerActivity.getInstance().PlaySound(SoundManagerActivity.rabbit, 0, false, 0.4f);
                }

                // Clearing animal_target makes the first condition above fail, so later contacts
                // do nothing until another target is set.
                if (MainActivity.getInstance().scenario_manager.character.b_love)
                {
                    ChangeActionTo(action.FOLLOW);
                    MainActivity.getInstance().scenario_manager.animal_target = null;
                }
                else if (ItemsActivity.getInstance().getInventoryNumObject(animal_ref.food) > 0)
                {
                    // Feeding is offered only if the inventory holds at least one of this animal's
                    // food key.
                    MainActivity.getInstance().Actions_GUI.showAction(ActionsGUI.Action.FEED_ANIMAL);
                }
                else
                {
                    MainActivity.getInstance().TypeTextMessage(Language.Get("no_food_animal", "Mun_dialog"), 6, 0);
                }

            }
        }
    }
}
