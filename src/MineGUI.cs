/*
 * Shows a mine as a 5-wide, 4-row board of 20 MineSlot tiles in Minesweeper style, with fixed
 * ground and material layouts per mine cell. Extraction progress is saved per cell as twenty
 * "0"/"1" flags joined by dashes. UpdateMaterials must pick the current cell's layouts before show
 * reads them. show then clears extracted tiles and reveals unextracted ones in the first row or
 * beside an extracted tile. A tile click calls IniExtraction, which starts the MineController, and
 * EndExtraction marks a tile as extracted in the saved string.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;

public class MineGUI : Gui
{
    /// <summary>
    /// The material_mine arrays refer to these entries by index; show labels indices 0–3 with a
    /// count.
    /// </summary>
    public string[] material_keys = { "METAL", "SILVER_STONE", "GOLD_STONE", "VOLCANIC_STONE", "CRYSTAL", "DIAMOND", "GEM", "SAPPHIRE" };

    public GameObject MineSlot_ref;

    public Transform mineSlot_parent;

    public Sprite[] ground_types;

    public MineController mine_controller;

    public Text mine_title;

    public int[] current_materials, current_grounds;

    /// <summary>
    /// Time.time of the last show call; MineSlot ignores clicks within one second of it.
    /// </summary>
    public float show_time;

    List<MineSlot> mine_slots = new List<MineSlot>();

    public int current_mine = 82;

    /// <summary>
    /// Each mine has twenty ground indices into ground_types and twenty material indices into
    /// material_keys, laid out five per row by slot index.
    /// </summary>
    int[] ground_mine82 =      { 0, 0, 0, 0, 0,
                                0, 1, 1, 0, 1,
                                1, 2, 1, 1, 2,
                                2, 0, 2, 2, 2 };

    int[] material_mine82 =    { 0, 0, 1, 2, 1,
                                0, 2, 2, 1, 2,
                                1, 0, 2, 5, 0,
                                2, 2, 5, 0, 7, };

    int[] ground_mine75 =      { 0, 1, 0, 1, 0,
                                1, 1, 0, 1, 1,
                                2, 2, 0, 1, 1,
                                2, 0, 2, 1, 2 };

    int[] material_mine75 =    { 1, 0, 0, 0, 1,
                                2, 0, 1, 2, 1,
                                0, 0, 1, 6, 1,
                                6, 0, 6, 5, 2 };

    int[] ground_mine26 =      { 1, 0, 0, 0, 2,
                                1, 0, 2, 1, 0,
                                2, 2, 2, 2, 1,
                                2, 2, 2, 1, 0 };

    int[] material_mine26 =    { 1, 1, 1, 1, 0,
                                1, 0, 1, 1, 0,
                                1, 6, 7, 2, 1,
                                5, 2, 2, 7, 2 };

    int[] ground_mine125 =     { 1, 1, 2, 1, 2,
                                1, 2, 2, 1, 1,
                                2, 2, 2, 2, 2,
                                2, 2, 2, 2, 2 };

    int[] material_mine125 =   { 3, 0, 3, 3, 0,
                                3, 5, 0, 3, 3,
                                3, 5, 3, 5, 5,
                                4, 6, 3, 3, 5 };

    int[] ground_mine10 =     { 2, 0, 2, 1, 2,
                                0, 1, 2, 0, 2,
                                2, 1, 2, 1, 2,
                                2, 0, 2, 1, 2 };

    int[] material_mine10 =   { 5, 1, 0, 1, 0,
                                0, 0, 1, 0, 5,
                                0, 5, 1, 1, 1,
                                1, 1, 5, 0, 1 };


    int[] extraction_mine10 = new int[20];
    int[] extraction_mine26 = new int[20];
    int[] extraction_mine75 = new int[20];
    int[] extraction_mine82 = new int[20];
    int[] extraction_mine125 = new int[20];

    /// <summary>
    /// Keyed by the mine's cell id. UpdateMaterials looks up the current cell, so it throws
    /// KeyNotFoundException anywhere outside these five cells.
    /// </summary>
    Dictionary<int, int[]> mines_grounds = new Dictionary<int, int[]>();

    public Dictionary<int, int[]> mines_materials = new Dictionary<int, int[]>();

    public void show()
    {
        show_time = Time.time;

        // The mine opens only once the "current_quest_82" flag is no longer "0"; until then a
        // dialog message is typed and the panel stays closed, though show_time is already updated.
        if (AppPlayerPrefs.getValue("current_quest_82", AppPlayerPrefs.PARAM_TYPE.INT) == "0")
        {
            MainActivity.getInstance().TypeTextMessage(Language.Get("no_mine", "Mun_dialog"),0,0);
            return;
        }

        base.show();

        // The current cell's saved string, split into twenty flags where "1" means extracted.
        string[] extraction = AppPlayerPrefs.getValue("mine" + MainActivity.getInstance().scenario_manager.current_cell + "_extraction", AppPlayerPrefs.PARAM_TYPE.STRING).Split('-');

        mine_title.text = Language.Get("mine", "General").ToUpper();

        List<int> board = new List<int>();

        for (int i = 0; i < 20; i++)
        {
            mine_slots[i].ground.sprite = ground_types[current_grounds[i]];

            // Each extracted tile is cleared, and its left, right and ±5 neighbours are queued for
            // reveal; the modulo tests stop a tile at a row edge from wrapping into the next row.
            if (extraction[i] == "1") //Discovered
            {
                mine_slots[i].hideSlot();

                if (i % 5 != 0) // left border
                {
                    board.Add(i - 1);        
                }

                if ((i + 1) % 5 != 0) // right border
                {
                    board.Add(i + 1);
                }

                if (i < 15) // Top border
                {
                    board.Add(i + 5);
                }

                // Slot 5 adds nothing here, but its neighbour 0 is in the first row, which the
                // next loop reveals anyway.
                if (i > 5) // Bottom border
                {
                    board.Add(i - 5);
                }
            }
        }

        for (int i = 0; i < 20; i++)
        {
            if (extraction[i] == "0")
            {
                // Unextracted tiles in the first row or next to an extracted tile lose their cover
                // and show their material.
                if (i < 5 || board.Contains(i)) //TOP ROW
                {
                    mine_slots[i].hide.SetActive(false);
                    mine_slots[i].content_icon.sprite = MainActivity.getInstance().Main_GUI.getItemIcon(material_keys[current_materials[i]]);

                    // Material indices 0–3 show a count equal to the row plus one, so slot 13 in
                    // row 2 shows 3. Higher materials show no number.
                    if (current_materials[i] <= 3) {
                        mine_slots[i].count.text = (1 + ( i / 5)).ToString();
                    } else {
                        mine_slots[i].count.text = string.Empty;
                    }
                }
                else {
                    mine_slots[i].content_icon.gameObject.SetActive(false);
                }
            }
            else {
                mine_slots[i].content_icon.gameObject.SetActive(false);
            }
        }
    }

    public override void hide()
    {

        base.hide();
    }
    // Use this for initialization
    void Awake()
    {
        hide();

        mines_grounds.Add(10, ground_mine10);
        mines_grounds.Add(26, ground_mine26);
        mines_grounds.Add(75, ground_mine75);
        mines_grounds.Add(82, ground_mine82);
        mines_grounds.Add(125, ground_mine125);

        mines_materials.Add(10, material_mine10);
        mines_materials.Add(26, material_mine26);
        mines_materials.Add(75, material_mine75);
        mines_materials.Add(82, material_mine82);
        mines_materials.Add(125, material_mine125);

        // Only the mine82 key is checked; when it is empty, all five mines get a fresh string of
        // twenty zeros, "0" plus nineteen "-0".
        if (AppPlayerPrefs.getValue("mine82_extraction", AppPlayerPrefs.PARAM_TYPE.STRING) == String.Empty)
        {
            string ini_mine = "0";
            for (int i = 0; i < 19; i++) {
                ini_mine += "-0";
            }

            AppPlayerPrefs.recordValue("mine10_extraction", ini_mine, AppPlayerPrefs.PARAM_TYPE.STRING);
            AppPlayerPrefs.recordValue("mine26_extraction", ini_mine, AppPlayerPrefs.PARAM_TYPE.STRING);
            AppPlayerPrefs.recordValue("mine82_extraction", ini_mine, AppPlayerPrefs.PARAM_TYPE.STRING);
            AppPlayerPrefs.recordValue("mine75_extraction", ini_mine, AppPlayerPrefs.PARAM_TYPE.STRING);
            AppPlayerPrefs.recordValue("mine125_extraction", ini_mine, AppPlayerPrefs.PARAM_TYPE.STRING);
        }
    }

    // Use this for initialization
    void Start()
    {
        // Builds the twenty tiles once from the template, each id matching its list index, then
        // destroys the template.
        for (int i = 0; i < 20; i++)
        {
            GameObject mine_slot = Instantiate(MineSlot_ref);
            mine_slot.transform.SetParent(mineSlot_parent);
            mine_slot.transform.localScale = new Vector3(1, 1, 1);

            mine_slot.GetComponent<MineSlot>().id = i;

            mine_slots.Add(mine_slot.GetComponent<MineSlot>());
        }

        Destroy(MineSlot_ref);

       
    }

    public void IniExtraction (int id_slot)
    {
        mine_controller.StartExtraction(id_slot);

        SoundManagerActivity.getInstance().PlaySound(SoundManagerActivity.forge, 0, false, 0.4f);

        // n_mine is read before the increment, so the checks see the old count. With a count
        // starting at 0, the twelfth extraction reads 11, which passes n_mine > 10 when PICKAXE_LV
        // is "1".
        int n_mine = int.Parse(AppPlayerPrefs.getValue("n_mine", AppPlayerPrefs.PARAM_TYPE.INT));

        AppPlayerPrefs.recordValue("n_mine", (n_mine + 1).ToString(), AppPlayerPrefs.PARAM_TYPE.INT);

        if ((n_mine > 10) && ((AppPlayerPrefs.getValue("PICKAXE_LV", AppPlayerPrefs.PARAM_TYPE.INT) == "1")))
        {
            MainActivity.getInstance().enableCraftRecipe("PICKAXE", true);
        }

        if ((n_mine > 20) && ((AppPlayerPrefs.getValue("PICKAXE_LV", AppPlayerPrefs.PARAM_TYPE.INT) == "2")))
        {
            MainActivity.getInstance().enableCraftRecipe("PICKAXE", true);
        }
    }

    /// <summary>
    /// Rebuilds the current cell's string with the flag at id_slot set to "1" and the rest copied.
    /// Slot 0 is set before the loop, which starts at 1; with id_slot 2, "0-0-0-…" becomes
    /// "0-0-1-…". The key uses the current cell, so this must run while the player is still in that
    /// mine.
    /// </summary>
    public void EndExtraction(int id_slot)
    {
        string mine_extraction = AppPlayerPrefs.getValue("mine" + MainActivity.getInstance().scenario_manager.current_cell + "_extraction", AppPlayerPrefs.PARAM_TYPE.STRING);

        string[] extraction = mine_extraction.Split('-');

        mine_extraction = extraction[0];

        if (id_slot == 0)
        {
            mine_extraction = "1";
        }

        for (int i = 1; i < 20; i++)
        {
            if (i == id_slot)
            {
                mine_extraction += "-1";
            }
            else {
                mine_extraction += "-" + extraction[i];
            }
        }

        AppPlayerPrefs.recordValue("mine" + MainActivity.getInstance().scenario_manager.current_cell + "_extraction", mine_extraction, AppPlayerPrefs.PARAM_TYPE.STRING);
    }

    /// <summary>
    /// Must run before show for a mine cell, since show reads current_grounds and
    /// current_materials.
    /// </summary>
    public void UpdateMaterials()
    {
        current_grounds = mines_grounds[MainActivity.getInstance().scenario_manager.current_cell];

        current_materials = mines_materials[MainActivity.getInstance().scenario_manager.current_cell];
    }

}
