/*
 * Runs a chain of quests for each cell. Awake fills quests with each cell's quests in order. A
 * cell's saved progress lives in AppPlayerPrefs under three keys: current_quest_<cell> (index of
 * the next quest), current_quest_<cell>_phase (0 before start, 1 accepted, 2 ready to finish) and
 * current_quest_<cell>_count. CheckQuest reads these and starts QuestIniPhase on phase 0 or
 * QuestEndPhase on phase 2. The start phase plays dialogue, hands out starting items, sets phase 1
 * and adds the quest to accepted_quests; the CheckCondition methods scan that list on game events
 * and move a finished quest to phase 2. The end phase takes items, gives rewards, advances the
 * index and drops the quest from accepted_quests, which SaveAcceptedQuest writes back as a string.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A MonoBehaviour that getInstance builds on first use rather than one placed in a scene. Unity
/// runs Awake inside AddComponent, so the quest table is built and the accepted list restored
/// before getInstance registers the object with ActivityManager.
/// </summary>
public class QuestActivity : Activity
{
    // Singleton
    protected static QuestActivity _instance;

    /// <summary>
    /// Set true at the start of QuestIniPhase and QuestEndPhase and back to false at their last
    /// line, so it is true while either coroutine is between those points.
    /// </summary>
    public bool quest_lock;

    /// <summary>
    /// The key is a cell id and the value is that cell's quests in play order. CheckQuest uses the
    /// saved current_quest_&lt;cell&gt; value as the list index, so a quest's list position is its
    /// quest number. CheckQuest ignores a cell with no key.
    /// </summary>
    public Dictionary<int, List<Quest>> quests = new Dictionary<int, List<Quest>>();
    /// <summary>
    /// Quests in progress. The entries are the same Quest objects stored in quests, which lets
    /// QuestEndPhase remove one by passing quests[cell][index]. The CheckCondition methods scan
    /// only this list. Awake restores it through LoadAcceptedQuest, and SaveAcceptedQuest writes it
    /// out.
    /// </summary>
    public List<Quest> accepted_quests = new List<Quest>();

    /// <summary>
    /// Returns the single instance, creating it on first use. Later calls return the stored
    /// component and repeat none of the setup steps.
    /// </summary>
    public static QuestActivity getInstance()
    {
        // Unity's overloaded == also reports a destroyed component as null. A destroyed instance
        // is therefore rebuilt here, with a fresh quest table and a fresh reload of the accepted
        // quests.
        if (_instance == null)
        {
            // AddComponent runs Awake before returning, so quests and accepted_quests are already
            // filled when the instance is registered below.
            _instance = new GameObject("QuestActivity").gameObject.AddComponent<QuestActivity>();

            // Register in ActivityManager
            ActivityManager.getInstance().register(_instance);

            // Move the object under proper gameObject
            Activity.moveToActivitiesGroup(_instance);

            // Add to exception list (not closed by the ActivityManager)
            ActivityManager.getInstance().addActivityToExceptionList(_instance);
        }

        return _instance;
    }

    /// <summary>
    /// Opens the activity. A call while the state is already OPENED or OPENING changes nothing, and
    /// every path returns true.
    /// </summary>
    public override bool init()
    {
        if (_state == Activity.State.OPENED || _state == Activity.State.OPENING)
        {
            return true;
        }

        setState = Activity.State.OPENED;

        return true;
    }

    /// <summary>
    /// Mirror of init: a call while CLOSED or CLOSING changes nothing, otherwise the state becomes
    /// CLOSED. Every path returns true and no quest data is touched.
    /// </summary>
    public override bool finish()
    {
        if (_state == Activity.State.CLOSED || _state == Activity.State.CLOSING)
        {
            return true;
        }

        setState = Activity.State.CLOSED;

        return true;
    }

    /// <summary>
    /// Builds the whole quest table, then restores saved accepted quests and adjusts one stored
    /// phase. Each block starts a new cell_quests list, builds its quests in order and adds the
    /// list under the cell id.
    /// </summary>
    void Awake()
    {
        // Replaced with a new list at the start of each cell block, so later blocks don't change
        // lists already added to quests.
        List<Quest> cell_quests = new List<Quest>();
        // temp_req and temp_pre are replaced before each quest, so no two quests receive the same
        // list object.
        List<Mat> temp_req = new List<Mat>();
        List<Mat> temp_pre = new List<Mat>();
        Quest q;

        // CELL 0
        temp_req = new List<Mat>();
        temp_pre = new List<Mat>();
        // In every entry below, the first constructor argument counts up from 0 in list order and
        // the third equals the dictionary key. Saved progress, pre_condition strings and the id
        // checks in SpecialInis, SpecialEnds and CheckCondition all name quests by cell and list
        // position. Inserting or reordering entries therefore changes which quest those numbers
        // reach.
        q = new Quest(0, 0, 0, temp_pre, 0);
        // With b_details false, QuestIniPhase opens no QuestDetail_GUI, QuestEndPhase plays no
        // bell, and CheckQuest types no end_quest line in phase 1.
        q.b_details = false;
        cell_quests.Add(q);
        temp_req = new List<Mat>();
        temp_pre = new List<Mat>();
        q = new Quest(1, 0, 0, temp_pre, 0);
        q.b_details = false;
        cell_quests.Add(q);
        // Dictionary.Add throws ArgumentException for a key that is already present, so each cell
        // id may appear in only one block.
        quests.Add(0, cell_quests);

        // CELL 1
        cell_quests = new List<Quest>();
        // When cell 1's quest 1 ends, SpecialEnds unlocks the COAT recipe and calls CheckQuest(1)
        // straight away, so quest 2 can start without another trigger.
        temp_req = new List<Mat>();
        temp_pre = new List<Mat>();
        temp_pre.Add(new Mat("VEGETABLES_SOUP", 1));
        temp_req.Add(new Mat("TABLE", 1));
        q = new Quest(0, 4, 1, temp_pre, 1, 1, Params.Structure.TABLE, temp_req);
        cell_quests.Add(q);
        temp_req = new List<Mat>();
        temp_pre = new List<Mat>();
        temp_req.Add(new Mat("PEEL", 4));
        temp_pre.Add(new Mat("COAT", 2));
        q = new Quest(1, 4, 1, temp_pre, 19, temp_req, Quest.Type.GIVE_OBJECT);
        cell_quests.Add(q);
        temp_req = new List<Mat>();
        temp_pre = new List<Mat>();
        temp_req.Add(new Mat("COAT", 1));
        temp_pre.Add(new Mat("SILVER", 1));
        q = new Quest(2, 4, 1, temp_pre, 1, temp_req, Quest.Type.GET_OBJECT);
        cell_quests.Add(q);
        temp_req = new List<Mat>();
        temp_pre = new List<Mat>();
        temp_pre.Add(new Mat("SPEAR", 1));
        q = new Quest(3, 4, 1, temp_pre, 2, 2, Monster.type.SNOW_WOLFIE);
        cell_quests.Add(q);
        quests.Add(1, cell_quests);

        // CELL 5
        cell_quests = new List<Quest>();
        temp_req = new List<Mat>();
        temp_pre = new List<Mat>();
        temp_pre.Add(new Mat("ICECREAM", 1));
        q = new Quest(0, 16, 5, temp_pre, 5);
        q.b_details = false;
        // With auto_launch set, a CheckQuest call made with b_check_auto_launch true still goes on
        // for this quest. For a quest without the flag, that kind of call returns at once.
        q.auto_launch = true;
        cell_quests.Add(q);
        quests.Add(5, cell_quests);

        // CELL 19
        cell_quests = new List<Quest>();
        temp_req = new List<Mat>();
        temp_pre = new List<Mat>();
        temp_req.Add(new Mat("SHOVEL", 1));
        q = new Quest(0, 5, 19, temp_pre, 19, 1, Params.Tool.SHOVEL, temp_req);
        // When this quest's end phase finishes, QuestEndPhase calls CheckQuest for the scenario's
        // current cell. If the player is still in this cell, the next quest starts at once because
        // its phase is back at 0.
        q.auto_next = true;
        cell_quests.Add(q);
        temp_req = new List<Mat>();
        temp_pre = new List<Mat>();
        temp_req.Add(new Mat("SAW", 1));
        q = new Quest(1, 5, 19, temp_pre, 19, 1, Params.Tool.SAW, temp_req);
        q.auto_next = true;
        cell_quests.Add(q);
        temp_req = new List<Mat>();
        temp_pre = new List<Mat>();
        temp_req.Add(new Mat("METAL", 5));
        q = new Quest(2, 5, 19, temp_pre, 19, temp_req, Quest.Type.GET_OBJECT);
        q.auto_next = true;
        cell_quests.Add(q);
        temp_req = new List<Mat>();
        temp_pre = new List<Mat>();
        temp_req.Add(new Mat("BREAD", 1));
        temp_pre.Add(new Mat("COIN", 100));
        q = new Quest(3, 5, 19, temp_pre, 19, temp_req, Quest.Type.GET_OBJECT);
        cell_quests.Add(q);
        temp_req = new List<Mat>();
        temp_pre = new List<Mat>();
        temp_req.Add(new Mat("PEEL", 8));
        temp_pre.Add(new Mat("COIN", 400));
        q = new Quest(4, 5, 19, temp_pre, 19, temp_req, Quest.Type.GET_OBJECT);
        cell_quests.Add(q);
        temp_req = new List<Mat>();
        temp_pre = new List<Mat>();
        temp_req.Add(new Mat("COAT", 1));
        temp_pre.Add(new Mat("SILVER", 1));
        q = new Quest(5, 5, 19, temp_pre, 22, temp_req, Quest.Type.GIVE_OBJECT);
        cell_quests.Add(q);
        temp_req = new List<Mat>();
        temp_pre = new List<Mat>();
        temp_req.Add(new Mat("COAT", 2));
        temp_pre.Add(new Mat("SHRIMP", 5));
        q = new Quest(6, 5, 19, temp_pre, 5, temp_req, Quest.Type.GIVE_OBJECT);
        cell_quests.Add(q);
        temp_req = new List<Mat>();
        temp_pre = new List<Mat>();
        temp_req.Add(new Mat("HAMMER", 1));
        temp_pre.Add(new Mat("GOLD_STONE", 10));
        // If saved progress is on cell 19 quest 7 in phase 1 and HAMMER_LV reads 3, the end of
        // Awake moves it to phase 2. SpecialEnds unlocks the GOLD recipe after this quest, the
        // CAULDRON recipe after quest 2 and the TIARA recipe after quest 8.
        q = new Quest(7, 5, 19, temp_pre, 19, 1, Params.Tool.HAMMER, temp_req);
        q.auto_next = true;
        cell_quests.Add(q);
        temp_req = new List<Mat>();
        temp_pre = new List<Mat>();
        temp_req.Add(new Mat("GOLD", 1));
        temp_pre.Add(new Mat("COIN", 200));
        q = new Quest(8, 5, 19, temp_pre, 19, temp_req, Quest.Type.GET_OBJECT);
        q.auto_next = true;
        cell_quests.Add(q);
        temp_req = new List<Mat>();
        temp_pre = new List<Mat>();
        temp_req.Add(new Mat("TIARA", 1));
        temp_pre.Add(new Mat("COIN", 500));
        temp_pre.Add(new Mat("SAW", 1));
        q = new Quest(9, 5, 19, temp_pre, 19, temp_req, Quest.Type.GET_OBJECT);
        q.auto_next = true;
        cell_quests.Add(q);
        quests.Add(19, cell_quests);

        // CELL 22
        cell_quests = new List<Quest>();
        temp_req = new List<Mat>();
        temp_pre = new List<Mat>();
        q = new Quest(0, 8, 22, temp_pre, 22, temp_req, Quest.Type.LOCATION);
        q.aux_icon = "TEMPLE";
        // pre_condition has the form "<cell>-<index>". CheckQuest won't start this quest while
        // current_quest_71 is 2 or less. The end phase of quest 71/2 writes 3 before calling
        // SpecialEnds, which then adds this quest to accepted_quests.
        q.pre_condition = "71-2";
        q.b_details = false;
        cell_quests.Add(q);
        temp_req = new List<Mat>();
        temp_pre = new List<Mat>();
        temp_req.Add(new Mat("DIAMOND", 1));
        q = new Quest(1, 13, 22, temp_pre, 22, temp_req, Quest.Type.GET_OBJECT);
        q.auto_next = true;
        cell_quests.Add(q);
        temp_req = new List<Mat>();
        temp_pre = new List<Mat>();
        temp_req.Add(new Mat("PAINT", 1));
        temp_pre.Add(new Mat("METAL", 5));
        q = new Quest(2, 13, 22, temp_pre, 1, temp_req, Quest.Type.GIVE_OBJECT);
        cell_quests.Add(q);
        temp_req = new List<Mat>();
        temp_pre = new List<Mat>();
        temp_req.Add(new Mat("ICE", 3));
        temp_req.Add(new Mat("TAIL", 2));
        temp_pre.Add(new Mat("ANGEL_POTION", 1));
        q = new Quest(3, 13, 22, temp_pre, 22, temp_req, Quest.Type.GET_OBJECT);
        cell_quests.Add(q);
        temp_req = new List<Mat>();
        temp_pre = new List<Mat>();
        temp_req.Add(new Mat("FISH1", 1));
        temp_req.Add(new Mat("FISH2", 1));
        temp_req.Add(new Mat("FISH3", 1));
        temp_req.Add(new Mat("FISH4", 1));
        temp_pre.Add(new Mat("GOLD", 2));
        temp_pre.Add(new Mat("SILVER", 2));
        q = new Quest(4, 13, 22, temp_pre, 22, temp_req, Quest.Type.GET_OBJECT);
        cell_quests.Add(q);
        temp_req = new List<Mat>();
        temp_pre = new List<Mat>();
        temp_req.Add(new Mat("BREAD", 1));
        temp_req.Add(new Mat("MILK", 1));
        temp_req.Add(new Mat("CHEESE", 1));
        temp_pre.Add(new Mat("COIN", 250));
        q = new Quest(5, 13, 22, temp_pre, 22, temp_req, Quest.Type.GET_OBJECT);
        cell_quests.Add(q);
        temp_req = new List<Mat>();
        temp_pre = new List<Mat>();
        temp_pre.Add(new Mat("GEM", 1));
        q = new Quest(6, 13, 22, temp_pre, 22, 1, temp_req, Animal.Type.RABBIT);
        q.aux_icon = "CARROT";
        cell_quests.Add(q);
        temp_req = new List<Mat>();
        temp_pre = new List<Mat>();
        temp_req.Add(new Mat("FINGER", 2));
        temp_req.Add(new Mat("EYE", 2));
        temp_pre.Add(new Mat("LUCK_POTION", 1));
        q = new Quest(7, 13, 22, temp_pre, 22, temp_req, Quest.Type.GET_OBJECT);
        cell_quests.Add(q);
        temp_req = new List<Mat>();
        temp_pre = new List<Mat>();
        temp_req.Add(new Mat("CRYSTAL", 1));
        temp_pre.Add(new Mat("ANGEL_POTION", 2));
        q = new Quest(8, 13, 22, temp_pre, 22, temp_req, Quest.Type.GET_OBJECT);
        q.auto_next = true;
        cell_quests.Add(q);
        temp_req = new List<Mat>();
        temp_pre = new List<Mat>();
        temp_pre.Add(new Mat("ICE_STAFF", 1));
        // Last entry of cell 22. Once current_quest_22 reaches 10, CheckQuest finds no quest, and
        // on an interaction call it tells the LocationController there is none.
        q = new Quest(9, 13, 22, temp_pre, 22);
        q.b_details = false;
        cell_quests.Add(q);
        quests.Add(22, cell_quests);

        // CELL 27
        cell_quests = new List<Quest>();
        temp_req = new List<Mat>();
        temp_pre = new List<Mat>();
        q = new Quest(0, 8, 27, temp_pre, 27, temp_req, Quest.Type.LOCATION);
        q.aux_icon = "TEMPLE";
        // Same gate as cell 22's first quest: it stays blocked until current_quest_71 is above 2.
        q.pre_condition = "71-2";
        q.b_details = false;
        cell_quests.Add(q);
        temp_req = new List<Mat>();
        temp_pre = new List<Mat>();
        temp_req.Add(new Mat("MAGIC_SEED", 3));
        q = new Quest(1, 15, 27, temp_pre, 27, temp_req, Quest.Type.GET_OBJECT);
        cell_quests.Add(q);
        temp_req = new List<Mat>();
        temp_pre = new List<Mat>();
        temp_pre.Add(new Mat("SILVER", 2));
        q = new Quest(2, 15, 27, temp_pre, 27, 1, temp_req, Animal.Type.MOUSE);
        q.aux_icon = "CHEESE";
        cell_quests.Add(q);
        temp_req = new List<Mat>();
        temp_pre = new List<Mat>();
        temp_req.Add(new Mat("BLOOD", 2));
        temp_req.Add(new Mat("MUSHROOM_RED", 2));
        temp_pre.Add(new Mat("HEALTH_POTION", 1));
        q = new Quest(3, 15, 27, temp_pre, 27, temp_req, Quest.Type.GET_OBJECT);
        cell_quests.Add(q);
        temp_req = new List<Mat>();
        temp_pre = new List<Mat>();
        temp_req.Add(new Mat("MAGIC_SEED", 5));
        temp_pre.Add(new Mat("WOOD", 20));
        temp_pre.Add(new Mat("LINEN", 10));
        // CheckCondition(string) finds this entry by number: only the accepted quest with
        // id_cell_orig 27 and id_quest 4 counts down on PLANT_MAGIC_SEED. Moving it in the list
        // breaks that match.
        q = new Quest(4, 15, 27, temp_pre, temp_req, 27, 5);
        q.aux_icon = "MAGIC_SEED";
        cell_quests.Add(q);
        temp_req = new List<Mat>();
        temp_pre = new List<Mat>();
        temp_req.Add(new Mat("SALVIA", 1));
        temp_req.Add(new Mat("FERN", 1));
        temp_pre.Add(new Mat("LEAFS_POTION", 1));
        q = new Quest(5, 15, 27, temp_pre, 27, temp_req, Quest.Type.GET_OBJECT);
        cell_quests.Add(q);
        temp_req = new List<Mat>();
        temp_pre = new List<Mat>();
        temp_req.Add(new Mat("EGGS", 1));
        temp_pre.Add(new Mat("FLAN", 1));
        q = new Quest(6, 15, 27, temp_pre, 27, temp_req, Quest.Type.GET_OBJECT);
        cell_quests.Add(q);
        temp_req = new List<Mat>();
        temp_pre = new List<Mat>();
        temp_req.Add(new Mat("GREEN_PEPPER", 3));
        temp_pre.Add(new Mat("TOMATO", 5));
        temp_pre.Add(new Mat("CARROT", 5));
        q = new Quest(7, 15, 27, temp_pre, 114, temp_req, Quest.Type.GIVE_OBJECT);
        cell_quests.Add(q);
        temp_req = new List<Mat>();
        temp_pre = new List<Mat>();
        temp_req.Add(new Mat("CANDY", 1));
        temp_req.Add(new Mat("HIBISCUS", 1));
        temp_pre.Add(new Mat("LOVE_POTION", 1));
        q = new Quest(8, 15, 27, temp_pre, 27, temp_req, Quest.Type.GET_OBJECT);
        cell_quests.Add(q);
        temp_req = new List<Mat>();
        temp_pre = new List<Mat>();
        temp_pre.Add(new Mat("GREEN_LAYER", 1));
        q = new Quest(9, 15, 27, temp_pre, 27);
        q.b_details = false;
        cell_quests.Add(q);
        quests.Add(27, cell_quests);

        // CELL 36
        cell_quests = new List<Quest>();
        temp_req = new List<Mat>();
        temp_pre = new List<Mat>();
        temp_pre.Add(new Mat("FISH_SOUP", 1));
        q = new Quest(0, 19, 36, temp_pre, 36);
        q.b_details = false;
        // Starts through an auto_launch check, like cell 5's quest. Its end unlocks FISH_SOUP, a
        // recipe that the end of cell 22 quest 4 also unlocks.
        q.auto_launch = true;
        cell_quests.Add(q);
        quests.Add(36, cell_quests);

        // CELL 37
        cell_quests = new List<Quest>();
        temp_req = new List<Mat>();
        temp_pre = new List<Mat>();
        // SpecialEnds for cell 56 quest 0 appends this quest straight to accepted_quests, so it is
        // tracked without running its start phase. CheckLocationCondition then finishes it when
        // its destination becomes the current cell.
        q = new Quest(0, 0, 37, temp_pre, 37, temp_req, Quest.Type.LOCATION);
        q.aux_icon = "SPACESHIP";
        q.b_details = false;
        cell_quests.Add(q);
        temp_req = new List<Mat>();
        temp_pre = new List<Mat>();
        temp_req.Add(new Mat("RADAR1", 1));
        temp_req.Add(new Mat("SNACK", 3));
        temp_req.Add(new Mat("WATER_BOTTLE", 1));
        // CheckCondition("RADAR") finds this entry by cell 37 and index 1 and needs a RADAR1 in
        // the inventory. Its end in SpecialEnds sets radar_fase to 1 and removes one RADAR1.
        q = new Quest(1, 0, 37, temp_pre, 56, temp_req, Quest.Type.OTHER);
        q.aux_icon = "RADAR1";
        cell_quests.Add(q);
        quests.Add(37, cell_quests);

        // CELL 42
        cell_quests = new List<Quest>();
        temp_req = new List<Mat>();
        // SpecialEnds for cell 42 unlocks the STRAW recipe after quest 3 and the THREAD recipe
        // after quest 7.
        temp_pre = new List<Mat>();
        temp_req.Add(new Mat("WOOD", 12));
        temp_pre.Add(new Mat("COIN", 200));
        q = new Quest(0, 11, 42, temp_pre, 42, 6, Params.Structure.FENCE, temp_req);
        cell_quests.Add(q);
        temp_req = new List<Mat>();
        temp_pre = new List<Mat>();
        temp_req.Add(new Mat("SICKLE", 1));
        q = new Quest(1, 11, 42, temp_pre, 42, 1, Params.Tool.SICKLE, temp_req);
        cell_quests.Add(q);
        temp_req = new List<Mat>();
        temp_pre = new List<Mat>();
        temp_req.Add(new Mat("SALVIA", 1));
        temp_pre.Add(new Mat("COIN", 100));
        q = new Quest(2, 11, 42, temp_pre, 42, temp_req, Quest.Type.GET_OBJECT);
        cell_quests.Add(q);
        temp_req = new List<Mat>();
        temp_pre = new List<Mat>();
        temp_req.Add(new Mat("WHEAT", 3));
        q = new Quest(3, 11, 42, temp_pre, 42, temp_req, 3, Params.Harvest.WHEAT);
        cell_quests.Add(q);
        temp_req = new List<Mat>();
        temp_pre = new List<Mat>();
        temp_req.Add(new Mat("CARROT", 8));
        temp_pre.Add(new Mat("COIN", 250));
        q = new Quest(4, 11, 42, temp_pre, 42, 1, temp_req, Animal.Type.RABBIT);
        q.aux_icon = "CARROT";
        cell_quests.Add(q);
        temp_req = new List<Mat>();
        temp_pre = new List<Mat>();
        temp_req.Add(new Mat("RADISH", 6));
        temp_pre.Add(new Mat("COIN", 300));
        q = new Quest(5, 11, 42, temp_pre, 42, 1, temp_req, Animal.Type.PIG);
        q.aux_icon = "RADISH";
        cell_quests.Add(q);
        temp_req = new List<Mat>();
        temp_pre = new List<Mat>();
        temp_req.Add(new Mat("STRAW", 3));
        temp_pre.Add(new Mat("SILVER", 1));
        q = new Quest(6, 11, 42, temp_pre, 42, temp_req, Quest.Type.GET_OBJECT);
        cell_quests.Add(q);
        temp_req = new List<Mat>();
        temp_pre = new List<Mat>();
        temp_req.Add(new Mat("LINEN", 1));
        temp_pre.Add(new Mat("THREAD", 2));
        q = new Quest(7, 11, 42, temp_pre, 42, temp_req, Quest.Type.GET_OBJECT);
        cell_quests.Add(q);
        temp_req = new List<Mat>();
        temp_pre = new List<Mat>();
        temp_pre.Add(new Mat("EGGS", 4));
        q = new Quest(8, 11, 42, temp_pre, 42, 1, temp_req, Animal.Type.DUCK);
        q.aux_icon = "FISH4";
        cell_quests.Add(q);
        temp_req = new List<Mat>();
        temp_pre = new List<Mat>();
        temp_req.Add(new Mat("EGGS", 5));
        temp_pre.Add(new Mat("GOLD", 1));
        q = new Quest(9, 11, 42, temp_pre, 27, temp_req, Quest.Type.GIVE_OBJECT);
        cell_quests.Add(q);
        temp_req = new List<Mat>();
        temp_pre = new List<Mat>();
        temp_req.Add(new Mat("HIBISCUS", 3));
        temp_pre.Add(new Mat("SHOVEL", 1));
        q = new Quest(10, 11, 42, temp_pre, 42, temp_req, Quest.Type.GET_OBJECT);
        cell_quests.Add(q);
        quests.Add(42, cell_quests);

        // CELL 53
        cell_quests = new List<Quest>();
        temp_req = new List<Mat>();
        temp_pre = new List<Mat>();
        // SpecialEnds(56, 0) also appends this quest directly to accepted_quests, as it does for
        // cell 37's first quest.
        q = new Quest(0, 0, 53, temp_pre, 53, temp_req, Quest.Type.LOCATION);
        q.b_details = false;
        q.aux_icon = "SPACESHIP";
        cell_quests.Add(q);
        temp_req = new List<Mat>();
        temp_pre = new List<Mat>();
        // SpecialInis for cell 53 quest 1 calls checkQuestEnemies when this quest starts. That
        // method has a one-node list for destination cell 53.
        q = new Quest(1, 20, 53, temp_pre, 53, 1, Monster.type.KANGE);
        q.b_details = false;
        q.auto_next = true;
        cell_quests.Add(q);
        temp_req = new List<Mat>();
        temp_pre = new List<Mat>();
        // Its end in SpecialEnds marks Spaceship4_empty and teleports the player to cell 87. The
        // end also writes current_quest_53 = 3, which satisfies the "53-2" gate on cell 87 quest
        // 9.
        q = new Quest(2, 20, 53, temp_pre, 53);
        q.b_details = false;
        cell_quests.Add(q);
        quests.Add(53, cell_quests);

        // CELL 56
        cell_quests = new List<Quest>();
        temp_req = new List<Mat>();
        temp_pre = new List<Mat>();
        // When this quest ends, SpecialEnds unlocks LANTERN and appends the first quests of cells
        // 37, 53 and 130 to accepted_quests.
        q = new Quest(0, 0, 56, temp_pre, 56);
        q.auto_next = true;
        q.b_details = false;
        cell_quests.Add(q);
        temp_req = new List<Mat>();
        temp_pre = new List<Mat>();
        q = new Quest(1, 0, 56, temp_pre, 56);
        // Blocked until current_quest_87 exceeds 9, that is, until cell 87's quest 9 has ended and
        // written 10. The end of this quest calls EndScene.
        q.pre_condition = "87-9";
        q.b_details = false;
        cell_quests.Add(q);
        temp_req = new List<Mat>();
        temp_pre = new List<Mat>();
        q = new Quest(2, 0, 56, temp_pre, 56);
        q.b_details = false;
        cell_quests.Add(q);
        quests.Add(56, cell_quests);

        // CELL 58
        cell_quests = new List<Quest>();
        temp_req = new List<Mat>();
        temp_pre = new List<Mat>();
        temp_req.Add(new Mat("WOOD", 10));
        temp_req.Add(new Mat("TABLE", 1));
        // Cell 58 drives the tutorial. SpecialInis shows arrows for quests 0 to 2, for quest 1
        // only when no METAL is held. SpecialEnds for quest 3 records first_merchant and opens the
        // merchant screen.
        q = new Quest(0, 1, 58, temp_pre, 58, 1, Params.Structure.TABLE, temp_req);
        q.auto_next = true;
        cell_quests.Add(q);
        temp_req = new List<Mat>();
        temp_pre = new List<Mat>();
        temp_req.Add(new Mat("SAW", 1));
        temp_pre.Add(new Mat("SHOVEL", 1));
        q = new Quest(1, 1, 58, temp_pre, 58, 1, Params.Tool.SAW, temp_req);
        q.auto_next = true;
        cell_quests.Add(q);
        temp_req = new List<Mat>();
        temp_pre = new List<Mat>();
        temp_req.Add(new Mat("CRYSTAL", 1));
        q = new Quest(2, 1, 58, temp_pre, 71, temp_req, Quest.Type.GIVE_OBJECT);
        q.auto_next = true;
        cell_quests.Add(q);
        temp_req = new List<Mat>();
        temp_pre = new List<Mat>();
        q = new Quest(3, 1, 58, temp_pre, -1);
        q.b_details = false;
        cell_quests.Add(q);
        quests.Add(58, cell_quests);

        // CELL 64
        cell_quests = new List<Quest>();
        temp_req = new List<Mat>();
        temp_pre = new List<Mat>();
        q = new Quest(0, 3, 64, temp_pre, 64, 6, Params.Structure.FENCE, temp_req);
        cell_quests.Add(q);
        temp_req = new List<Mat>();
        temp_pre = new List<Mat>();
        temp_req.Add(new Mat("THREAD", 1));
        q = new Quest(1, 3, 64, temp_pre, 64, temp_req, Quest.Type.GET_OBJECT);
        cell_quests.Add(q);
        temp_req = new List<Mat>();
        temp_pre = new List<Mat>();
        temp_req.Add(new Mat("MILK", 1));
        temp_pre.Add(new Mat("BISCUIT", 1));
        q = new Quest(2, 3, 64, temp_pre, 64, temp_req, Quest.Type.GET_OBJECT);
        cell_quests.Add(q);
        temp_req = new List<Mat>();
        temp_pre = new List<Mat>();
        temp_req.Add(new Mat("LOVE_LETTER", 1));
        q = new Quest(3, 3, 64, temp_pre, 1, temp_req, Quest.Type.GIVE_OBJECT);
        cell_quests.Add(q);
        temp_req = new List<Mat>();
        temp_pre = new List<Mat>();
        temp_req.Add(new Mat("TIE", 1));
        q = new Quest(4, 3, 64, temp_pre, 64, temp_req, Quest.Type.GET_OBJECT);
        q.auto_next = true;
        cell_quests.Add(q);
        temp_req = new List<Mat>();
        temp_pre = new List<Mat>();
        temp_pre.Add(new Mat("FABRIC", 3));
        temp_pre.Add(new Mat("GOLD", 1));
        // SpecialInis(64, 5) calls checkQuestEnemies when this quest starts, after the dialogue.
        q = new Quest(5, 3, 64, temp_pre, 64, 3, Monster.type.BUN);
        cell_quests.Add(q);
        temp_req = new List<Mat>();
        temp_pre = new List<Mat>();
        temp_req.Add(new Mat("VIOLET", 5));
        q = new Quest(6, 3, 64, temp_pre, 27, temp_req, Quest.Type.GIVE_OBJECT);
        cell_quests.Add(q);
        temp_req = new List<Mat>();
        temp_pre = new List<Mat>();
        temp_pre.Add(new Mat("SILVER", 1));
        q = new Quest(7, 3, 64, temp_pre, 64, 1, Params.Structure.WELL, temp_req);
        cell_quests.Add(q);
        temp_req = new List<Mat>();
        temp_pre = new List<Mat>();
        temp_req.Add(new Mat("PINEAPPLE", 1));
        temp_pre.Add(new Mat("PIE", 1));
        q = new Quest(8, 3, 64, temp_pre, 64, temp_req, Quest.Type.GET_OBJECT);
        cell_quests.Add(q);
        temp_req = new List<Mat>();
        temp_pre = new List<Mat>();
        temp_req.Add(new Mat("RING", 1));
        q = new Quest(9, 3, 64, temp_pre, 1, temp_req, Quest.Type.GIVE_OBJECT);
        cell_quests.Add(q);
        temp_req = new List<Mat>();
        temp_pre = new List<Mat>();
        temp_pre.Add(new Mat("DIAMOND", 1));
        q = new Quest(10, 3, 64, temp_pre, 64);
        cell_quests.Add(q);
        // For this cell, SpecialEnds unlocks a recipe after quests 1, 2, 3, 6, 8 and 9.
        quests.Add(64, cell_quests);

        // CELL 71
        cell_quests = new List<Quest>();
        temp_req = new List<Mat>();
        temp_pre = new List<Mat>();
        temp_req.Add(new Mat("BANDAGE", 3));
        temp_req.Add(new Mat("TENT", 1));
        // Cell 71's later quests are gated on other cells: quest 1 waits on "89-0" and quest 2 on
        // "82-1". Each needs the named cell's quests finished first.
        q = new Quest(0, 8, 71, temp_pre, 89, temp_req, Quest.Type.LOCATION);
        q.aux_icon = "SPHERE";
        cell_quests.Add(q);
        temp_req = new List<Mat>();
        temp_pre = new List<Mat>();
        temp_req.Add(new Mat("HAMMER", 1));
        temp_req.Add(new Mat("METAL", 4));
        q = new Quest(1, 8, 71, temp_pre, 82, temp_req, Quest.Type.LOCATION);
        // Blocked while current_quest_89 is 0 or less, that is, until cell 89's only quest has
        // ended and written 1.
        q.pre_condition = "89-0";
        cell_quests.Add(q);
        temp_req = new List<Mat>();
        temp_pre = new List<Mat>();
        q = new Quest(2, 8, 71, temp_pre, 71, 3, Monster.type.GHOST);
        // Needs current_quest_82 to be at least 2, which happens once both quests of cell 82 have
        // ended.
        q.pre_condition = "82-1";
        // If CheckCondition(Monster.type) brings this quest's count to zero, auto_next makes it
        // call CheckQuest(71). The end phase then runs SpecialEnds, which accepts the first quests
        // of cells 22, 27 and 123.
        q.auto_next = true;
        q.b_details = false;
        cell_quests.Add(q);
        temp_req = new List<Mat>();
        temp_pre = new List<Mat>();
        q = new Quest(3, 10, 71, temp_pre, 87, temp_req, Quest.Type.LOCATION);
        cell_quests.Add(q);
        quests.Add(71, cell_quests);

        // CELL 82
        cell_quests = new List<Quest>();
        temp_req = new List<Mat>();
        temp_pre = new List<Mat>();
        temp_req.Add(new Mat("PICKAXE", 1));
        temp_req.Add(new Mat("METAL", 2));
        temp_pre.Add(new Mat("GOLD_STONE", 10));
        temp_pre.Add(new Mat("SILVER_STONE", 10));
        q = new Quest(0, 7, 82, temp_pre, 82, temp_req, Quest.Type.OTHER);
        q.aux_icon = "PICKAXE-1";
        q.auto_next = true;
        cell_quests.Add(q);
        temp_req = new List<Mat>();
        temp_pre = new List<Mat>();
        q = new Quest(1, 8, 82, temp_pre, 71, temp_req, Quest.Type.LOCATION);
        q.auto_next = true;
        cell_quests.Add(q);
        quests.Add(82, cell_quests);

        // CELL 84
        cell_quests = new List<Quest>();
        // For cell 84, SpecialEnds unlocks CHEESE after quest 0, VEGETABLES_SOUP after quest 3,
        // WINE after quest 4 and JUICE after quest 7.
        temp_req = new List<Mat>();
        temp_pre = new List<Mat>();
        temp_req.Add(new Mat("GRAPE", 4));
        q = new Quest(0, 12, 84, temp_pre, 84, temp_req, 4, Params.Harvest.GRAPE);
        q.auto_next = true;
        cell_quests.Add(q);
        temp_req = new List<Mat>();
        temp_pre = new List<Mat>();
        temp_pre.Add(new Mat("COIN", 100));
        q = new Quest(1, 12, 84, temp_pre, 84, temp_req, Quest.Type.GET_OBJECT);
        cell_quests.Add(q);
        temp_req = new List<Mat>();
        temp_pre = new List<Mat>();
        temp_req.Add(new Mat("FLOUR", 3));
        temp_pre.Add(new Mat("CAKE", 1));
        temp_pre.Add(new Mat("PIE", 1));
        q = new Quest(2, 12, 84, temp_pre, 84, temp_req, Quest.Type.GET_OBJECT);
        cell_quests.Add(q);
        temp_req = new List<Mat>();
        temp_pre = new List<Mat>();
        temp_req.Add(new Mat("GREEN_PEPPER", 5));
        q = new Quest(3, 12, 84, temp_pre, 84, temp_req, 4, Params.Harvest.GREEN_PEPPER);
        cell_quests.Add(q);
        temp_req = new List<Mat>();
        temp_pre = new List<Mat>();
        temp_pre.Add(new Mat("WINE", 1));
        q = new Quest(4, 12, 84, temp_pre, 85, 4, Monster.type.RATON);
        cell_quests.Add(q);
        temp_req = new List<Mat>();
        temp_pre = new List<Mat>();
        temp_req.Add(new Mat("WINE", 1));
        temp_req.Add(new Mat("CHEESE", 1));
        temp_pre.Add(new Mat("GOLD", 1));
        q = new Quest(5, 12, 84, temp_pre, 123, temp_req, Quest.Type.GIVE_OBJECT);
        cell_quests.Add(q);
        temp_req = new List<Mat>();
        temp_pre = new List<Mat>();
        temp_req.Add(new Mat("CHEESE", 5));
        temp_pre.Add(new Mat("COIN", 300));
        q = new Quest(6, 12, 84, temp_pre, 84, 1, temp_req, Animal.Type.MOUSE);
        q.aux_icon = "CHEESE";
        cell_quests.Add(q);
        temp_req = new List<Mat>();
        temp_pre = new List<Mat>();
        temp_req.Add(new Mat("GRAPE", 2));
        temp_req.Add(new Mat("PINEAPPLE", 1));
        temp_pre.Add(new Mat("JUICE", 1));
        q = new Quest(7, 12, 84, temp_pre, 84, temp_req, Quest.Type.GET_OBJECT);
        cell_quests.Add(q);
        temp_req = new List<Mat>();
        temp_pre = new List<Mat>();
        temp_req.Add(new Mat("PIE", 1));
        temp_pre.Add(new Mat("HOE", 1));
        q = new Quest(8, 12, 84, temp_pre, 84, temp_req, Quest.Type.GET_OBJECT);
        cell_quests.Add(q);
        quests.Add(84, cell_quests);

        // CELL 87
        cell_quests = new List<Quest>();
        temp_req = new List<Mat>();
        temp_pre = new List<Mat>();
        q = new Quest(0, 10, 87, temp_pre, 87, 3, Monster.type.ANT);
        // Both auto_launch and auto_next are set. The quest can start from a CheckQuest call that
        // checks auto_launch, and reaching zero in CheckCondition(Monster.type) calls
        // CheckQuest(87) at once.
        q.auto_launch = true;
        q.auto_next = true;
        q.b_details = false;
        cell_quests.Add(q);
        temp_req = new List<Mat>();
        temp_pre = new List<Mat>();
        temp_req.Add(new Mat("SPEAR", 1));
        temp_req.Add(new Mat("WOOD", 5));
        temp_req.Add(new Mat("STONE", 3));
        temp_pre.Add(new Mat("CAMPFIRE", 1));
        q = new Quest(1, 10, 87, temp_pre, 87, 1, Params.Tool.SPEAR, temp_req);
        cell_quests.Add(q);
        temp_req = new List<Mat>();
        temp_pre = new List<Mat>();
        temp_pre.Add(new Mat("TENT", 2));
        q = new Quest(2, 10, 87, temp_pre, 77, 3, Monster.type.AMPH_EYE);
        // Same "71-2" gate as the first quests of cells 22, 27 and 123.
        q.pre_condition = "71-2";
        cell_quests.Add(q);
        temp_req = new List<Mat>();
        temp_pre = new List<Mat>();
        temp_req.Add(new Mat("FEATHER", 1));
        temp_req.Add(new Mat("BLOOD", 1));
        temp_pre.Add(new Mat("BATTLE_FEATHER", 1));
        q = new Quest(3, 10, 87, temp_pre, 87, temp_req, Quest.Type.GET_OBJECT);
        cell_quests.Add(q);
        temp_req = new List<Mat>();
        temp_pre = new List<Mat>();
        temp_req.Add(new Mat("SPHERE", 1));
        q = new Quest(4, 10, 87, temp_pre, 11, temp_req, Quest.Type.GIVE_OBJECT);
        cell_quests.Add(q);
        temp_req = new List<Mat>();
        temp_pre = new List<Mat>();
        temp_pre.Add(new Mat("COIN", 400));
        q = new Quest(5, 10, 87, temp_pre, 97, 4, Monster.type.DEMON);
        q.aux_icon = "ALTAR";
        cell_quests.Add(q);
        temp_req = new List<Mat>();
        temp_pre = new List<Mat>();
        temp_pre.Add(new Mat("GEM", 1));
        q = new Quest(6, 10, 87, temp_pre, 1, 2, Monster.type.SNOW_CHAMAL);
        // In CheckCondition(Monster.type), auto_end has the same effect as auto_next: CheckQuest
        // runs for the origin cell as soon as the count reaches zero.
        q.auto_end = true;
        cell_quests.Add(q);
        temp_req = new List<Mat>();
        temp_pre = new List<Mat>();
        temp_pre.Add(new Mat("SILVER", 2));
        q = new Quest(7, 10, 87, temp_pre, 27, 4, Monster.type.GHOST);
        q.auto_end = true;
        cell_quests.Add(q);
        temp_req = new List<Mat>();
        temp_pre = new List<Mat>();
        temp_req.Add(new Mat("ICE_STAFF", 1));
        temp_req.Add(new Mat("GREEN_LAYER", 1));
        temp_req.Add(new Mat("FLAME", 1));
        q = new Quest(8, 10, 87, temp_pre, 87, temp_req, Quest.Type.GET_OBJECT);
        // QuestEndPhase special-cases cell 87 quest 8 and leaves its quest_objects in the
        // inventory instead of removing them. SpecialEnds then unlocks MAGIC_STAFF.
        q.auto_end = true;
        cell_quests.Add(q);
        temp_req = new List<Mat>();
        temp_pre = new List<Mat>();
        temp_req.Add(new Mat("RADAR3", 1));
        q = new Quest(9, 0, 87, temp_pre, 56, temp_req, Quest.Type.OTHER);
        // Blocked until current_quest_53 exceeds 2; while it waits, CheckQuest types a dedicated
        // Actions message. CheckCondition("RADAR") finishes it once a RADAR3 is held and
        // radar_fase is above 1.
        q.pre_condition = "53-2";
        q.aux_icon = "RADAR3";
        q.auto_launch = true;
        cell_quests.Add(q);
        quests.Add(87, cell_quests);

        // CELL 89
        cell_quests = new List<Quest>();
        temp_req = new List<Mat>();
        temp_pre = new List<Mat>();
        temp_req.Add(new Mat("CRYSTAL", 1));
        // Cell 89's only quest. Its end writes current_quest_89 = 1, which opens the "89-0" gate
        // on cell 71 quest 1.
        q = new Quest(0, 8, 89, temp_pre, 71, temp_req, Quest.Type.GIVE_OBJECT);
        q.auto_next = true;
        q.b_details = false;
        cell_quests.Add(q);
        quests.Add(89, cell_quests);

        // CELL 105
        cell_quests = new List<Quest>();
        // For cell 105, SpecialEnds unlocks SALAD, PIZZA, CAKE, FRUIT_COMBO and MEAT_STEW after
        // quests 0, 1, 2, 7 and 9.
        temp_req = new List<Mat>();
        temp_pre = new List<Mat>();
        q = new Quest(0, 6, 105, temp_pre, 64, temp_req, Quest.Type.GIVE_OBJECT);
        q.aux_icon = "SALAD";
        cell_quests.Add(q);
        temp_req = new List<Mat>();
        temp_pre = new List<Mat>();
        temp_req.Add(new Mat("TOMATO", 1));
        temp_req.Add(new Mat("CHEESE", 1));
        q = new Quest(1, 6, 105, temp_pre, 105, temp_req, Quest.Type.GET_OBJECT);
        cell_quests.Add(q);
        temp_req = new List<Mat>();
        temp_pre = new List<Mat>();
        temp_req.Add(new Mat("EGGS", 6));
        q = new Quest(2, 6, 105, temp_pre, 105, temp_req, Quest.Type.GET_OBJECT);
        cell_quests.Add(q);
        temp_req = new List<Mat>();
        temp_pre = new List<Mat>();
        temp_pre.Add(new Mat("HONEY", 5));
        q = new Quest(3, 6, 105, temp_pre, 93, 3, Monster.type.GIANT_BEE);
        cell_quests.Add(q);
        temp_req = new List<Mat>();
        temp_pre = new List<Mat>();
        temp_req.Add(new Mat("GREEN_PEPPER", 4));
        temp_pre.Add(new Mat("COIN", 100));
        q = new Quest(4, 6, 105, temp_pre, 105, temp_req, 2, Params.Harvest.GREEN_PEPPER);
        cell_quests.Add(q);
        temp_req = new List<Mat>();
        temp_pre = new List<Mat>();
        temp_req.Add(new Mat("PIZZA", 2));
        temp_pre.Add(new Mat("COIN", 400));
        q = new Quest(5, 6, 105, temp_pre, 119, temp_req, Quest.Type.GIVE_OBJECT);
        cell_quests.Add(q);
        temp_req = new List<Mat>();
        temp_pre = new List<Mat>();
        temp_pre.Add(new Mat("EGGS", 3));
        q = new Quest(6, 6, 105, temp_pre, 105, 1, temp_req, Animal.Type.DUCK);
        q.aux_icon = "FISH4";
        cell_quests.Add(q);
        temp_req = new List<Mat>();
        temp_pre = new List<Mat>();
        temp_req.Add(new Mat("PINEAPPLE", 1));
        temp_pre.Add(new Mat("FRUIT_COMBO", 1));
        q = new Quest(7, 6, 105, temp_pre, 105, temp_req, 3, Params.Harvest.PINEAPPLE);
        cell_quests.Add(q);
        temp_req = new List<Mat>();
        temp_pre = new List<Mat>();
        temp_req.Add(new Mat("FRUIT_COMBO", 1));
        temp_pre.Add(new Mat("GOLD", 1));
        temp_pre.Add(new Mat("GEM", 1));
        q = new Quest(8, 6, 105, temp_pre, 123, temp_req, Quest.Type.GIVE_OBJECT);
        cell_quests.Add(q);
        temp_req = new List<Mat>();
        temp_pre = new List<Mat>();
        temp_req.Add(new Mat("MEAT", 1));
        temp_pre.Add(new Mat("MEAT_STEW", 1));
        q = new Quest(9, 6, 105, temp_pre, 105, temp_req, Quest.Type.GET_OBJECT);
        cell_quests.Add(q);
        quests.Add(105, cell_quests);

        // CELL 114
        cell_quests = new List<Quest>();
        temp_req = new List<Mat>();
        temp_pre = new List<Mat>();
        temp_req.Add(new Mat("HOE", 1));
        q = new Quest(0, 2, 114, temp_pre, 114, 1, Params.Tool.HOE, temp_req);
        q.auto_next = true;
        cell_quests.Add(q);
        temp_req = new List<Mat>();
        temp_pre = new List<Mat>();
        temp_req.Add(new Mat("TOMATO", 10));
        temp_pre.Add(new Mat("BROCOLLI", 3));
        temp_pre.Add(new Mat("CARROT", 3));
        q = new Quest(1, 2, 114, temp_pre, 114, temp_req, 6, Params.Harvest.TOMATO);
        cell_quests.Add(q);
        temp_req = new List<Mat>();
        temp_pre = new List<Mat>();
        temp_pre.Add(new Mat("FENCE", 1));
        q = new Quest(2, 2, 114, temp_pre, 114, 1, Params.Structure.WELL, temp_req);
        q.auto_next = true;
        cell_quests.Add(q);
        temp_req = new List<Mat>();
        temp_pre = new List<Mat>();
        temp_req.Add(new Mat("GRAPE", 3));
        temp_pre.Add(new Mat("WINE", 3));
        q = new Quest(3, 2, 114, temp_pre, 42, temp_req, Quest.Type.GIVE_OBJECT);
        cell_quests.Add(q);
        temp_req = new List<Mat>();
        temp_pre = new List<Mat>();
        temp_req.Add(new Mat("EGG", 6));
        temp_req.Add(new Mat("HOE", 1));
        temp_pre.Add(new Mat("ROASTED_VEGETABLES", 1));
        q = new Quest(4, 2, 114, temp_pre, 114, temp_req, 4, Params.Harvest.EGG);
        cell_quests.Add(q);
        temp_req = new List<Mat>();
        temp_pre = new List<Mat>();
        temp_req.Add(new Mat("STRAWBERRY", 1));
        temp_pre.Add(new Mat("CANDY", 1));
        q = new Quest(5, 2, 114, temp_pre, 114, temp_req, Quest.Type.GET_OBJECT);
        cell_quests.Add(q);
        temp_req = new List<Mat>();
        temp_pre = new List<Mat>();
        temp_pre.Add(new Mat("RADISH", 5));
        q = new Quest(6, 2, 114, temp_pre, 114, 6, Params.Structure.FENCE, temp_req);
        cell_quests.Add(q);
        temp_req = new List<Mat>();
        temp_pre = new List<Mat>();
        temp_req.Add(new Mat("STRAWBERRY", 3));
        temp_req.Add(new Mat("EGG", 3));
        temp_req.Add(new Mat("CARROT", 3));
        q = new Quest(7, 2, 114, temp_pre, 27, temp_req, Quest.Type.GIVE_OBJECT);
        cell_quests.Add(q);
        temp_req = new List<Mat>();
        temp_pre = new List<Mat>();
        temp_req.Add(new Mat("VEGETABLES_SOUP", 1));
        temp_pre.Add(new Mat("COIN", 200));
        q = new Quest(8, 2, 114, temp_pre, 114, temp_req, Quest.Type.GET_OBJECT);
        cell_quests.Add(q);
        temp_req = new List<Mat>();
        temp_pre = new List<Mat>();
        temp_pre.Add(new Mat("COIN", 100));
        // SpecialInis(114, 9) calls checkQuestEnemies as this quest starts. That method has three
        // fixed nodes for destination cell 114.
        q = new Quest(9, 2, 114, temp_pre, 114, 3, Monster.type.BUG);
        cell_quests.Add(q);
        quests.Add(114, cell_quests);

        // CELL 119
        cell_quests = new List<Quest>();
        temp_req = new List<Mat>();
        temp_pre = new List<Mat>();
        temp_pre.Add(new Mat("SUSHI", 1));
        q = new Quest(0, 17, 119, temp_pre, 119);
        // Starts through an auto_launch check; its end unlocks the SUSHI recipe.
        q.auto_launch = true;
        q.b_details = false;
        cell_quests.Add(q);
        quests.Add(119, cell_quests);

        // CELL 121
        cell_quests = new List<Quest>();
        temp_req = new List<Mat>();
        temp_pre = new List<Mat>();
        temp_pre.Add(new Mat("PEACE_LETTER", 1));
        // When this quest ends, SpecialEnds adds quest 1 of the same cell to accepted_quests
        // without running that quest's start phase.
        q = new Quest(0, 9, 121, temp_pre, 87, temp_req, Quest.Type.LOCATION);
        cell_quests.Add(q);
        temp_req = new List<Mat>();
        temp_pre = new List<Mat>();
        temp_req.Add(new Mat("PEACE_LETTER", 1));
        q = new Quest(1, 9, 121, temp_pre, 121, temp_req, Quest.Type.GET_OBJECT);
        q.auto_next = true;
        cell_quests.Add(q);
        temp_req = new List<Mat>();
        temp_pre = new List<Mat>();
        temp_req.Add(new Mat("PAINT", 1));
        q = new Quest(2, 9, 121, temp_pre, 121, temp_req, Quest.Type.GET_OBJECT);
        q.auto_next = true;
        cell_quests.Add(q);
        temp_req = new List<Mat>();
        temp_pre = new List<Mat>();
        temp_pre.Add(new Mat("GOLD", 1));
        // SpecialInis(121, 3) calls checkQuestEnemies as this quest starts.
        q = new Quest(3, 9, 121, temp_pre, 121, 3, Monster.type.MUMMY);
        cell_quests.Add(q);
        temp_req = new List<Mat>();
        temp_pre = new List<Mat>();
        temp_req.Add(new Mat("NECKLACE", 1));
        temp_pre.Add(new Mat("GOLD", 1));
        q = new Quest(4, 9, 121, temp_pre, 87, temp_req, Quest.Type.GIVE_OBJECT);
        cell_quests.Add(q);
        temp_req = new List<Mat>();
        temp_pre = new List<Mat>();
        temp_req.Add(new Mat("TUSK", 3));
        temp_pre.Add(new Mat("SILVER", 2));
        q = new Quest(5, 9, 121, temp_pre, 121, temp_req, Quest.Type.GET_OBJECT);
        cell_quests.Add(q);
        temp_req = new List<Mat>();
        temp_pre = new List<Mat>();
        temp_req.Add(new Mat("CLAMP", 1));
        temp_pre.Add(new Mat("FISH_SKEWER", 1));
        q = new Quest(6, 9, 121, temp_pre, 121, temp_req, Quest.Type.GET_OBJECT);
        cell_quests.Add(q);
        temp_req = new List<Mat>();
        temp_pre = new List<Mat>();
        temp_req.Add(new Mat("STING", 1));
        q = new Quest(7, 9, 121, temp_pre, 121, temp_req, Quest.Type.GET_OBJECT);
        cell_quests.Add(q);
        temp_req = new List<Mat>();
        temp_pre = new List<Mat>();
        temp_req.Add(new Mat("FISH_SOUP", 1));
        temp_pre.Add(new Mat("COIN", 300));
        q = new Quest(8, 9, 121, temp_pre, 121, temp_req, Quest.Type.GET_OBJECT);
        cell_quests.Add(q);
        temp_req = new List<Mat>();
        temp_pre = new List<Mat>();
        q = new Quest(9, 9, 121, temp_pre, 123, 1, Monster.type.BIG_MUMMY);
        cell_quests.Add(q);
        quests.Add(121, cell_quests);

        // CELL 123
        cell_quests = new List<Quest>();
        temp_req = new List<Mat>();
        temp_pre = new List<Mat>();
        q = new Quest(0, 8, 123, temp_pre, 123, temp_req, Quest.Type.LOCATION);
        q.aux_icon = "TEMPLE";
        // Third quest behind the "71-2" gate; SpecialEnds(71, 2) accepts it together with cells 22
        // and 27's first quests.
        q.pre_condition = "71-2";
        q.b_details = false;
        cell_quests.Add(q);
        temp_req = new List<Mat>();
        temp_pre = new List<Mat>();
        temp_req.Add(new Mat("VOLCANIC_STONE", 1));
        q = new Quest(1, 14, 123, temp_pre, 123, temp_req, Quest.Type.GET_OBJECT);
        q.auto_next = true;
        cell_quests.Add(q);
        temp_req = new List<Mat>();
        temp_pre = new List<Mat>();
        temp_req.Add(new Mat("MUSHROOM_BLUE", 2));
        temp_req.Add(new Mat("FROG", 1));
        temp_pre.Add(new Mat("ADVENTURE_POTION", 1));
        q = new Quest(2, 14, 123, temp_pre, 123, temp_req, Quest.Type.GET_OBJECT);
        cell_quests.Add(q);
        temp_req = new List<Mat>();
        temp_pre = new List<Mat>();
        temp_req.Add(new Mat("TUSK", 3));
        temp_pre.Add(new Mat("GOLD", 1));
        q = new Quest(3, 14, 123, temp_pre, 123, temp_req, Quest.Type.GET_OBJECT);
        cell_quests.Add(q);
        temp_req = new List<Mat>();
        temp_pre = new List<Mat>();
        temp_pre.Add(new Mat("COIN", 250));
        q = new Quest(4, 14, 123, temp_pre, 134, 1, Params.Structure.WELL, temp_req);
        cell_quests.Add(q);
        temp_req = new List<Mat>();
        temp_pre = new List<Mat>();
        temp_req.Add(new Mat("MUSHROOM_YELLOW", 4));
        temp_req.Add(new Mat("FISH3", 2));
        temp_pre.Add(new Mat("LEVEL_POTION", 1));
        q = new Quest(5, 14, 123, temp_pre, 123, temp_req, Quest.Type.GET_OBJECT);
        cell_quests.Add(q);
        temp_req = new List<Mat>();
        temp_pre = new List<Mat>();
        temp_req.Add(new Mat("BOTTLE", 3));
        temp_pre.Add(new Mat("ADVENTURE_POTION", 1));
        q = new Quest(6, 14, 123, temp_pre, 123, temp_req, Quest.Type.GET_OBJECT);
        cell_quests.Add(q);
        temp_req = new List<Mat>();
        temp_pre = new List<Mat>();
        temp_req.Add(new Mat("MEAT_STEW", 1));
        temp_pre.Add(new Mat("SAPPHIRE", 1));
        q = new Quest(7, 14, 123, temp_pre, 123, temp_req, Quest.Type.GET_OBJECT);
        cell_quests.Add(q);
        temp_req = new List<Mat>();
        temp_pre = new List<Mat>();
        temp_req.Add(new Mat("DONUT", 1));
        temp_pre.Add(new Mat("DIAMOND", 1));
        // SpecialInis for quest 8 unlocks the DONUT recipe when the quest starts, not when it
        // ends.
        q = new Quest(8, 14, 123, temp_pre, 123, temp_req, Quest.Type.GET_OBJECT);
        cell_quests.Add(q);
        temp_req = new List<Mat>();
        temp_pre = new List<Mat>();
        temp_pre.Add(new Mat("ENERGY_POTION", 1));
        // SpecialInis(123, 9) calls checkQuestEnemies as this quest starts; SpecialEnds unlocks
        // ENERGY_POTION when it ends.
        q = new Quest(9, 14, 123, temp_pre, 123, 3, Monster.type.GHOST);
        q.auto_next = true;
        cell_quests.Add(q);
        temp_req = new List<Mat>();
        temp_pre = new List<Mat>();
        temp_pre.Add(new Mat("FLAME", 1));
        q = new Quest(10, 14, 123, temp_pre, 123);
        q.b_details = false;
        cell_quests.Add(q);
        quests.Add(123, cell_quests);

        // CELL 130
        cell_quests = new List<Quest>();
        temp_req = new List<Mat>();
        temp_pre = new List<Mat>();
        // SpecialEnds(56, 0) also appends this quest directly, like the first quests of cells 37
        // and 53.
        q = new Quest(0, 0, 130, temp_pre, 130, temp_req, Quest.Type.LOCATION);
        q.aux_icon = "SPACESHIP";
        q.b_details = false;
        cell_quests.Add(q);
        temp_req = new List<Mat>();
        temp_pre = new List<Mat>();
        temp_req.Add(new Mat("RADAR2", 1));
        temp_req.Add(new Mat("SNACK", 3));
        temp_req.Add(new Mat("WATER_BOTTLE", 1));
        // CheckCondition("RADAR") finishes this quest only when a RADAR2 is held and radar_fase is
        // above 0, which the end of cell 37 quest 1 provides. Its own end sets radar_fase to 2.
        q = new Quest(1, 0, 130, temp_pre, 56, temp_req, Quest.Type.OTHER);
        q.aux_icon = "RADAR2";
        cell_quests.Add(q);
        quests.Add(130, cell_quests);

        // CELL 134
        cell_quests = new List<Quest>();
        temp_req = new List<Mat>();
        temp_pre = new List<Mat>();
        temp_pre.Add(new Mat("GOLDEN_FEATHER", 1));
        q = new Quest(0, 18, 134, temp_pre, 134);
        q.auto_launch = true;
        q.b_details = false;
        cell_quests.Add(q);
        // Last table entry. LoadAcceptedQuest below indexes into quests, so it has to run after
        // every Add.
        quests.Add(134, cell_quests);

        // LOAD QUEST
        LoadAcceptedQuest();
        // Adjusts one saved state. If cell 19 is on quest 7 in phase 1 and HAMMER_LV reads 3, the
        // phase is saved as 2, so the next CheckQuest(19) runs the end phase. The values are
        // compared as the strings AppPlayerPrefs returns.
        if (AppPlayerPrefs.getValue("current_quest_19", AppPlayerPrefs.PARAM_TYPE.INT) == "7" &&
            AppPlayerPrefs.getValue("current_quest_19_phase", AppPlayerPrefs.PARAM_TYPE.INT) == "1" &&
            AppPlayerPrefs.getValue("HAMMER_LV", AppPlayerPrefs.PARAM_TYPE.INT) == "3")
        {
            AppPlayerPrefs.recordValue("current_quest_19_phase", "2", AppPlayerPrefs.PARAM_TYPE.INT);
        }
    }

    /// <summary>
    /// Advances cell id_cell's quest according to its saved phase. Phase 0 runs QuestIniPhase and
    /// phase 2 runs QuestEndPhase. Phase 1 either checks an animal quest or lets the cell's
    /// character say the quest isn't done. With b_check_auto_launch, only auto_launch quests
    /// proceed; with b_interaction and no quests left, the interaction object is told there are
    /// none.
    /// </summary>
    public void CheckQuest(int id_cell, bool b_check_auto_launch = false, bool b_interaction = false)
    {
        int current_quest = int.Parse(AppPlayerPrefs.getValue("current_quest_" + id_cell, AppPlayerPrefs.PARAM_TYPE.INT));
        // A cell with no entry in quests has no quest chain and is ignored.
        if (!quests.ContainsKey(id_cell))
        {
            return;
        }
        // A current_quest equal to the list length means every quest in the cell has ended. For
        // example, cell 36 holds one quest, so after it ends current_quest_36 is 1 and this branch
        // is skipped.
        if (quests[id_cell].Count > current_quest)
        {
            // A call that only looks for auto-started quests stops here for an ordinary quest and
            // leaves its phase unchanged.
            if (b_check_auto_launch && !quests[id_cell][current_quest].auto_launch)
            {
                return;
            }
            if (quests[id_cell][current_quest].pre_condition != string.Empty)
            {
                // The pre_condition "c-n" is split on '-', and the quest waits while
                // current_quest_c is n or less. With "82-1" and current_quest_82 at 1 it returns;
                // at 2 it continues.
                if (int.Parse(AppPlayerPrefs.getValue("current_quest_" + quests[id_cell][current_quest].pre_condition.Split('-')[0], AppPlayerPrefs.PARAM_TYPE.INT)) <= int.Parse(quests[id_cell][current_quest].pre_condition.Split('-')[1]))
                {
                    // Only cell 87's quest 9 gives the player a message while blocked; every other
                    // gate returns without one.
                    if (id_cell == 87 && current_quest == 9)
                    { // HARVIR LAST QUEST
                        MainActivity.getInstance().TypeTextMessage(Language.Get("Harvir_last_quest", "Actions"), 0, 10);
                    }
                    return;
                }
            }
            int quest_fase = int.Parse(AppPlayerPrefs.getValue("current_quest_" + id_cell + "_phase", AppPlayerPrefs.PARAM_TYPE.INT));
            if(quests[id_cell][current_quest].quest_type == Quest.Type.MAKE)
            {
                // For MAKE quests, the stored level of the required tool (key "<TOOL>_LV") can
                // complete phase 1 without CheckCondition(Params.Tool) having fired.
                int tool_lv = int.Parse(AppPlayerPrefs.getValue(quests[id_cell][current_quest].tool.ToString() + "_LV", AppPlayerPrefs.PARAM_TYPE.INT));
                // Level 3 or more qualifies for any tool, and SICKLE and MAGIC_STAFF qualify at
                // any level other than 0. For example, HAMMER_LV 2 doesn't qualify, SICKLE_LV 1
                // does, and level 0 never does. Only the local quest_fase changes; nothing is
                // saved here.
                if( ( tool_lv >= 3 || quests[id_cell][current_quest].tool.ToString() == "SICKLE" || quests[id_cell][current_quest].tool.ToString() == "MAGIC_STAFF") && tool_lv != 0)
                {
                    if (quest_fase == 1) quest_fase = 2;
                }
            }
            if (quest_fase == 0)
            {
                // Starts the introduction coroutine. It runs over several frames, so CheckQuest
                // returns before the quest is accepted.
                StartCoroutine(QuestIniPhase(id_cell, current_quest));
            }
            else if (quest_fase == 1)
            {
                // Animal quests are checked on each phase-1 call rather than by an event, and they
                // skip the end_quest line below.
                if(quests[id_cell][current_quest].quest_type == Quest.Type.ANIMAL){
                    CheckConditionAnimal(id_cell, current_quest);
                    return;
                }
                // The second child of /Scenario is treated as the current interaction; the line is
                // typed only when that object carries a LocationController.
                GameObject interaction = GameObject.Find("/Scenario").transform.GetChild(1).gameObject;
                if (interaction.GetComponent<LocationController>())
                {
                    if (quests[id_cell][current_quest].b_details)
                    {
                        MainActivity.getInstance().TypeTextMessage(Language.Get("end_quest", "Actions"), 0, interaction.GetComponent<LocationController>().id_character);
                    }
                }
            }
            else if (quest_fase == 2)
            {
                // Phase 2 comes from the condition checks, from the MAKE level test above or from
                // the stored-phase adjustment in Awake.
                StartCoroutine(QuestEndPhase(id_cell, current_quest));
            }

        } else if (b_interaction)
        {
            // Reached only when the cell has no quest left and the call came from an interaction.
            GameObject interaction = GameObject.Find("/Scenario").transform.GetChild(1).gameObject;
            if (interaction.GetComponent<LocationController>())
            {
                interaction.GetComponent<LocationController>().NoMoreQuest();
            }
        }
    }

    /// <summary>
    /// Coroutine that starts quest id_quest of id_cell. It plays the quest's numbered dialogue,
    /// waits for the message queue to empty, runs the start hooks and gives the starting items. It
    /// then records the quest as accepted in phase 1 or, for TALK, jumps straight to the end phase.
    /// </summary>
    IEnumerator QuestIniPhase(int id_cell, int id_quest)
    {
        quest_lock = true;
        // Kill quests are accepted and given their count before the dialogue. SpecialInis below
        // calls checkQuestEnemies, which spawns only for quests already in accepted_quests and
        // reads their saved count.
        if (quests[id_cell][id_quest].quest_type == Quest.Type.KILL_ENEMY)
        {
            AppPlayerPrefs.recordValue("current_quest_" + id_cell + "_phase", "1", AppPlayerPrefs.PARAM_TYPE.INT);

            accepted_quests.Add(quests[id_cell][id_quest]);
            SaveAcceptedQuest();

            // A count of 0 or less writes nothing, so an older current_quest_<cell>_count value
            // stays in place.
            if (quests[id_cell][id_quest].condition_cnt > 0)
            {
                AppPlayerPrefs.recordValue("current_quest_" + id_cell + "_count", quests[id_cell][id_quest].condition_cnt.ToString(), AppPlayerPrefs.PARAM_TYPE.INT);
            }
        }

        // Dialogue keys are quest<cell>_<quest>_<i>, counting up from 1. The loop stops at the
        // first i whose text has no '#', so the numbering must have no gaps. The companion key
        // with suffix _c holds "mode-exp": "2-50" gives mode 2 and exp 50, passed as
        // TypeTextMessage(text, 50, 2).
        int i = 1;
        while (Language.Get("quest" + id_cell + "_" + id_quest + "_" + i, "Quest").Contains("#"))
        {
            string quest_txt = Language.Get("quest" + id_cell + "_" + id_quest + "_" + i, "Quest");
            int exp = int.Parse(Language.Get("quest" + id_cell + "_" + id_quest + "_" + i + "_c", "Quest").Split('-')[1]);
            int mode = int.Parse(Language.Get("quest" + id_cell + "_" + id_quest + "_" + i + "_c", "Quest").Split('-')[0]);
            MainActivity.getInstance().TypeTextMessage(quest_txt, exp, mode);
            // Each line waits until its typing finishes before the next one is sent.
            while (MainActivity.getInstance().Main_GUI.b_typing_text)
            {
                yield return new WaitForEndOfFrame();
            }
            i++;
        }

        // After the last line, the loop waits for queued messages and then for the final typing,
        // so the hooks, items and detail view come after the dialogue.
        while (MainActivity.getInstance().Main_GUI.queue_cnt > 0)
        {
            yield return new WaitForEndOfFrame();
        }
        while (MainActivity.getInstance().Main_GUI.b_typing_text)
        {
            yield return new WaitForEndOfFrame();
        }

        // SpecialInis runs before getPreObjets. getPreObjets reads the cell's saved current_quest
        // rather than id_quest, so it gives the items of whichever quest the cell is on.
        SpecialInis(id_cell, id_quest);
        getPreObjets(id_cell);

        // TALK quests go straight to phase 2 and re-enter CheckQuest, which starts the end phase
        // at once. They are never added to accepted_quests here.
        if (quests[id_cell][id_quest].quest_type == Quest.Type.TALK)
        {
            // Saving phase 2 first makes the CheckQuest call below take its phase-2 branch and
            // start QuestEndPhase, provided the quest's pre_condition passes.
            AppPlayerPrefs.recordValue("current_quest_" + id_cell + "_phase", "2", AppPlayerPrefs.PARAM_TYPE.INT);
            CheckQuest(id_cell);
        }
        else if (quests[id_cell][id_quest].quest_type != Quest.Type.KILL_ENEMY)
        {
            // Quests that are neither kill nor TALK are accepted only now, after the dialogue and
            // hooks. Until this point the CheckCondition methods can't see them.
            if (quests[id_cell][id_quest].condition_cnt > 0)
            {
                AppPlayerPrefs.recordValue("current_quest_" + id_cell + "_count", quests[id_cell][id_quest].condition_cnt.ToString(), AppPlayerPrefs.PARAM_TYPE.INT);
            }
            AppPlayerPrefs.recordValue("current_quest_" + id_cell + "_phase", "1", AppPlayerPrefs.PARAM_TYPE.INT);

            accepted_quests.Add(quests[id_cell][id_quest]);
            SaveAcceptedQuest();
        }

        // Refreshes the interaction object's icons after the phase change, if the object has a
        // LocationController.
        if (GameObject.Find("/Scenario").transform.GetChild(1).gameObject.GetComponent<LocationController>())
        {
            GameObject.Find("/Scenario").transform.GetChild(1).gameObject.GetComponent<LocationController>().updateIcons();
        }
        // The detail view opens only for quests with b_details set.
        if (quests[id_cell][id_quest].b_details)
        {
            MainActivity.getInstance().QuestDetail_GUI.showQuest(quests[id_cell][id_quest], true);
        }
        quest_lock = false;
    }

    /// <summary>
    /// Coroutine that finishes quest id_quest of id_cell. It plays the endquest dialogue, takes the
    /// items the quest consumes and hands out rewards, then saves progress. Last come the
    /// follow-ups: auto_next, SpecialEnds, analytics, experience and the icon refresh.
    /// </summary>
    IEnumerator QuestEndPhase(int id_cell, int id_quest)
    {
        quest_lock = true;

        int i = 1;
        // Same key scheme and _c companion as QuestIniPhase, with the prefix endquest.
        while(Language.Get("endquest" + id_cell + "_" + id_quest + "_" + i, "Quest").Contains("#"))
        {
            string quest_txt = Language.Get("endquest" + id_cell + "_" + id_quest + "_" + i, "Quest");
            int exp = int.Parse(Language.Get("endquest" + id_cell + "_" + id_quest + "_" + i + "_c", "Quest").Split('-')[1]);
            int mode = int.Parse(Language.Get("endquest" + id_cell + "_" + id_quest + "_" + i + "_c", "Quest").Split('-')[0]);
            MainActivity.getInstance().TypeTextMessage(quest_txt, exp, mode);
            while (MainActivity.getInstance().Main_GUI.b_typing_text)
            {
                yield return new WaitForEndOfFrame();
            }
            i++;
        }

        while (MainActivity.getInstance().Main_GUI.queue_cnt > 0)
        {
            yield return new WaitForEndOfFrame();
        }
        while (MainActivity.getInstance().Main_GUI.b_typing_text)
        {
            yield return new WaitForEndOfFrame();
        }

        // A GIVE_OBJECT quest takes back its pre_objects. Each listed item held at least once is
        // removed in the listed number, and an item not held at all is skipped.
        if (quests[id_cell][id_quest].quest_type == Quest.Type.GIVE_OBJECT)
        {
            for (int j = 0; j < quests[id_cell][id_quest].pre_objects.Count; j++)
            {
                if (ItemsActivity.getInstance().getInventoryNumObject(quests[id_cell][id_quest].pre_objects[j].key) > 0)
                {
                    ItemsActivity.getInstance().removeInventoryNumObject(quests[id_cell][id_quest].pre_objects[j].key, quests[id_cell][id_quest].pre_objects[j].number, true);
                }
            }
        }

        // A GET_OBJECT quest removes each of its quest_objects in the listed number, except cell
        // 87 quest 8, whose items stay in the inventory.
        if (quests[id_cell][id_quest].quest_type == Quest.Type.GET_OBJECT)
        {
            if (id_cell == 87 && id_quest == 8)
            { // HARVIR LAST QUEST
            }
            else
            {
                for (int j = 0; j < quests[id_cell][id_quest].quest_objects.Count; j++)
                {
                    ItemsActivity.getInstance().removeInventoryNumObject(quests[id_cell][id_quest].quest_objects[j].key, quests[id_cell][id_quest].quest_objects[j].number, true);
                }
            }
        }
       
        // getReward reads current_quest_<cell> from storage, so it has to run before the index is
        // advanced below; afterwards it would pay out the next quest's rewards.
        getReward(id_cell);

        if (quests[id_cell][id_quest].b_details)
        {
            SoundManagerActivity.getInstance().PlaySound(SoundManagerActivity.bell, 0f, false, 0.5f);
        }

        // Resets the phase to 0 and adds 1 to the index. Ending quest 3 writes
        // current_quest_<cell> = 4, so the next CheckQuest starts quest 4.
        AppPlayerPrefs.recordValue("current_quest_" + id_cell + "_phase", "0", AppPlayerPrefs.PARAM_TYPE.INT);
        AppPlayerPrefs.recordValue("current_quest_" + id_cell, (id_quest + 1).ToString(), AppPlayerPrefs.PARAM_TYPE.INT);
        // Drops this quest object from accepted_quests, and the shortened list is saved at once.
        accepted_quests.Remove(quests[id_cell][id_quest]);
        SaveAcceptedQuest();

        // auto_next re-checks the scenario's current cell, not id_cell. When the player stands in
        // the quest's own cell, the next quest starts at once because its phase is now 0.
        if (quests[id_cell][id_quest].auto_next)
        {
            CheckQuest(MainActivity.getInstance().scenario_manager.current_cell);
        }
        // Runs after progress is saved, so hooks that test or chain quests see the advanced index.
        // For example, SpecialEnds(71, 2) accepts quests gated by "71-2", a gate that now passes
        // because current_quest_71 is 3.
        SpecialEnds(id_cell, id_quest);

        Analytics.GetInstance().SendEvent("end_quest", id_cell.ToString() + "-" + id_quest.ToString());
        // Every finished quest adds experience equal to 100 times the LEVEL status value; LEVEL 4
        // gives 400.
        Params.increaseExp(100 * ItemsActivity.getInstance().getStatusParam("LEVEL"));

        if (GameObject.Find("/Scenario").transform.GetChild(1).gameObject.GetComponent<LocationController>())
        {
            GameObject.Find("/Scenario").transform.GetChild(1).gameObject.GetComponent<LocationController>().updateIcons();
        }
        quest_lock = false;
    }

    /// <summary>
    /// Per-quest start hooks. QuestIniPhase calls them after the dialogue and before the starting
    /// items are given. Most of them call checkQuestEnemies to spawn the enemies of a kill quest
    /// just accepted; cell 58 shows tutorial arrows and cell 123 unlocks a recipe.
    /// </summary>
    public void SpecialInis(int id_cell, int id_quest)
    {
        if (id_cell == 53)
        {
            if (id_quest == 1)
            {
                checkQuestEnemies();
            }
        }
        else if (id_cell == 58)
        {
            if (id_quest == 0)
            {
                // quest_tuto is saved as 1 and the quest button is made active before the arrow
                // points at it.
                AppPlayerPrefs.recordValue("quest_tuto", "1", AppPlayerPrefs.PARAM_TYPE.INT);
                MainActivity.getInstance().Main_GUI.quest_GO.SetActive(true);
                MainActivity.getInstance().Main_GUI.showTutoArrow(MainActivity.getInstance().Main_GUI.quest_GO.transform.position + new Vector3(20f, 0f, 0f), false);
            } else if (id_quest == 1)
            {
                // The mine arrow appears only when the inventory holds no METAL.
                if (ItemsActivity.getInstance().getInventoryNumObject("METAL") == 0)
                {
                    MainActivity.getInstance().Main_GUI.hideTutoArrow();
                    MainActivity.getInstance().ShowTutoArrow(new Vector3(2.2f, 3.2f, -2f)); //mina
                }
            }else if (id_quest == 2)
            {
                MainActivity.getInstance().ShowTutoArrow(new Vector3(6.24f, 3.6f, -4f)); // Salida wild
                MainActivity.getInstance().Main_GUI.showTutoArrow(MainActivity.getInstance().Main_GUI.quest_GO.transform.position + new Vector3(20f, 0f, 0f), false);
            }
        }
        else if (id_cell == 64)
        {
            if (id_quest == 5)
            {
                checkQuestEnemies();
            }
        }
        else if (id_cell == 114)
        {
            if (id_quest == 9)
            {
                checkQuestEnemies();
            }
        }
        else if (id_cell == 121)
        {
            if (id_quest == 3)
            {
                checkQuestEnemies();
            }
        }
        else if (id_cell == 123)
        {
            if (id_quest == 8)
            { // DONUT RECIPE
                MainActivity.getInstance().enableCraftRecipe("DONUT", true);
            } else if (id_quest == 9)
            {
                checkQuestEnemies();
            }
        }
    }

    /// <summary>
    /// Per-quest end hooks. QuestEndPhase calls them after current_quest_&lt;cell&gt; has been
    /// advanced and saved. Most unlock a craft recipe; others set stored flags, change scene,
    /// update the radar or put quests straight into accepted_quests.
    /// </summary>
    public void SpecialEnds(int id_cell, int id_quest)
    {
        if (id_cell == 0)
        {
            if (id_quest == 0)
            { // LAST QUEST INTRO -> Abre edificio vendedor local
                MainActivity.getInstance().EndIntro();
            }
        }
        else if (id_cell == 1)
        {
            if (id_quest == 1)
            { // RECEIVE COAT
                MainActivity.getInstance().enableCraftRecipe("COAT", true);
                // Cell 1's index is already 2 and its phase 0 here, so this CheckQuest can start
                // quest 2 at once.
                CheckQuest(1);
            }
        }
        else if (id_cell == 5)
        {
            if (id_quest == 0)
            { // ICECREAM QUEST
                MainActivity.getInstance().enableCraftRecipe("ICECREAM", true);
            }
        }
        else if (id_cell == 19)
        {
            if (id_quest == 2)
            { // CAULDRON RECIPE
                MainActivity.getInstance().enableCraftRecipe("CAULDRON", true);
            } else if (id_quest == 7)
            { // GOLD RECIPE
                MainActivity.getInstance().enableCraftRecipe("GOLD", true);
            } else if (id_quest == 8)
            { // TIARA RECIPE
                MainActivity.getInstance().enableCraftRecipe("TIARA", true);
            }
        }
        else if (id_cell == 22)
        {
            if (id_quest == 3)
            { // ANGEL POTION
                MainActivity.getInstance().enableCraftRecipe("ANGEL_POTION", true);
            } else if (id_quest == 4)
            { // FISH_SOUP
                MainActivity.getInstance().enableCraftRecipe("FISH_SOUP", true);
            } else if (id_quest == 7)
            { // LUCK_POTION
                MainActivity.getInstance().enableCraftRecipe("LUCK_POTION", true);
            }
        }
        else if (id_cell == 27)
        {
            if (id_quest == 3)
            { // HEALTH_POTION
                MainActivity.getInstance().enableCraftRecipe("HEALTH_POTION", true);
            } else if (id_quest == 5)
            { // LEAFS_POTION
                MainActivity.getInstance().enableCraftRecipe("LEAFS_POTION", true);
            } else if (id_quest == 6)
            { // FLAN
                MainActivity.getInstance().enableCraftRecipe("FLAN", true);
            } else if (id_quest == 8)
            { // LOVE_POTION
                MainActivity.getInstance().enableCraftRecipe("LOVE_POTION", true);
            }
        }
        else if (id_cell == 36)
        {
            if (id_quest == 0)
            { // FISH_SOUP
                MainActivity.getInstance().enableCraftRecipe("FISH_SOUP", true);
            }
        }
        else if (id_cell == 37)
        {
            if (id_quest == 1)
            { // ACCESO A LA NAVE
                // Marks the ship empty and moves radar_fase to 1, which CheckCondition("RADAR")
                // needs above 0 for cell 130 quest 1. It then refreshes the radar and removes one
                // RADAR1.
                AppPlayerPrefs.recordValue("Spaceship2_empty", "1", AppPlayerPrefs.PARAM_TYPE.INT);
                AppPlayerPrefs.recordValue("radar_fase", "1", AppPlayerPrefs.PARAM_TYPE.INT);
                Visor3DActivity.getInstance().Fade();
                MainActivity.getInstance().scenario_manager.transform.GetChild(3).GetComponent<RadarController>().updateRadar();
                ItemsActivity.getInstance().removeInventoryNumObject("RADAR1", 1, true);
                
            }
        }
        else if (id_cell == 42)
        {
            if (id_quest == 3)
            { // TRANSFORMAR ALFIENZO
                MainActivity.getInstance().enableCraftRecipe("STRAW", true);
            }
            else if (id_quest == 7)
            { // HILVANAR
                MainActivity.getInstance().enableCraftRecipe("THREAD", true);
            }
        }
        else if (id_cell == 53)
        {
            if (id_quest == 2)
            { // ACCESO A LA NAVE
                AppPlayerPrefs.recordValue("Spaceship4_empty", "1", AppPlayerPrefs.PARAM_TYPE.INT);
                // After the flag is saved, the player is teleported to cell 87, where quest 9
                // waits on this cell's "53-2" gate.
                MainActivity.getInstance().scenario_manager.Teleport(87, false);
            }
        }
        else if (id_cell == 56)
        {
            if (id_quest == 0)
            { // Improbabores spaceship (Monstruos)
                MainActivity.getInstance().enableCraftRecipe("LANTERN", true);

                // These three LOCATION quests join accepted_quests without QuestIniPhase, so their
                // phase keys are left as they were, and CheckLocationCondition can finish them.
                // The SaveAcceptedQuest call below keeps them across a reload.
                accepted_quests.Add(quests[37][0]);
                accepted_quests.Add(quests[53][0]);
                accepted_quests.Add(quests[130][0]);
                AppPlayerPrefs.recordValue("Spaceship1_empty", "1", AppPlayerPrefs.PARAM_TYPE.INT);
                SaveAcceptedQuest();
                
            }
            else if (id_quest == 1)
            { // Regreso
                MainActivity.getInstance().EndScene();
            }
        }
        else if (id_cell == 58)
        {
            if (id_quest == 3)
            { // MERCADER
                AppPlayerPrefs.recordValue("first_merchant", "1", AppPlayerPrefs.PARAM_TYPE.INT);
                MainActivity.getInstance().HideTutoArrow();
                MainActivity.getInstance().Merchant_GUI.show();
            }
        }
        else if (id_cell == 64)
        {
            if (id_quest == 1)
            { // FABRIC
                MainActivity.getInstance().enableCraftRecipe("FABRIC", true);
            }
            else if (id_quest == 2)
            { // BISCUIT
                MainActivity.getInstance().enableCraftRecipe("BISCUIT", true);
            }
            else if (id_quest == 3)
            { // TIE
                MainActivity.getInstance().enableCraftRecipe("TIE", true);
            }
            else if (id_quest == 6)
            { // FRAGANCE
                MainActivity.getInstance().enableCraftRecipe("FRAGANCE", true);
            }
            else if (id_quest == 8)
            { // PIE
                MainActivity.getInstance().enableCraftRecipe("PIE", true);
            }
            else if (id_quest == 9)
            { // RING
                MainActivity.getInstance().enableCraftRecipe("RING", true);
            }
        }
        else if (id_cell == 71) //Quest Templo
        {
            if(id_quest == 2)
            {
                // Disables the KobaController on the scenario manager's second child and fades. It
                // then accepts the first quests of cells 22, 27 and 123, each a LOCATION quest
                // gated by "71-2".
                MainActivity.getInstance().scenario_manager.transform.GetChild(1).GetComponent<KobaController>().disableKoba();
                Visor3DActivity.getInstance().Fade();
                accepted_quests.Add(quests[22][0]);
                accepted_quests.Add(quests[27][0]);
                accepted_quests.Add(quests[123][0]);
                SaveAcceptedQuest();
            }
        }
        else if (id_cell == 84)
        {
            if (id_quest == 0)
            { // CHEESE
                MainActivity.getInstance().enableCraftRecipe("CHEESE", true);
            }
            else if (id_quest == 3)
            { // VEGETABLES_SOUP
                MainActivity.getInstance().enableCraftRecipe("VEGETABLES_SOUP", true);
            }
            else if (id_quest == 4)
            { // WINE
                MainActivity.getInstance().enableCraftRecipe("WINE", true);
            }
            else if (id_quest == 7)
            { // JUICE
                MainActivity.getInstance().enableCraftRecipe("JUICE", true);
            }
        }
        else if (id_cell == 87)
        {
            if (id_quest == 3)
            { // BATTLE_FEATHER
                MainActivity.getInstance().enableCraftRecipe("BATTLE_FEATHER", true);
            }
            else if (id_quest == 7)
            { // SNOW WORLD -> COMPLETAR LIFE
                MainActivity.getInstance().character.cureCharacter(10000);
            }
            else if (id_quest == 8)
            { // MAGIC_STAFF
                MainActivity.getInstance().enableCraftRecipe("MAGIC_STAFF", true);
            }
            else if (id_quest == 9)
            { // FINAL DUNGEON

                // Final radar step: radar_fase becomes 3, the fade runs, one RADAR3 is removed and
                // the radar is refreshed.
                AppPlayerPrefs.recordValue("radar_fase", "3", AppPlayerPrefs.PARAM_TYPE.INT);
                Visor3DActivity.getInstance().Fade();
                ItemsActivity.getInstance().removeInventoryNumObject("RADAR3", 1, true);
                MainActivity.getInstance().scenario_manager.transform.GetChild(3).GetComponent<RadarController>().updateRadar();
            }
        }
        else if (id_cell == 105)
        {
            if (id_quest == 0)
            { // SALAD
                MainActivity.getInstance().enableCraftRecipe("SALAD", true);
            }
            else if (id_quest == 1)
            { // PIZZA
                MainActivity.getInstance().enableCraftRecipe("PIZZA", true);
            }
            else if (id_quest == 2)
            { // CAKE
                MainActivity.getInstance().enableCraftRecipe("CAKE", true);
            }
            else if (id_quest == 7)
            { // FRUIT_COMBO
                MainActivity.getInstance().enableCraftRecipe("FRUIT_COMBO", true);
            }
            else if (id_quest == 9)
            { // MEAT_STEW
                MainActivity.getInstance().enableCraftRecipe("MEAT_STEW", true);
            }
        }
        else if (id_cell == 114)
        {
            if (id_quest == 4)
            { // ROASTED_VEGETABLES
                MainActivity.getInstance().enableCraftRecipe("ROASTED_VEGETABLES", true);
            }
            else if (id_quest == 5)
            { // CANDY
                MainActivity.getInstance().enableCraftRecipe("CANDY", true);
            }
        }
        else if (id_cell == 119)
        {
            if (id_quest == 0)
            { // SUSHI
                MainActivity.getInstance().enableCraftRecipe("SUSHI", true);
            }
        }
        else if (id_cell == 121)
        {
            if (id_quest == 0)
            { // NEW QUESTS
                // Quest 1 of this cell joins accepted_quests here without running its start phase.
                accepted_quests.Add(quests[121][1]);
            }
            else if (id_quest == 1)
            { // paint
                MainActivity.getInstance().enableCraftRecipe("PAINT", true);
            }
            else if (id_quest == 3)
            { // NECKLACE
                MainActivity.getInstance().enableCraftRecipe("NECKLACE", true);
            }
            else if (id_quest == 6)
            { // FISH_SKEWER
                MainActivity.getInstance().enableCraftRecipe("FISH_SKEWER", true);
            }
            else if (id_quest == 9)
            { // SPEAR
                MainActivity.getInstance().enableCraftRecipe("SPEAR", true);
            }
        }
        else if (id_cell == 123)
        {
            if (id_quest == 2)
            { // ADVENTURE_POTION
                MainActivity.getInstance().enableCraftRecipe("ADVENTURE_POTION", true);
            }
            else if (id_quest == 5)
            { // LEVEL_POTION
                MainActivity.getInstance().enableCraftRecipe("LEVEL_POTION", true);
            } else if (id_quest == 9)
            { // ENERGY_POTION
                MainActivity.getInstance().enableCraftRecipe("ENERGY_POTION", true);
            }
        }
        else if (id_cell == 130)
        {
            if (id_quest == 1)
            { // ACCESO A LA NAVE
                // Sets radar_fase to 2, which CheckCondition("RADAR") needs above 1 before cell 87
                // quest 9 can finish.
                AppPlayerPrefs.recordValue("Spaceship3_empty", "1", AppPlayerPrefs.PARAM_TYPE.INT);
                AppPlayerPrefs.recordValue("radar_fase", "2", AppPlayerPrefs.PARAM_TYPE.INT);
                Visor3DActivity.getInstance().Fade();
                ItemsActivity.getInstance().removeInventoryNumObject("RADAR2", 1, true);
                MainActivity.getInstance().scenario_manager.transform.GetChild(3).GetComponent<RadarController>().updateRadar();
                
            }
        }
        else if (id_cell == 134)
        {
            if (id_quest == 0)
            { // GOLDEN_FEATHER
                MainActivity.getInstance().enableCraftRecipe("GOLDEN_FEATHER", true);
            }
        }
    }

    /// <summary>
    /// Starts the end phase directly, whatever the saved phase. getReward still reads the cell's
    /// saved index, so when the two differ the rewards follow current_quest_&lt;cell&gt; rather
    /// than id_quest.
    /// </summary>
    public void ForceEndQuest(int id_cell, int id_quest)
    {
        StartCoroutine(QuestEndPhase(id_cell, id_quest));
    }

    /// <summary>
    /// Pays out the rewards of the cell's current quest, found through the saved index. A key
    /// naming a Params.Tool or Params.Structure value unlocks that recipe instead of adding an
    /// item. EXP_POINTS adds its number as experience, and any other key adds that many items. An
    /// index past the end of the list pays nothing.
    /// </summary>
    private void getReward(int id_cell)
    {
        int quest = int.Parse(AppPlayerPrefs.getValue("current_quest_" + id_cell, AppPlayerPrefs.PARAM_TYPE.INT));
        if (quest < quests[id_cell].Count)
        {
            List<Mat> rewards = quests[id_cell][quest].reward_objects;

            for (int i = 0; i < rewards.Count; i++)
            {
                // Enum.IsDefined with a string checks member names, case-sensitively, so "SAW"
                // matches Params.Tool.SAW and unlocks the recipe; the reward number is not used in
                // that case.
                if (System.Enum.IsDefined(typeof(Params.Tool), rewards[i].key))
                {
                    MainActivity.getInstance().enableCraftRecipe(rewards[i].key, true);
                }
                else if (System.Enum.IsDefined(typeof(Params.Structure), rewards[i].key))
                {
                    MainActivity.getInstance().enableCraftRecipe(rewards[i].key, true);
                }
                else
                {
                    if (rewards[i].key == "EXP_POINTS")
                    {
                        Params.increaseExp(rewards[i].number);
                    }
                    else
                    {
                        ItemsActivity.getInstance().addInventoryNumObject(rewards[i].key, rewards[i].number, true);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Gives the starting items of the cell's current quest, found through the saved index. It uses
    /// the same Tool and Structure recipe rule as getReward but has no EXP_POINTS case.
    /// QuestIniPhase calls it before writing phase 1.
    /// </summary>
    private void getPreObjets(int id_cell)
    {
        int quest = int.Parse(AppPlayerPrefs.getValue("current_quest_" + id_cell, AppPlayerPrefs.PARAM_TYPE.INT));
        List<Mat> rewards = quests[id_cell][quest].pre_objects;

        for (int i = 0; i < rewards.Count; i++)
        {
            if (System.Enum.IsDefined(typeof(Params.Tool), rewards[i].key))
            {
                MainActivity.getInstance().enableCraftRecipe(rewards[i].key, true);
            }
            else if (System.Enum.IsDefined(typeof(Params.Structure), rewards[i].key))
            {
                MainActivity.getInstance().enableCraftRecipe(rewards[i].key, true);
            }
            else
            {
                ItemsActivity.getInstance().addInventoryNumObject(rewards[i].key, rewards[i].number, true);
            }
        }
    }

    /// <summary>
    /// Counts one kill of enemy_type against accepted kill quests. The saved
    /// current_quest_&lt;cell&gt;_count drops by one and is saved, and at 0 or below phase 2 is
    /// saved too; a count of 3 reaches phase 2 on the third kill. If several quests match, each
    /// counts the same kill, unless one finishes with auto_next or auto_end and ends the loop.
    /// </summary>
    public void CheckCondition(Monster.type enemy_type)
    {
        for (int i = 0; i < accepted_quests.Count; i++)
        {
            if (accepted_quests[i].quest_type == Quest.Type.KILL_ENEMY)
            {
                if (accepted_quests[i].Enemy_type == enemy_type)
                {
                    // The counter is keyed by the origin cell, matching the key under which
                    // QuestIniPhase stored condition_cnt.
                    int counter = int.Parse(AppPlayerPrefs.getValue("current_quest_" + accepted_quests[i].id_cell_orig + "_count", AppPlayerPrefs.PARAM_TYPE.INT));
                    counter--;
                    AppPlayerPrefs.recordValue("current_quest_" + accepted_quests[i].id_cell_orig + "_count", counter.ToString(), AppPlayerPrefs.PARAM_TYPE.INT);
                    // Kills after the count reaches zero keep lowering the stored value and
                    // rewrite phase 2 until the end phase removes the quest.
                    if (counter <= 0)
                    {
                        Debug.Log("Quest completada");
                        AppPlayerPrefs.recordValue("current_quest_" + accepted_quests[i].id_cell_orig + "_phase", "2", AppPlayerPrefs.PARAM_TYPE.INT);
                        counter = 0;

                        // Only cell 71's quest 2 changes the music.
                        if (accepted_quests[i].id_cell_dest == 71 && accepted_quests[i].id_quest == 2) //Wild adventure
                        {
                            SoundManagerActivity.getInstance().PlayMusic(SoundManagerActivity.Rainy_day_theme, 0f, false, 0.5f);
                        }

                        // Either flag calls CheckQuest for the origin cell and returns, so the
                        // loop stops after the first quest finished this way. Without a flag,
                        // phase 2 waits for a later CheckQuest.
                        if (accepted_quests[i].auto_next)
                        {
                            CheckQuest(accepted_quests[i].id_cell_orig);
                            return;
                        }
                        else if (accepted_quests[i].auto_end)
                        {
                            CheckQuest(accepted_quests[i].id_cell_orig);
                            return;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Harvest counterpart of the kill count: each harvest of harvest_type lowers the count of
    /// matching PLANT quests. Unlike the kill version, the count is written after the zero test,
    /// clamped at 0, and the loop keeps going after an auto_next CheckQuest.
    /// </summary>
    public void CheckCondition(Params.Harvest harvest_type)
    {
        for (int i = 0; i < accepted_quests.Count; i++)
        {
            if (accepted_quests[i].quest_type == Quest.Type.PLANT)
            {
                if (accepted_quests[i].harvest_type == harvest_type)
                {
                    int counter = int.Parse(AppPlayerPrefs.getValue("current_quest_" + accepted_quests[i].id_cell_orig + "_count", AppPlayerPrefs.PARAM_TYPE.INT));
                    counter--;
                    if (counter <= 0)
                    {
                        Debug.Log("Quest completada");
                        AppPlayerPrefs.recordValue("current_quest_" + accepted_quests[i].id_cell_orig + "_phase", "2", AppPlayerPrefs.PARAM_TYPE.INT);
                        counter = 0;
                        if (accepted_quests[i].auto_next)
                        {
                            CheckQuest(accepted_quests[i].id_cell_orig);
                        }
                    }
                    // Saved once per matching quest. At or below zero the value written is 0, so
                    // this counter doesn't go negative.
                    AppPlayerPrefs.recordValue("current_quest_" + accepted_quests[i].id_cell_orig + "_count", counter.ToString(), AppPlayerPrefs.PARAM_TYPE.INT);
                }
            }
        }
    }

    /// <summary>
    /// Finishes each accepted LOCATION quest whose destination is the scenario's current cell.
    /// Phase 2 is saved under the origin cell and CheckQuest runs for that cell, acting on whatever
    /// quest the cell is on, including its pre_condition gate.
    /// </summary>
    public void CheckLocationCondition()
    {
        for (int i = 0; i < accepted_quests.Count; i++)
        {
            if (accepted_quests[i].quest_type == Quest.Type.LOCATION)
            {
                if (accepted_quests[i].id_cell_dest == MainActivity.getInstance().scenario_manager.current_cell)
                {
                    Debug.Log("Quest completada");
                    AppPlayerPrefs.recordValue("current_quest_" + accepted_quests[i].id_cell_orig + "_phase", "2", AppPlayerPrefs.PARAM_TYPE.INT);
                    CheckQuest(accepted_quests[i].id_cell_orig);
                }
            }
        }
    }

    /// <summary>
    /// Finishes a GET_OBJECT quest when the player is in its destination cell and holds every item
    /// in quest_objects in at least the required number. Otherwise the cell's character says items
    /// are missing. QuestEndPhase removes the items later.
    /// </summary>
    public void CheckConditionGetObject(int id_cell, int id_quest)
    {
        List<Mat> requirements = quests[id_cell][id_quest].quest_objects;
        // id_cell is used as the key into quests. CheckGiveCondition passes the quest's
        // destination cell here, so the lookup reaches the right list only when destination and
        // origin are the same cell.
        if (quests[id_cell][id_quest].id_cell_dest != MainActivity.getInstance().scenario_manager.current_cell)
        {
            return;
        }
        bool allOk = true;
        // Every requirement is checked even after one fails. Needing 3 ICE and 2 TAIL while
        // holding 3 ICE and 1 TAIL gives false.
        for (int a = 0; a < requirements.Count; a++)
        {
            if (ItemsActivity.getInstance().getInventoryNumObject(requirements[a].key) < requirements[a].number)
            {
                allOk = false;
            }
        }

        if (allOk)
        {
            AppPlayerPrefs.recordValue("current_quest_" + id_cell + "_phase", "2", AppPlayerPrefs.PARAM_TYPE.INT);
            CheckQuest(id_cell);
        } else
        {
            GameObject interaction = GameObject.Find("/Scenario").transform.GetChild(1).gameObject;
            if (interaction.GetComponent<LocationController>())
            {
                MainActivity.getInstance().TypeTextMessage(Language.Get("quest_items", "Actions"), 0, interaction.GetComponent<LocationController>().id_character);
            }
        }
    }

    /// <summary>
    /// CheckQuest calls this for ANIMAL quests in phase 1. If the player is in the destination cell
    /// and any animal of id_cell has the quest's animal_type, phase 2 is saved and CheckQuest runs
    /// the end phase. Otherwise the character says the animal is missing.
    /// </summary>
    public void CheckConditionAnimal(int id_cell, int id_quest)
    {
        // Animals are fetched for id_cell, the quest's own cell, while the location test below
        // uses id_cell_dest.
        List<Animal> animals = AnimalActivity.getInstance().getAnimals(id_cell);
        if (quests[id_cell][id_quest].id_cell_dest != MainActivity.getInstance().scenario_manager.current_cell)
        {
            return;
        }
        for (int i = 0; i < animals.Count; i++)
        {
            if(animals[i].type == quests[id_cell][id_quest].animal_type)
            {
                AppPlayerPrefs.recordValue("current_quest_" + id_cell + "_phase", "2", AppPlayerPrefs.PARAM_TYPE.INT);
                CheckQuest(id_cell);
                return;
            }
        }
        GameObject interaction = GameObject.Find("/Scenario").transform.GetChild(1).gameObject;
        if (interaction.GetComponent<LocationController>())
        {
            MainActivity.getInstance().TypeTextMessage(Language.Get("quest_animal", "Actions"), 0, interaction.GetComponent<LocationController>().id_character);
        }
    }

    /// <summary>
    /// Handles the player offering items in the current cell. An accepted GIVE_OBJECT quest for
    /// this cell finishes when all its pre_objects are held in full, and an accepted GET_OBJECT
    /// quest for this cell goes to CheckConditionGetObject. Returns true if any give quest finished
    /// or any get quest was checked, even if that check failed.
    /// </summary>
    public bool CheckGiveCondition()
    {
        bool result = false;
        for (int i = 0; i < accepted_quests.Count; i++)
        {
            if (accepted_quests[i].quest_type == Quest.Type.GIVE_OBJECT)
            {
                if (accepted_quests[i].id_cell_dest == MainActivity.getInstance().scenario_manager.current_cell)
                {
                    bool allOk = true;
                    for (int j = 0; j < accepted_quests[i].pre_objects.Count; j++)
                    {
                        // GIVE_OBJECT compares against pre_objects, the items getPreObjets handed
                        // out at the start, which QuestEndPhase then takes back.
                        if (ItemsActivity.getInstance().getInventoryNumObject(accepted_quests[i].pre_objects[j].key) < accepted_quests[i].pre_objects[j].number)
                        {
                            allOk = false;
                        }
                    }

                    if (allOk)
                    {
                        AppPlayerPrefs.recordValue("current_quest_" + accepted_quests[i].id_cell_orig + "_phase", "2", AppPlayerPrefs.PARAM_TYPE.INT);
                        CheckQuest(accepted_quests[i].id_cell_orig);
                        result = true;
                    }
                }
            }
            else if (accepted_quests[i].quest_type == Quest.Type.GET_OBJECT)
            {
                if (accepted_quests[i].id_cell_dest == MainActivity.getInstance().scenario_manager.current_cell)
                {
                    // result becomes true whether or not the items were enough, because
                    // CheckConditionGetObject has already answered the player.
                    CheckConditionGetObject(accepted_quests[i].id_cell_dest, accepted_quests[i].id_quest);
                    result = true;
                }
            }
        }
        return result;
    }

    /// <summary>
    /// Counts one built struct_type for accepted BUILD quests whose destination is the current
    /// cell. At zero phase 2 is saved, but no CheckQuest follows, so the end phase waits for the
    /// next CheckQuest call for that cell; a count of 6 needs six builds.
    /// </summary>
    public void CheckCondition(Params.Structure struct_type)
    {
        for (int i = 0; i < accepted_quests.Count; i++)
        {
            if (accepted_quests[i].quest_type == Quest.Type.BUILD)
            {
                if (accepted_quests[i].structure == struct_type)
                {
                    if (accepted_quests[i].id_cell_dest == MainActivity.getInstance().scenario_manager.current_cell)
                    {
                        int counter = int.Parse(AppPlayerPrefs.getValue("current_quest_" + accepted_quests[i].id_cell_orig + "_count", AppPlayerPrefs.PARAM_TYPE.INT));
                        counter--;
                        if (counter <= 0)
                        {
                            Debug.Log("Quest completada");
                            AppPlayerPrefs.recordValue("current_quest_" + accepted_quests[i].id_cell_orig + "_phase", "2", AppPlayerPrefs.PARAM_TYPE.INT);
                            counter = 0;
                        }
                        AppPlayerPrefs.recordValue("current_quest_" + accepted_quests[i].id_cell_orig + "_count", counter.ToString(), AppPlayerPrefs.PARAM_TYPE.INT);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Handles OTHER quests by event key. PLANT_MAGIC_SEED counts down cell 27 quest 4 and saves
    /// phase 2 at zero without calling CheckQuest. RADAR finishes any of the three radar quests
    /// that is accepted once its radar item is held and radar_fase is high enough.
    /// </summary>
    public void CheckCondition(string key)
    {
        for (int i = 0; i < accepted_quests.Count; i++)
        {
            if (accepted_quests[i].quest_type == Quest.Type.OTHER)
            {
                if (key == "PLANT_MAGIC_SEED")
                {
                    if (accepted_quests[i].id_cell_orig == 27 && accepted_quests[i].id_quest == 4)
                    {
                        int counter = int.Parse(AppPlayerPrefs.getValue("current_quest_" + accepted_quests[i].id_cell_orig + "_count", AppPlayerPrefs.PARAM_TYPE.INT));
                        counter--;
                        if (counter <= 0)
                        {
                            Debug.Log("Quest completada");
                            AppPlayerPrefs.recordValue("current_quest_" + accepted_quests[i].id_cell_orig + "_phase", "2", AppPlayerPrefs.PARAM_TYPE.INT);
                            counter = 0;
                        }
                        AppPlayerPrefs.recordValue("current_quest_" + accepted_quests[i].id_cell_orig + "_count", counter.ToString(), AppPlayerPrefs.PARAM_TYPE.INT);
                    }
                }
                else if (key == "RADAR")
                {
                    // Cell 37's radar quest needs only a RADAR1 in the inventory.
                    if (accepted_quests[i].id_cell_orig == 37 && accepted_quests[i].id_quest == 1)
                    {
                        if (ItemsActivity.getInstance().getInventoryNumObject("RADAR1") > 0)
                        {
                            AppPlayerPrefs.recordValue("current_quest_" + accepted_quests[i].id_cell_orig + "_phase", "2", AppPlayerPrefs.PARAM_TYPE.INT);
                            CheckQuest(37);
                        }
                    }else if(accepted_quests[i].id_cell_orig == 130 && accepted_quests[i].id_quest == 1)
                    {
                        // radar_fase above 0 is written by the end of cell 37 quest 1.
                        if (ItemsActivity.getInstance().getInventoryNumObject("RADAR2") > 0 && int.Parse(AppPlayerPrefs.getValue("radar_fase", AppPlayerPrefs.PARAM_TYPE.INT)) > 0)
                        {
                            AppPlayerPrefs.recordValue("current_quest_" + accepted_quests[i].id_cell_orig + "_phase", "2", AppPlayerPrefs.PARAM_TYPE.INT);
                            CheckQuest(130);
                        }
                    }
                    else if (accepted_quests[i].id_cell_orig == 87 && accepted_quests[i].id_quest == 9) //Iron tiger
                    {
                        // Needs radar_fase above 1, written by the end of cell 130 quest 1, so the
                        // radar quests can only finish in the order 37, 130, 87.
                        if (ItemsActivity.getInstance().getInventoryNumObject("RADAR3") > 0 && int.Parse(AppPlayerPrefs.getValue("radar_fase", AppPlayerPrefs.PARAM_TYPE.INT)) > 1)
                        {
                            AppPlayerPrefs.recordValue("current_quest_" + accepted_quests[i].id_cell_orig + "_phase", "2", AppPlayerPrefs.PARAM_TYPE.INT);
                            CheckQuest(87);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Marks every accepted MAKE quest for tool_type as phase 2, in any cell, without calling
    /// CheckQuest. CheckQuest's own tool-level test is the other way such a quest reaches phase 2.
    /// </summary>
    public void CheckCondition(Params.Tool tool_type)
    {
        for (int i = 0; i < accepted_quests.Count; i++)
        {
            if (accepted_quests[i].quest_type == Quest.Type.MAKE)
            {
                if (accepted_quests[i].tool == tool_type)
                {
                    AppPlayerPrefs.recordValue("current_quest_" + accepted_quests[i].id_cell_orig + "_phase", "2", AppPlayerPrefs.PARAM_TYPE.INT);
                }
            }
        }
    }

    /// <summary>
    /// Spawns the remaining enemies of the first accepted kill quest whose destination is the
    /// current cell, one per unit of its saved count, and returns true. Returns false if there is
    /// no such quest. SpecialInis calls it as a kill quest starts.
    /// </summary>
    public bool checkQuestEnemies()
    {
        for (int i = 0; i < accepted_quests.Count; i++)
        {
            if (accepted_quests[i].quest_type == Quest.Type.KILL_ENEMY) {
                if (accepted_quests[i].id_cell_dest == MainActivity.getInstance().scenario_manager.current_cell)
                {
                    int counter = int.Parse(AppPlayerPrefs.getValue("current_quest_" + accepted_quests[i].id_cell_orig + "_count", AppPlayerPrefs.PARAM_TYPE.INT));
                    // Uses the saved remaining count, so a partly completed quest spawns only the
                    // enemies still owed; a count of 0 or less spawns none but still returns true.
                    for (int j = 0; j < counter; j++)
                    {
                        MapNavKit.MapNavNode node;
                        if(accepted_quests[i].id_cell_dest == 87)
                        {
                            // For the listed destination cells, the j-th enemy takes the grid node
                            // at the j-th listed index; other cells draw a node from getValidNode.
                            int[] nodes = new int[]{ 27, 28, 34  };
                            node = MainActivity.getInstance().scenario_manager.grid[nodes[j]];
                        }else if(accepted_quests[i].id_cell_dest == 1)
                        {
                            int[] nodes = new int[] { 10, 32  };
                            node = MainActivity.getInstance().scenario_manager.grid[nodes[j]];
                        }
                        else if (accepted_quests[i].id_cell_dest == 27)
                        {
                            int[] nodes = new int[] { 21, 25, 43, 59 };
                            node = MainActivity.getInstance().scenario_manager.grid[nodes[j]];
                        }
                        else if (accepted_quests[i].id_cell_dest == 53)
                        {
                            int[] nodes = new int[] { 11 };
                            node = MainActivity.getInstance().scenario_manager.grid[nodes[j]];
                        }
                        else if (accepted_quests[i].id_cell_dest == 71)
                        {
                            int[] nodes = new int[] { 1, 35, 21 };
                            node = MainActivity.getInstance().scenario_manager.grid[nodes[j]];
                        }
                        else if (accepted_quests[i].id_cell_dest == 77)
                        {
                            int[] nodes = new int[] { 6, 43, 57 };
                            node = MainActivity.getInstance().scenario_manager.grid[nodes[j]];
                        }
                        else if (accepted_quests[i].id_cell_dest == 85)
                        {
                            int[] nodes = new int[] { 20, 21, 28, 29 };
                            node = MainActivity.getInstance().scenario_manager.grid[nodes[j]];
                        }
                        else if (accepted_quests[i].id_cell_dest == 97)
                        {
                            int[] nodes = new int[] { 4, 29, 31, 37 };
                            node = MainActivity.getInstance().scenario_manager.grid[nodes[j]];
                        }
                        else if (accepted_quests[i].id_cell_dest == 114)
                        {
                            int[] nodes = new int[] { 27, 29, 43 };
                            node = MainActivity.getInstance().scenario_manager.grid[nodes[j]];
                        }
                        else if (accepted_quests[i].id_cell_dest == 121)
                        {
                            int[] nodes = new int[] { 10, 25, 34 };
                            node = MainActivity.getInstance().scenario_manager.grid[nodes[j]];
                        }
                        else if (accepted_quests[i].id_cell_dest == 123)
                        {
                            int[] nodes = new int[] { 11, 43, 60 };
                            node = MainActivity.getInstance().scenario_manager.grid[nodes[j]];
                        }
                        else
                        {
                            node = MainActivity.getInstance().scenario_manager.getValidNode();
                        }

                        // A null node, whether from the list or from getValidNode, is replaced by
                        // up to 20 more getValidNode draws. If all of them fail, that enemy is not
                        // spawned.
                        int attemps = 20;
                        while(node == null && attemps > 0)
                        {
                            attemps--;
                            node = MainActivity.getInstance().scenario_manager.getValidNode();
                        }

                        if (node != null)
                        {
                            // The enemy appears 0.1 above the node's position and is given the
                            // node's index.
                            MainActivity.getInstance().scenario_manager.combat_manager.SpawnEnemy(accepted_quests[i].Enemy_type, node.position + new Vector3(0, 0.1f, 0f), node.idx);
                        }
                    }
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Rebuilds accepted_quests from the "cell-index|cell-index" string written by
    /// SaveAcceptedQuest: "71-2|22-0" adds quests[71][2] and quests[22][0]. An empty string splits
    /// into one empty entry, which the test below treats as no quests. Entries are appended to
    /// whatever the list already holds.
    /// </summary>
    public void LoadAcceptedQuest()
    {
        string[] list = AppPlayerPrefs.getValue("accepted_quest", AppPlayerPrefs.PARAM_TYPE.STRING).Split('|');
        if (list[0] != string.Empty)
        {
            for (int i = 0; i < list.Length; i++)
            {
                int cell = int.Parse(list[i].Split('-')[0]);
                int quest = int.Parse(list[i].Split('-')[1]);
                // Each pair is used as a dictionary key and a list index, so the saved ids must
                // match positions in quests.
                accepted_quests.Add(quests[cell][quest]);
            }
        }
    }

    /// <summary>
    /// Writes accepted_quests as origin cell and quest number joined by '-', with entries separated
    /// by '|'. Quests 71/2 and 22/0 give "71-2|22-0", and an empty list writes an empty string. The
    /// whole value is rewritten on each call.
    /// </summary>
    public void SaveAcceptedQuest()
    {
        string str = string.Empty;
        for (int i = 0; i < accepted_quests.Count; i++)
        {
            if (i != 0)
            {
                str += "|";
            }
            str += accepted_quests[i].id_cell_orig.ToString() + "-" + accepted_quests[i].id_quest.ToString();
        }
        AppPlayerPrefs.recordValue("accepted_quest", str, AppPlayerPrefs.PARAM_TYPE.STRING);
    }
}
