/*
 * Draws the world map as a grid of MapSlotController cells and fills it for the mode it was opened
 * in. Start builds one slot per cell once and picks biome art by row. ShowMap sets the mode and
 * starting cell, and show puts up a loading message. The showWait coroutine then refreshes each
 * cell's discovered state from saved prefs, centres the view, places the markers and calls SetPOI
 * to set icons and which location buttons respond. Points of interest are fixed cell ids held in
 * int arrays, which isHabited also reads; both paths index map_slots, so they need Start to have
 * run.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;
using UnityEngine.UI;


public class MapGUI : Gui
{


    public Text title, exploration, temperature, teleport_text, tuto_text, loading_text;

    public GameObject map_slot_ref, teleport_msg, loading_msg, map_window, background;

    public Transform map_parent;

    public Sprite   snow1_A_sprite, snow2_A_sprite, forest1_A_sprite, forest2_A_sprite,
                    forest3_A_sprite, forest4_A_sprite, desert1_A_sprite, desert2_A_sprite,
                    snow1_B_sprite, snow2_B_sprite, forest1_B_sprite, forest2_B_sprite,
                    forest3_B_sprite, forest4_B_sprite, desert1_B_sprite, desert2_B_sprite,
                    snow1_A_deco, snow2_A_deco, forest1_A_deco, forest2_A_deco,
                    forest3_A_deco, forest4_A_deco, desert1_A_deco, desert2_A_deco,
                    snow1_B_deco, snow2_B_deco, forest1_B_deco, forest2_B_deco,
                    forest3_B_deco, forest4_B_deco, desert1_B_deco, desert2_B_deco,
                    runes_icon, portal_icon, portal_selected_icon, harvour_icon, temple_icon,
                    lake_icon, altar_icon, volcano_icon, spaceship_icon, camp_icon, village_icon,
                    mine_icon, windmill_icon;
    /// <summary>
    /// Each array holds cell indices into map_slots: SetPOI gives each listed cell an icon, and
    /// isHabited checks membership. runes_id and village_type_runes are parallel, because entry i
    /// of the second picks the village sprite for cell runes_id[i], so both need the same length.
    /// </summary>
    private int[]   runes_id = new int[] { 1, 19, 42, 64, 84, 105, 121 },
                    village_type_runes = new int[] { 0, 2, 1, 2, 1, 2, 0 },//0 = edolia, 1 = rustim, 2 = shamony
                    portal_id = new int[] { 11, 39, 69, 87, 113 },
                    harvour_id = new int[] { 5, 36, 119, 134 },
                    temple_id = new int[] { 22, 27, 123 },
                    lake_id = new int[] { 43, 50, 77 },
                    altar_id = new int[] { 33, 97 },
                    volcano_id = new int[] { 127 },
                    spaceship_id = new int[] { 37, 53, 56, 89, 130 },
                    camp_id = new int[] { 15, 32, 58, 61, 95, 139 },
                    village_id = new int[] { 71, 114 },
                    mine_id = new int[] { 10, 26, 75, 82, 125 },
                    windmill_id = new int[] { 29, 85, 112 };

    /// <summary>
    /// Indexed by the 0–2 village type codes noted on village_type_runes; SetPOI also uses index 1
    /// directly for cell 114.
    /// </summary>
    public Sprite[] village_sprites;
    /// <summary>
    /// Set by ShowMap. QUEST shows the quest marker and PORTAL shows the teleport message. HARVOUR
    /// and TELEPORT make harbour slots clickable, while PORTAL and TELEPORT make portal slots
    /// clickable with the selected icon. NORMAL does none of these.
    /// </summary>
    public enum Mode
    {
        NORMAL,
        PORTAL,
        HARVOUR,
        QUEST,
        TELEPORT
    };

    public Mode map_mode;

    public MapSlotController[] map_slots;

    public GameObject Mun_position, Quest_position, tuto;

    /// <summary>
    /// The view centres on this cell when shown, and ShowMap overwrites it before each show; in
    /// QUEST mode the quest marker also goes here. slot_size is the UI-unit step per cell that
    /// turns a cell offset into a scroll position.
    /// </summary>
    int ini_cell = 56;
    int slot_size = 130;

    /// <summary>
    /// Only the backdrop and loading text appear right away; showWait does the rest, so callers
    /// return before the map is filled.
    /// </summary>
    public void show()
    {
        background.SetActive(true);
        loading_msg.SetActive(true);
        loading_text.gameObject.SetActive(true);
        loading_text.text = Language.Get("loading_map", "General").ToUpper();
        StartCoroutine(showWait());              
    }

    IEnumerator showWait()
    {
        // Waiting for the end of the frame and then 0.1 s lets the loading message render before
        // the loop over every cell runs.
        yield return new WaitForEndOfFrame();
        yield return new WaitForSeconds(0.1f);

        base.show();

        // The map window, teleport message and tutorial are switched off first and switched back
        // on below as the mode and prefs decide.
        map_window.SetActive(false);
        teleport_msg.SetActive(false);
        tuto.SetActive(false);

        title.text = Language.Get("map", "General").ToUpper();

        int n_exp = 0;

        // CheckCell both counts and refreshes: each slot is shown or hidden from its saved
        // discovered flag, so this loop is what brings the map up to date.
        for (int i = 0; i < Params.WORLD_SIZE * Params.WORLD_SIZE; i++)
        {
            if (CheckCell(i))
            {
                n_exp++;
            }
        }

        SoundManagerActivity.getInstance().PlaySound(SoundManagerActivity.explorer_device, 0, false, 0.4f);

        // Centres the view on ini_cell by turning its column and row into an offset from the grid
        // centre in cells, then scaling by slot_size and clamping. With a 12-wide grid, cell 56 is
        // column 8, row 4, giving pos_x 2.5 and pos_y -1.5, so the anchor becomes (-325, -195),
        // inside both clamps.
        int ini_cell_x = ini_cell % Params.WORLD_SIZE;
        int ini_cell_y = ini_cell / Params.WORLD_SIZE;

        float pos_x = ini_cell_x - Params.WORLD_SIZE / 2f + 0.5f;
        float pos_y = ini_cell_y - Params.WORLD_SIZE / 2f + 0.5f;

        // x is negated so the chosen cell moves toward the centre; the clamps hold the scroll
        // offset within fixed limits on each axis.
        map_parent.GetComponent<RectTransform>().anchoredPosition = new Vector2( Mathf.Clamp(-slot_size * pos_x, -370, 370), Mathf.Clamp(slot_size * pos_y, -498.25f, 468.25f));

        // The player marker is re-parented to the current cell's slot and zeroed, so it moves with
        // the grid when the map scrolls.
        Mun_position.transform.SetParent(map_slots[MainActivity.getInstance().scenario_manager.current_cell].transform);
        Mun_position.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);

        if (map_mode == Mode.QUEST)
        {
            // In QUEST mode ini_cell is the quest target passed to ShowMap, not the player's cell.
            Quest_position.transform.SetParent(map_slots[ini_cell].transform);
            Quest_position.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
            Quest_position.SetActive(true);
        }
        else {
            Quest_position.SetActive(false);
        }


        // Integer percentage of 144 cells, rounded down: 50 discovered cells gives 5000 / 144 =
        // 34.
        n_exp = 100 * n_exp / 144;

        exploration.text = Language.Get("exploration", "General").ToUpper() + " " + n_exp + "%";
        temperature.text = "T. " + MainActivity.getInstance().temperature + "º";

        teleport_text.text = Language.Get("portal_map", "Actions");

        // The tutorial shows only when the stored flag is exactly "0"; writing "1" first means it
        // appears on one opening only.
        if (AppPlayerPrefs.getValue("map_tuto", AppPlayerPrefs.PARAM_TYPE.INT) == "0")
        {
            AppPlayerPrefs.recordValue("map_tuto", "1", AppPlayerPrefs.PARAM_TYPE.INT);
            
            tuto.SetActive(true);
            tuto_text.text = Language.Get("map_tuto", "Actions");
        }
        else
        {
            tuto.SetActive(false);
        }


        if (map_mode == Mode.PORTAL)
        {
            teleport_msg.SetActive(true);
        }
        else
        {
            teleport_msg.SetActive(false);
        }

        // SetPOI runs before map_window is shown and reads map_mode for every button state, so the
        // mode must already be set.
        SetPOI();

        map_window.SetActive(true);
        // The loading message stays up for another 0.5 s over the finished map before it is
        // removed.
        yield return new WaitForSeconds(0.5f);

        loading_msg.SetActive(false);
    }

    /// <summary>
    /// Entry point that sets the mode and start cell. _ini_cell is read only in QUEST mode; every
    /// other mode starts the view on the player's current cell.
    /// </summary>
    public void ShowMap(Mode mode, int _ini_cell = 0)
    {
        map_mode = mode;
        
        if (mode != Mode.QUEST)
        {
            ini_cell = MainActivity.getInstance().scenario_manager.current_cell;
        }
        else {
            ini_cell = _ini_cell;
        }

        show();
        

    }

    /// <summary>
    /// Plays the click sound before closing, for every caller that closes through this override.
    /// </summary>
    public override void hide()
    {
        SoundManagerActivity.getInstance().PlaySound(SoundManagerActivity.click);

        base.hide();
    }


    // Use this for initialization
    void Awake()
    {
        // Starts the panel hidden through the base method, skipping the click sound that this
        // class's hide adds.
        base.hide();
    }

	// Use this for initialization
	void Start () {
        // Slots are built in row-major order, so slot i is cell i and its id equals its index;
        // SetPOI's id check and every map_slots lookup rely on that.
        map_slots = new MapSlotController[Params.WORLD_SIZE * Params.WORLD_SIZE];
        for (int i = 0; i < Params.WORLD_SIZE * Params.WORLD_SIZE; i++)
        {
            // map_slot_ref is a template: each clone is parented under map_parent with its scale
            // reset to 1, and the template is destroyed after the loop.
            GameObject map_slot = Instantiate(map_slot_ref);
            map_slot.transform.SetParent(map_parent);
            map_slot.transform.localScale = new Vector3(1, 1, 1);

            MapSlotController map_slot_controller = map_slot.GetComponent<MapSlotController>();
            map_slot_controller.id = i;
            map_slot_controller.SetEntries();

            map_slots[i] = map_slot_controller;

            // The row picks the biome band: rows 0-1 snow, rows 2-9 forest, rows 10-11 desert.
            int row = i / Params.WORLD_SIZE;
            int column = i % Params.WORLD_SIZE;

            // In each band the first and last columns use the B background and the rest the A
            // background; a -1 x scale mirrors the last column's B sprite, so the right edge shows
            // the left edge's art flipped.
            if (row == 0)
            {
                if ((column == 0) || (column == Params.WORLD_SIZE - 1))
                {
                    map_slot_controller.background_icon.sprite = snow1_B_sprite;

                    if (column == Params.WORLD_SIZE - 1)
                    {
                        map_slot_controller.background_icon.gameObject.transform.localScale = new Vector3(-1, 1, 1);
                    }

                }
                else
                {
                    map_slot_controller.background_icon.sprite = snow1_A_sprite;
                }

                // Snow rows pass the A deco in three of the four slots, while forest and desert
                // rows alternate A and B; setDeco also receives the row and column.
                map_slot_controller.setDeco(snow1_A_deco, snow1_B_deco, snow1_A_deco, snow1_A_deco, row, column);
            }
            else if (row == 1)
            {
                if ((column == 0) || (column == Params.WORLD_SIZE - 1))
                {
                    map_slot_controller.background_icon.sprite = snow2_B_sprite;

                    if (column == Params.WORLD_SIZE - 1)
                    {
                        map_slot_controller.background_icon.gameObject.transform.localScale = new Vector3(-1, 1, 1);
                    }
                }
                else
                {
                    map_slot_controller.background_icon.sprite = snow2_A_sprite;
                }

                map_slot_controller.setDeco(snow2_A_deco, snow2_B_deco, snow2_A_deco, snow2_A_deco, row, column);
            }
            else if (row == 2 || row == 3)
            {
                if ((column == 0) || (column == Params.WORLD_SIZE - 1))
                {
                    map_slot_controller.background_icon.sprite = forest1_B_sprite;

                    if (column == Params.WORLD_SIZE - 1)
                    {
                        map_slot_controller.background_icon.gameObject.transform.localScale = new Vector3(-1, 1, 1);
                    }
                }
                else
                {
                    map_slot_controller.background_icon.sprite = forest1_A_sprite;
                }

                map_slot_controller.setDeco(forest1_A_deco, forest1_B_deco, forest1_A_deco, forest1_B_deco, row, column);
            }
            else if (row == 4 || row == 5)
            {
                if ((column == 0) || (column == Params.WORLD_SIZE - 1))
                {
                    map_slot_controller.background_icon.sprite = forest2_B_sprite;

                    if (column == Params.WORLD_SIZE - 1)
                    {
                        map_slot_controller.background_icon.gameObject.transform.localScale = new Vector3(-1, 1, 1);
                    }
                }
                else
                {
                    map_slot_controller.background_icon.sprite = forest2_A_sprite;
                }

                map_slot_controller.setDeco(forest2_A_deco, forest2_B_deco, forest2_A_deco, forest2_B_deco, row, column);
            }
            else if (row == 6 || row == 7)
            {
                if ((column == 0) || (column == Params.WORLD_SIZE - 1))
                {
                    map_slot_controller.background_icon.sprite = forest3_B_sprite;

                    if (column == Params.WORLD_SIZE - 1)
                    {
                        map_slot_controller.background_icon.gameObject.transform.localScale = new Vector3(-1, 1, 1);
                    }
                }
                else
                {
                    map_slot_controller.background_icon.sprite = forest3_A_sprite;
                }

                map_slot_controller.setDeco(forest3_A_deco, forest3_B_deco, forest3_A_deco, forest3_B_deco, row, column);
            }
            else if (row == 8 || row == 9)
            {
                if ((column == 0) || (column == Params.WORLD_SIZE - 1))
                {
                    map_slot_controller.background_icon.sprite = forest4_B_sprite;

                    if (column == Params.WORLD_SIZE - 1)
                    {
                        map_slot_controller.background_icon.gameObject.transform.localScale = new Vector3(-1, 1, 1);
                    }
                }
                else
                {
                    map_slot_controller.background_icon.sprite = forest4_A_sprite;
                }

                map_slot_controller.setDeco(forest4_A_deco, forest4_B_deco, forest4_A_deco, forest4_B_deco, row, column);
            }
            else if (row == 10)
            {
                if ((column == 0) || (column == Params.WORLD_SIZE - 1))
                {
                    map_slot_controller.background_icon.sprite = desert1_B_sprite;

                    if (column == Params.WORLD_SIZE - 1)
                    {
                        map_slot_controller.background_icon.gameObject.transform.localScale = new Vector3(-1, 1, 1);
                    }
                }
                else
                {
                    map_slot_controller.background_icon.sprite = desert1_A_sprite;
                }

                map_slot_controller.setDeco(desert1_A_deco, desert1_B_deco, desert1_A_deco, desert1_B_deco, row, column);
            }
            else if (row == 11)
            {
                if ((column == 0) || (column == Params.WORLD_SIZE - 1))
                {
                    map_slot_controller.background_icon.sprite = desert2_B_sprite;

                    if (column == Params.WORLD_SIZE - 1)
                    {
                        map_slot_controller.background_icon.gameObject.transform.localScale = new Vector3(-1, 1, 1);
                    }
                }
                else
                {
                    map_slot_controller.background_icon.sprite = desert2_A_sprite;
                }

                map_slot_controller.setDeco(desert2_A_deco, desert2_B_deco, desert2_A_deco, desert2_B_deco, row, column);
            }
        }

        // Removes the template so it does not remain among the cells.
        Destroy(map_slot_ref);
    }

    /// <summary>
    /// Reads the saved "cell_&lt;id&gt;_discovered" flag. Only the value "1" counts; any other
    /// value hides the slot and returns false.
    /// </summary>
    public bool CheckCell(int id_cell)
    {
        if (AppPlayerPrefs.getValue("cell_" + id_cell + "_discovered", AppPlayerPrefs.PARAM_TYPE.INT) == "1")
        {
            map_slots[id_cell].ShowCell();

            return true;
        }

        map_slots[id_cell].HideCell();

        return false;
    }

    /// <summary>
    /// Re-applies every point-of-interest icon on each opening, since rune state and map_mode can
    /// differ between openings.
    /// </summary>
    void SetPOI()
    {
        for (int i = 0; i < runes_id.Length; i++)
        {
            // A rune cell whose saved type flag is "1" shows the village sprite chosen by
            // village_type_runes, and otherwise keeps the rune icon. For example, runes_id[2] = 42
            // with flag "1" uses village_sprites[1].
            if (AppPlayerPrefs.getValue("runes_" + runes_id[i] + "_type", AppPlayerPrefs.PARAM_TYPE.INT) == "1")
            {
                map_slots[runes_id[i]].setIcon(village_sprites[village_type_runes[i]]);
            }
            else
            {
                map_slots[runes_id[i]].setIcon(runes_icon);
            }
        }

        for (int i = 0; i < harvour_id.Length; i++)
        {
            map_slots[harvour_id[i]].setIcon(harvour_icon);

            // Harbour slots accept clicks only in HARVOUR or TELEPORT mode. The button is disabled
            // explicitly in other modes so that a previous opening does not leave it on.
            if (map_mode == Mode.HARVOUR || map_mode == Mode.TELEPORT) {
                map_slots[harvour_id[i]].location_background.GetComponent<UnityEngine.UI.Button>().enabled = true;
            }
            else
            {
                map_slots[harvour_id[i]].location_background.GetComponent<UnityEngine.UI.Button>().enabled = false;
            }
        }


        for (int i = 0; i < temple_id.Length; i++)
        {
            map_slots[temple_id[i]].setIcon(temple_icon);
        }

        for (int i = 0; i < lake_id.Length; i++)
        {
            map_slots[lake_id[i]].setIcon(lake_icon);
        }

        for (int i = 0; i < altar_id.Length; i++)
        {
            map_slots[altar_id[i]].setIcon(altar_icon);
        }

        for (int i = 0; i < volcano_id.Length; i++)
        {
            map_slots[volcano_id[i]].setIcon(volcano_icon);
        }

        for (int i = 0; i < spaceship_id.Length; i++)
        {
            // Only the slot with id 56 gets the spaceship icon; the other spaceship cells get
            // none, yet isHabited still counts them.
            if (map_slots[spaceship_id[i]].id == 56)
            {
                map_slots[spaceship_id[i]].setIcon(spaceship_icon);
            }
        }

        for (int i = 0; i < camp_id.Length; i++)
        {
            map_slots[camp_id[i]].setIcon(camp_icon);
        }

        for (int i = 0; i < village_id.Length; i++)
        {
            // Cell 114 uses village sprite 1, the rustim code in village_type_runes, and cell 71
            // gets the generic village icon.
            if (village_id[i] == 114)
            {
                map_slots[village_id[i]].setIcon(village_sprites[1]);   
            }
            else
            {
                map_slots[village_id[i]].setIcon(village_icon);
            }
        }

        for (int i = 0; i < mine_id.Length; i++)
        {
            map_slots[mine_id[i]].setIcon(mine_icon);
        }

        for (int i = 0; i < windmill_id.Length; i++)
        {
            map_slots[windmill_id[i]].setIcon(windmill_icon);
        }

        for (int i = 0; i < portal_id.Length; i++)
        {
            // In PORTAL or TELEPORT mode portals are clickable and show the selected icon;
            // otherwise they are disabled and show the plain portal icon.
            if (map_mode == Mode.PORTAL || map_mode == Mode.TELEPORT)
            {
                map_slots[portal_id[i]].location_background.GetComponent<UnityEngine.UI.Button>().enabled = true;

                map_slots[portal_id[i]].setIcon(portal_selected_icon);
            }
            else
            {
                map_slots[portal_id[i]].location_background.GetComponent<UnityEngine.UI.Button>().enabled = false;

                map_slots[portal_id[i]].setIcon(portal_icon);
            }
        }
    }

    

    /// <summary>
    /// True when the cell is a rune, harbour, temple, camp, village, mine or spaceship cell.
    /// Portal, lake, altar, volcano and windmill cells return false, as does any unlisted or
    /// out-of-range id. All five spaceship cells count, not only 56.
    /// </summary>
    public bool isHabited(int id_cell)
    {
        for (int i = 0; i < runes_id.Length; i++)
        {
            if (runes_id[i] == id_cell)
            {
                return true;
            }
        }

        for (int i = 0; i < harvour_id.Length; i++)
        {
            if (harvour_id[i] == id_cell)
            {
                return true;
            }
        }

        for (int i = 0; i < temple_id.Length; i++)
        {
            if (temple_id[i] == id_cell)
            {
                return true;
            }
        }

        for (int i = 0; i < camp_id.Length; i++)
        {
            if (camp_id[i] == id_cell)
            {
                return true;
            }
        }

        for (int i = 0; i < village_id.Length; i++)
        {
            if (village_id[i] == id_cell)
            {
                return true;
            }
        }

        for (int i = 0; i < mine_id.Length; i++)
        {
            if (mine_id[i] == id_cell)
            {
                return true;
            }
        }

        for (int i = 0; i < spaceship_id.Length; i++)
        {
            if (spaceship_id[i] == id_cell)
            {
                return true;
            }
        }

        return false;
    }
}
