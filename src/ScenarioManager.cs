/*
 * Builds and runs one square cell of a tile-based world at a time. It reads the cell's saved data,
 * spawns one GameObject per tile carrying its terrain, water, structures, plants, rocks, exits and
 * landmark, and then turns those tiles into a MapNavKit grid whose links and invalid-node list
 * drive pathfinding. Taps handled in Update produce a chain of marker objects for the character to
 * follow, and NextNode consumes those markers one by one, triggering harvests, structure use or
 * tool highlights on arrival. Tool actions start a character animation, wait in a coroutine for it
 * to end, then edit the Cell arrays and call SaveCellData, which also rebuilds the pathing rules.
 * Moving between cells saves the current cell, fades, reloads through preloadCell and places the
 * character by entry_point, with b_change_cell and b_cell_loading gating that sequence.
 */
using System;
using System.IO;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using MapNavKit;

/// <summary>
/// Extends MapNavSquare, so grid, CreateGrid, Path and the per-node link data come from the base
/// class. This class fills the grid from a Cell and supplies node validity and step cost through
/// invalidNodes, UpdateInvalidNodes and OnNodeCostCallback.
/// </summary>
public class ScenarioManager : MapNavSquare
{
    /// <summary>
    /// Ordinary land tile, used for tiles that have a height, are not water and hold no bridge code
    /// from 9 to 16.
    /// </summary>
    public GameObject block_prefab;
    public GameObject block_water_prefab;
    /// <summary>
    /// Placeholder tile for void tiles (height -1) and for tiles that carry a bridge. Using it
    /// means every index still gets a GameObject with a BlockController.
    /// </summary>
    public GameObject empty_block_prefab;
    /// <summary>
    /// Per-biome tree sets. defineMap copies one of them by reference into vegetation_prefabs
    /// according to the cell's row in the world.
    /// </summary>
    public GameObject[] vegetation_forest1_prefabs;
    public GameObject[] vegetation_forest2_prefabs;
    public GameObject[] vegetation_forest3_prefabs;
    public GameObject[] vegetation_forest4_prefabs;
    public GameObject[] vegetation_desert_prefabs;
    public GameObject[] vegetation_snow_prefabs;
    public GameObject[] vegetation_dark_prefabs;
    public GameObject[] mushroom_prefabs;
    public GameObject[] plant_prefabs;
    public GameObject[] flower_prefabs;
    public GameObject[] decoration_forest_prefabs;
    public GameObject[] decoration_desert_prefabs;
    public GameObject[] decoration_snow_prefabs;
    public GameObject[] decoration_dark_prefabs;
    public GameObject[] rocks_forest_prefabs;
    public GameObject[] rocks_desert_prefabs;
    public GameObject[] rocks_snow_prefabs;
    public GameObject[] rocks_dark_prefabs;
    public GameObject[] animals_prefabs;
    /// <summary>
    /// Tile GameObjects indexed by tile id. The array is rebuilt by every defineMap and handed to
    /// CreateGrid, and most edit, build and harvest code reaches a tile's BlockController through
    /// it.
    /// </summary>
    public GameObject[] nodes;
    public Character character;
    /// <summary>
    /// Destination marker shown on the tapped target while a path exists. It is hidden by init,
    /// stopCharacter and taps that produce no path.
    /// </summary>
    public GameObject dest_point_signal;
    /// <summary>
    /// Exit arrow spawned on every tile the Cell reports as an output. Its ExitController receives
    /// the direction name and the tile id.
    /// </summary>
    public GameObject output_GO;
    public GameObject letter_W_GO;
    public GameObject letter_S_GO;
    public GameObject letter_N_GO;
    public GameObject letter_E_GO;
    public GameObject birds;
    /// <summary>
    /// One of these two objects is written into slot 0 of the desert rock set on each desert load,
    /// depending on whether the cell is 127.
    /// </summary>
    public GameObject volcanic_rock;
    public GameObject no_volcanic_rock;
    /// <summary>
    /// Shared tile materials. defineMap replaces their mainTexture per biome, so every tile that
    /// uses them changes at the same moment.
    /// </summary>
    public Material tile_mat;
    public Material tile_big_mat;
    /// <summary>
    /// Owns the enemies_parent that clearScenario empties and the setEnemies call that spawns
    /// monster groups on a tile.
    /// </summary>
    public CombatManager combat_manager;
    public Transform enemies_parent;
    public Transform animals_parent;
    public Texture forest1_texture;
    public Texture forest2_texture;
    public Texture forest3_texture;
    public Texture forest4_texture;
    public Texture desert_texture;
    public Texture snow1_texture;
    public Texture snow2_texture;
    public Texture dark_texture;
    public GameObject frog;
    /// <summary>
    /// Set by Update from the tapped object. It drives bow attacks, and combat preparation when the
    /// path to the monster is a single step.
    /// </summary>
    public MonsterController enemy_target;
    public AnimalController animal_target;
    public LocationController location_target;
    /// <summary>
    /// Source of the selected tool, ability, structure and harvest, which decide which highlight
    /// and which action coroutine a tap starts.
    /// </summary>
    public MainGUI Main_GUI;
    public PlantGUI Plant_GUI;
    /// <summary>
    /// Material for edit highlights. Its texture is reset to white on every load and switched to
    /// blue in the two snowy rows.
    /// </summary>
    public Material edit_mat;
    public Texture edit_white_texture;
    public Texture edit_blue_texture;

    /// <summary>
    /// Tiles per side of the grid passed to CreateGrid; nodes holds size * size entries.
    /// </summary>
    private int size = Params.CELL_SIZE;

    /// <summary>
    /// Data of the loaded cell: heights, water levels, structures, vegetation, rocks, decorations,
    /// harvests and outputs. Nearly every method reads or edits these arrays, and SaveCellData
    /// persists them.
    /// </summary>
    public Cell cell;

    /// <summary>
    /// Cell id in the world. Horizontal neighbours differ by 1 and vertical neighbours by
    /// Params.WORLD_SIZE, so the id divided by WORLD_SIZE is the cell's row, which the code uses as
    /// its region.
    /// </summary>
    public int current_cell;
    /// <summary>
    /// Tile index the character stands on. It is also written to AppPlayerPrefs under current_node
    /// whenever it changes, so it survives a restart.
    /// </summary>
    public int current_node;
    /// <summary>
    /// True while ChangeWait runs. The four cellX methods and ChangeWait itself skip their work
    /// while it is set, so a second move request during the fade is ignored.
    /// </summary>
    private bool b_change_cell;
    /// <summary>
    /// True while SailWait has the character hidden between cells.
    /// </summary>
    public bool b_sail=false;
    /// <summary>
    /// Set by preloadCell and cleared once the character has been placed on the new cell.
    /// ChangeWait polls it, and Update checks it before toggling the collider on an exit tile.
    /// </summary>
    private bool b_cell_loading=false;

    /// <summary>
    /// Prefabs for the random mushroom and herb spawns in defineMap. A field holds null in biomes
    /// where that spawn is switched off.
    /// </summary>
    private GameObject mushroom;
    private GameObject herb_plant;

	/// <summary>
	/// Seconds since the cell was last saved. It is added to each crop's harvest_time on load, so
	/// crops keep growing while the player is elsewhere.
	/// </summary>
	public int time_passed;

    /// <summary>
    /// Whether the birds object is shown in this cell; rolled anew on every load by
    /// WaitForSetAnimals.
    /// </summary>
    public bool b_birds = false;

    /// <summary>
    /// Shovel mode. Tiles around selectedNode are highlighted for raising or lowering, and taps on
    /// plain tiles do not move the character.
    /// </summary>
    public bool b_edit_mode;
    /// <summary>
    /// Hammer build mode. Like shovel mode, it suppresses movement in Update.
    /// </summary>
    private bool b_structure_mode;
    /// <summary>
    /// Kind of build chosen in enableStructureMode: bridge, stairs, campfire, well, table or fence.
    /// WaitEndBuild branches on it, and any other value falls through to the stairs branch.
    /// </summary>
    private string structure_type;

    /// <summary>
    /// Placement switches checked in Update. When one is set, a tap writes a rock, tree,
    /// decoration, structure 98 or water level 4 onto the tapped tile and saves the cell.
    /// </summary>
    private bool b_add_rock;
    private bool b_add_tree;
    private bool b_add_decoration;
    private bool b_add_structure;
    private bool b_add_water;

    /// <summary>
    /// Last node list returned by Path(); GeneratePath turns it into marker objects.
    /// </summary>
    private List<MapNavNode> path;
    private List<int> vegetation_nodes = new List<int>();
    /// <summary>
    /// Active biome sets. The array sizes given here only hold until defineMap replaces the arrays
    /// by reference with the inspector ones.
    /// </summary>
    private GameObject[] vegetation_prefabs = new GameObject[5];
    private GameObject[] decoration_prefabs = new GameObject[2];
    private GameObject[] rocks_prefabs = new GameObject[3];

    /// <summary>
    /// Decides the start position and makes sure the cell files exist before the first load. The
    /// first run seeds cell 56 and node 35 and records first_init_scenario; later runs read the
    /// saved pair back.
    /// </summary>
    void Start () {

        // Preference values are compared as strings here. A value of 0 means the scenario has
        // never been initialised.
        if (AppPlayerPrefs.getValue("first_init_scenario", AppPlayerPrefs.PARAM_TYPE.INT) == "0")
        {
            AppPlayerPrefs.recordValue("current_cell", "56", AppPlayerPrefs.PARAM_TYPE.INT);
            AppPlayerPrefs.recordValue("current_node", "35", AppPlayerPrefs.PARAM_TYPE.INT);
            current_cell =56;
            current_node =35;
            AppPlayerPrefs.recordValue("first_init_scenario", "1", AppPlayerPrefs.PARAM_TYPE.INT);
        }
        else
        {
            // int.Parse throws if the stored value is not a number, so these keys must always be
            // written as integers.
            current_cell = int.Parse(AppPlayerPrefs.getValue("current_cell", AppPlayerPrefs.PARAM_TYPE.INT));
            current_node = int.Parse(AppPlayerPrefs.getValue("current_node", AppPlayerPrefs.PARAM_TYPE.INT));
        }

        Debug.Log("current_cell " + current_cell);
        Debug.Log("current_node " + current_node);
        // Presence of Cell55.xml in persistent data is the check used. If it is missing, the whole
        // initial set is copied and init waits for WaitCopyIniFiles; otherwise loading starts at
        // once.
        FileInfo new_file = new FileInfo(Application.persistentDataPath + "/" + "Cell55.xml");

        if (!new_file.Exists)
        {
            DataActivity.getInstance().copyIniFiles();
            StartCoroutine(WaitCopyIniFiles());
        }
        else
        {
            init();
        }
    }

    /// <summary>
    /// Hides the destination marker and loads the saved cell. It runs from Start, or after the
    /// initial file copy has finished.
    /// </summary>
    private void init()
    {
        dest_point_signal.SetActive(false);
        preloadCell(current_cell);
    }

    /// <summary>
    /// Polls once per frame until DataActivity reports no files left to copy, so the first loadCell
    /// never reads a half-copied set.
    /// </summary>
    IEnumerator WaitCopyIniFiles()
    {
        while (DataActivity.getInstance().num_files > 0)
        {
            yield return new WaitForEndOfFrame();
        }
        init();
    }

	public void cellRight()
	{
        // While the map tutorial flag is still 0, every eastward move is refused with a message.
        if (AppPlayerPrefs.getValue("map_tuto", AppPlayerPrefs.PARAM_TYPE.INT) == "0")
        {
            MainActivity.getInstance().TypeTextMessage(Language.Get("not_ready_to_explore", "Mun_dialog"), 5);
            return;
        }

        // Leaving cell 52 eastward works only with the magic staff selected; otherwise the refusal
        // message shows and nothing changes.
        if (current_cell == 52)
        {
            if (MainActivity.getInstance().Main_GUI.selected_tool == Params.Tool.MAGIC_STAFF)
            {
                MainActivity.getInstance().TypeTextMessage(Language.Get("can_pass", "Mun_dialog"));
            }
            else
            {
                MainActivity.getInstance().TypeTextMessage(Language.Get("not_pass", "Mun_dialog"), 6);
                return;
            }
        }
        else if(current_cell==57 && AppPlayerPrefs.getValue("current_quest_58", AppPlayerPrefs.PARAM_TYPE.INT)=="2"){
            // Only a hint for cell 57 at quest phase 2. The screenshot help opens, but the move
            // still goes ahead.
            MainActivity.getInstance().ScreenshotHelp_GUI.show();
        }

        // SaveCellData runs before current_cell changes, so the outgoing cell is written under its
        // own id. entry_point is assigned after StartCoroutine and is still read in time, because
        // ChangeWait yields 0.6 s before it calls preloadCell.
        if (!b_change_cell)
        {
            SaveCellData();
            current_cell = current_cell + 1;
            StartCoroutine(ChangeWait());
            entry_point = 0;

            // Moving east once marks the direction tutorial as done.
            if (AppPlayerPrefs.getValue("direction_tuto", AppPlayerPrefs.PARAM_TYPE.INT) == "0")
            {
                AppPlayerPrefs.recordValue("direction_tuto", "1", AppPlayerPrefs.PARAM_TYPE.INT);
            }
        }
	}

	/// <summary>
	/// Moves to id - 1 and enters at direction 2, the east exit. The stairs tutorial must be done;
	/// leaving cell 54 needs the magic staff; and from cell 58 the move is refused while SHOVEL_LV
	/// is 0 and SAW_LV is 1.
	/// </summary>
	public void cellLeft()
	{


        if (AppPlayerPrefs.getValue("stairs_tuto", AppPlayerPrefs.PARAM_TYPE.INT) == "0")
        {
            MainActivity.getInstance().TypeTextMessage(Language.Get("not_ready_to_explore", "Mun_dialog"), 5);
            return;
        }

        if (current_cell == 54)
        {
            if (MainActivity.getInstance().Main_GUI.selected_tool == Params.Tool.MAGIC_STAFF)
            {
                MainActivity.getInstance().TypeTextMessage(Language.Get("can_pass", "Mun_dialog"));
            }
            else
            {
                MainActivity.getInstance().TypeTextMessage(Language.Get("not_pass", "Mun_dialog"), 6);
                return;
            }
        }
        if (current_cell == 58)
        {
            if(AppPlayerPrefs.getValue("SHOVEL_LV", AppPlayerPrefs.PARAM_TYPE.INT) == "0" &&  AppPlayerPrefs.getValue("SAW_LV", AppPlayerPrefs.PARAM_TYPE.INT) == "1")
            {
                MainActivity.getInstance().TypeTextMessage(Language.Get("craft_shovel", "Mun_dialog"));
                return;
            }
        }

        if (!b_change_cell)
        {
            SaveCellData();
            current_cell = current_cell - 1;
			StartCoroutine(ChangeWait());
			entry_point = 2;
        }
	}

	/// <summary>
	/// Moves one row up (id - WORLD_SIZE) and enters at direction 3, the south exit. No tool or
	/// tutorial gate applies in this direction.
	/// </summary>
	public void cellUp()
	{
        if (!b_change_cell)
        {
            SaveCellData();
            current_cell = current_cell - Params.WORLD_SIZE;
            StartCoroutine(ChangeWait());
            entry_point = 3;
		}
	}

	/// <summary>
	/// Moves one row down (id + WORLD_SIZE) and enters at direction 1, the north exit. Leaving cell
	/// 41 this way needs the magic staff.
	/// </summary>
	public void cellDown()
	{
        if (current_cell == 41)
        {
            if (MainActivity.getInstance().Main_GUI.selected_tool == Params.Tool.MAGIC_STAFF)
            {
                MainActivity.getInstance().TypeTextMessage(Language.Get("can_pass", "Mun_dialog"));
            }
            else
            {
                MainActivity.getInstance().TypeTextMessage(Language.Get("not_pass", "Mun_dialog"), 6);
                return;
            }
        }
        if (!b_change_cell)
        {
            SaveCellData();
            current_cell = current_cell + Params.WORLD_SIZE;
			StartCoroutine(ChangeWait());
			entry_point = 1;
		}
	}

    /// <summary>
    /// Shared transition for walking, teleporting and sailing. It fades, stops the fight theme,
    /// waits 0.6 s, loads current_cell and waits for b_cell_loading to clear. Then it settles the
    /// character and persists the new cell id.
    /// </summary>
    IEnumerator ChangeWait()
    {

        // This repeats the callers' guard, so a teleport or sail that starts while a change is
        // already running does nothing.
        if (!b_change_cell)
        {
            b_change_cell = true;
            Visor3DActivity.getInstance().Fade();

            if (SoundManagerActivity.getInstance().IsPlayingMusic(SoundManagerActivity.Fight_theme))
            {
                SoundManagerActivity.getInstance().StopMusic(SoundManagerActivity.Fight_theme, false);
            }
            // This 0.6 s pause separates the start of the fade from the teardown and rebuild of
            // the scene.
            yield return new WaitForSeconds(0.6f);

            MainActivity.getInstance().HideTutoArrow();
            preloadCell(current_cell);

            while (b_cell_loading)
            {
                yield return new WaitForEndOfFrame();
            }
            // stopCharacter drops leftover path markers and snaps selectedNode to the nearest
            // marker.
            stopCharacter();
            // current_cell is recorded only after the load completes; current_node was already
            // recorded during the load where it changed.
            AppPlayerPrefs.recordValue("current_cell", current_cell.ToString(), AppPlayerPrefs.PARAM_TYPE.INT);
            b_change_cell = false;
        }

    }

    public void Teleport(int cell_dest=56, bool b_death=false)
    {
        StartCoroutine(TeleportWait(cell_dest,b_death));
    }

    /// <summary>
    /// Unless the teleport comes from a death, this waits 1 s, then waits for on-screen text to
    /// finish typing, then shows the glow and teleport action for 1.5 s. Destinations with a known
    /// landing tile set entry_point to that tile index. Any other cell gets 1000, which defineMap
    /// resolves to the first exit it finds.
    /// </summary>
    IEnumerator TeleportWait(int cell_dest, bool b_death=false)
    {
        if (!b_death)
        {
            yield return new WaitForSeconds(1f);
            while (MainActivity.getInstance().Main_GUI.b_typing_text)
            {
                yield return new WaitForEndOfFrame();
            }
            character.transporter_glow.SetActive(true);
            character.ChangeActionTo(Character.action.TELEPORTING);
            yield return new WaitForSeconds(1.5f);
        }
        current_cell = cell_dest;

        if (cell_dest == 56)
        {
            entry_point = 36;
        }
        else if (cell_dest == 11)
        {
            entry_point = 36;
        }
        else if (cell_dest == 39)
        {
            entry_point = 8;
        }
        else if (cell_dest == 69)
        {
            entry_point = 21;
        }
        else if (cell_dest == 87)
        {
            entry_point = 20;
        }
        else if (cell_dest == 113)
        {
            entry_point = 25;
        }
        else
        {
            entry_point = 1000;
        }

        StartCoroutine(ChangeWait());

        // The glow stays on for 3.5 s after the change starts, which covers the 0.6 s fade wait
        // and the load.
        yield return new WaitForSeconds(3.5f);
        character.transporter_glow.SetActive(false);
    }


    public void Sail(int cell_dest = 56)
    {
        StartCoroutine(SailWait(cell_dest));
    }

    /// <summary>
    /// Hides the character for 2 s, switches to the destination cell, and shows the character again
    /// 1 s after ChangeWait starts. Destinations not listed keep whatever entry_point the previous
    /// move left.
    /// </summary>
    IEnumerator SailWait(int cell_dest)
    {
        b_sail=true;
        character.character_GO.SetActive(false);
        yield return new WaitForSeconds(2f);
        current_cell = cell_dest;

        if (cell_dest == 56)
        {
            entry_point = 36;
        }
        else if (cell_dest == 5)
        {
            entry_point = 61;
        }
        else if (cell_dest == 36)
        {
            entry_point = 19;
        }
        else if (cell_dest == 119)
        {
            entry_point = 44;
        }
        else if (cell_dest == 134)
        {
            entry_point = 26;
        }

        StartCoroutine(ChangeWait());

        yield return new WaitForSeconds(1f);
        character.character_GO.SetActive(true);
        b_sail = false;
    }

    /// <summary>
    /// Where the character lands on the next loaded cell. Values 0 to 3 pick the exit facing that
    /// way (0 left, 1 up, 2 right, 3 down), 1000 takes the first exit found, and other values above
    /// 3 are a tile index. The initial -1 keeps the saved current_node. The value is never reset
    /// after a load.
    /// </summary>
    public int entry_point = -1;

    /// <summary>
    /// Disables the character's BoxCollider while tiles are rebuilt. It then loads the cell file if
    /// one exists and is larger than 8800 bytes; otherwise it asks DataActivity for a fresh copy
    /// and loads once that copy finishes.
    /// </summary>
    public void preloadCell(int id_cell)
    {
        character.gameObject.GetComponent<BoxCollider>().enabled = false;

        b_cell_loading = true;
        FileInfo new_file = new FileInfo(Application.persistentDataPath + "/" + "Cell" + id_cell.ToString() + ".xml");
        if (new_file.Exists == true && new_file.Length > 8800)
        {
            loadCell(id_cell);
            // current_node was either set by the exit match inside defineMap or kept from the
            // save, so this picks the landing node.
            selectedNode = grid[current_node];
            StartCoroutine(waitForLoadCell());
        }
        else
        {
            Debug.Log("entramos a copiar " + id_cell);
            DataActivity.getInstance().copyOneCell(id_cell);
            StartCoroutine(waitForCopyOneCell(id_cell));
        }

    }

    /// <summary>
    /// Waits one frame before moving the character and re-enabling its collider. Clearing
    /// b_cell_loading is what lets ChangeWait continue.
    /// </summary>
    IEnumerator waitForLoadCell()
    {
        yield return new WaitForEndOfFrame();
        character.transform.position = selectedNode.position;
        b_cell_loading = false;
        character.gameObject.GetComponent<BoxCollider>().enabled = true;
    }

    /// <summary>
    /// Waits a frame, then until DataActivity's copying_file goes false, then one more frame. After
    /// that it performs the same load and placement as the direct path in preloadCell.
    /// </summary>
    IEnumerator waitForCopyOneCell(int id_cell)
    {
        yield return new WaitForEndOfFrame();
        while (DataActivity.getInstance().copying_file)
        {
            yield return new WaitForEndOfFrame();
        }
        yield return new WaitForEndOfFrame();
        loadCell(id_cell);
        selectedNode = grid[current_node];
        character.transform.position = selectedNode.position;
        b_cell_loading = false;
        character.gameObject.GetComponent<BoxCollider>().enabled = true;
    }

    /// <summary>
    /// Tears down the old scene, builds the new one, then runs the per-visit side effects. The
    /// first visit to any cell adds 5% experience and sets its cell_N_discovered flag, so the bonus
    /// is paid once per cell.
    /// </summary>
    public void loadCell(int id_cell)
    {
        if (b_edit_mode)
        {
            enableEditMode(true);
        }

        clearScenario(id_cell);
        defineMap(id_cell);

        // Monsters are spawned only for cells whose data marks them as having enemies, and
        // setEnemies filters further.
        if (cell.b_enemy)
        {
            setEnemies();
        }
        
        // Camera reset, climate and temperature updates run after the rebuild so they act on the
        // new cell.
        Visor3DActivity.getInstance().resetCamera();

        MainActivity.getInstance().climate.UpdateClimate();
        if (AppPlayerPrefs.getValue("cell_" + id_cell + "_discovered", AppPlayerPrefs.PARAM_TYPE.INT) == "0")
        {
            Params.increaseExpPercent(0.05f);
            AppPlayerPrefs.recordValue("cell_" + id_cell + "_discovered", "1", AppPlayerPrefs.PARAM_TYPE.INT);
        }

		MainActivity.getInstance().getTemperature();
        // Hint shown on cell 69 when the hammer is at level 2, no rope is carried and cell 81 has
        // not been discovered yet.
        if (id_cell == 69 && AppPlayerPrefs.getValue("HAMMER_LV", AppPlayerPrefs.PARAM_TYPE.INT) == "2" && ItemsActivity.getInstance().getInventoryNumObject("ROPE") == 0 &&  AppPlayerPrefs.getValue("cell_81_discovered", AppPlayerPrefs.PARAM_TYPE.INT) == "0")
        {
            MainActivity.getInstance().TypeTextMessage(Language.Get("no_ropes", "Mun_dialog"), 5);
        }
    }

    /// <summary>
    /// Reads the cell data, picks biome assets, spawns the cell's landmark, and creates one tile
    /// object per index with everything standing on it. It then builds the navigation grid, adds
    /// random forage and animals, and places the character according to entry_point.
    /// </summary>
    private void defineMap(int id_cell)
    {
        // A fresh array on every load; the old tile objects were already destroyed by
        // clearScenario.
        nodes = new GameObject[size * size];
        vegetation_nodes.Clear();
        cell = DataActivity.getInstance().LoadCell(id_cell);

        // A cell whose four outputs are all -1 is treated as unusable data. A clean copy is
        // requested and this pass returns early; waitForCopyOneCell runs the load again once the
        // copy is done.
        if (cell.outputs[0] == -1 && cell.outputs[1] == -1 && cell.outputs[2] == -1 && cell.outputs[3] == -1)
        {
            DataActivity.getInstance().copyOneCell(id_cell);
            StartCoroutine(waitForCopyOneCell(id_cell));
            return;
        }

        // Current Unix time minus the saved last_time_visited. Example: saved at 1000 and loaded
        // at 4600 gives a time_passed of 3600 seconds.
        time_passed = (int)((long)(System.DateTime.UtcNow - new System.DateTime(1970, 1, 1, 0, 0, 0, System.DateTimeKind.Utc)).TotalSeconds - cell.last_time_visited);
        Debug.Log("ID_cell" + id_cell + "  Time from last " + Params.getTime(time_passed));

        // Picks biome assets by the cell's row. Rows 0 and 1 are snow, and row 0 uses the first
        // snow texture. After that, each pair of rows shares one forest set, up to rows 10 and 11,
        // which are desert.
        int region= id_cell / Params.WORLD_SIZE;
        edit_mat.mainTexture = edit_white_texture;
		if(region <2){
			vegetation_prefabs = vegetation_snow_prefabs;
			decoration_prefabs = decoration_snow_prefabs;
			rocks_prefabs = rocks_snow_prefabs;
            if (region == 0)
            {
                tile_mat.mainTexture = snow1_texture;
                tile_big_mat.mainTexture = snow1_texture;
            }
            else
            {
                tile_mat.mainTexture = snow2_texture;
                tile_big_mat.mainTexture = snow2_texture;
            }
			mushroom=null;
            herb_plant = plant_prefabs[3];
            // Snow rows show a blue edit highlight; every other row keeps the white reset made
            // above.
            edit_mat.mainTexture = edit_blue_texture;
		}
        else if (region == 2 || region == 3)
        {
            vegetation_prefabs = vegetation_forest2_prefabs;
            decoration_prefabs = decoration_forest_prefabs;
            rocks_prefabs = rocks_forest_prefabs;
            tile_mat.mainTexture = forest2_texture;
            tile_big_mat.mainTexture = forest2_texture;
            mushroom = mushroom_prefabs[3];
            herb_plant = plant_prefabs[3];
        }
		else if (region == 4 || region == 5)
        {
            vegetation_prefabs = vegetation_forest1_prefabs;
            decoration_prefabs = decoration_forest_prefabs;
            rocks_prefabs = rocks_forest_prefabs;
            tile_mat.mainTexture = forest1_texture;
            tile_big_mat.mainTexture = forest1_texture;
            mushroom =mushroom_prefabs[0];
            herb_plant = plant_prefabs[2];

        }
        else if (region == 6 || region == 7)
        {
            vegetation_prefabs = vegetation_forest3_prefabs;
            decoration_prefabs = decoration_forest_prefabs;
            rocks_prefabs = rocks_forest_prefabs;
            tile_mat.mainTexture = forest3_texture;
            tile_big_mat.mainTexture = forest3_texture;
            mushroom = mushroom_prefabs[2];
            herb_plant = plant_prefabs[1];
        }
        else if (region == 8 || region == 9)
        {
            vegetation_prefabs = vegetation_forest4_prefabs;
            decoration_prefabs = decoration_forest_prefabs;
            rocks_prefabs = rocks_forest_prefabs;
            tile_mat.mainTexture = forest4_texture;
            tile_big_mat.mainTexture = forest4_texture;
            mushroom = mushroom_prefabs[1];
            herb_plant = plant_prefabs[0];
        }
        else if (region == 10 || region == 11)
        {
            vegetation_prefabs = vegetation_desert_prefabs;
            decoration_prefabs = decoration_desert_prefabs;
            rocks_prefabs = rocks_desert_prefabs;
            tile_mat.mainTexture = desert_texture;
            tile_big_mat.mainTexture = desert_texture;
            // Slot 0 of the desert rock set is overwritten on each desert load. It gets the
            // volcanic rock only in cell 127.
            if (current_cell == 127)
            {
                rocks_prefabs[0] = volcanic_rock;
            }
            else
            {
                rocks_prefabs[0] = no_volcanic_rock;
            }
            herb_plant = plant_prefabs[0];
            mushroom = null;
            herb_plant = null;
        }

        // Cells 52, 53, 54 and 41, and cell 71 once quest 82 has started, override the row's biome
        // with the dark set and get no forage.
        if (id_cell == 52||id_cell == 53||id_cell == 54 || id_cell == 41 || (id_cell == 71 && 
            AppPlayerPrefs.getValue("current_quest_82", AppPlayerPrefs.PARAM_TYPE.INT)!= "0")
            )
        {
            vegetation_prefabs = vegetation_dark_prefabs;
            decoration_prefabs = decoration_dark_prefabs;
            rocks_prefabs = rocks_dark_prefabs;
            tile_mat.mainTexture = dark_texture;
            tile_big_mat.mainTexture = dark_texture;
            mushroom = null;
            herb_plant = null;
        }

        // Landmarks are parented to this transform, so clearScenario removes them on the next
        // change. Where enter_block_id is set, it is the tile Update walks the character to when
        // the landmark is tapped. Cell 56 also reports RADAR to the quest system.
        if (cell.id == 56)
        {
            GameObject ship = UnityEngine.Object.Instantiate<GameObject>(TemplatesActivity.getInstance().getTemplateGObyName("Spaceship"));
            ship.transform.SetParent(transform);

            GameObject transporter = UnityEngine.Object.Instantiate<GameObject>(TemplatesActivity.getInstance().getTemplateGObyName("Transporter"));
            transporter.transform.SetParent(transform);


            GameObject radar = UnityEngine.Object.Instantiate<GameObject>(TemplatesActivity.getInstance().getTemplateGObyName("Radar"));
            radar.transform.SetParent(transform);
            QuestActivity.getInstance().CheckCondition("RADAR");
        }
        else if (cell.id == 10)
        {
            GameObject mine = UnityEngine.Object.Instantiate<GameObject>(TemplatesActivity.getInstance().getTemplateGObyName("Mine"));
            mine.transform.SetParent(transform);
            // Mines get a fixed position, rotation and enter tile per cell. Mine_GUI records which
            // mine this cell holds.
            mine.transform.localPosition = new Vector3(-4.95f, 0.2f, 0f);
            mine.transform.localEulerAngles = new Vector3(0f, 270f, 0f);
            mine.GetComponent<LocationController>().enter_block_id = 4;
            MainActivity.getInstance().Mine_GUI.current_mine = 10;
        }
        else if (cell.id == 15)
        {
            GameObject camp = UnityEngine.Object.Instantiate<GameObject>(TemplatesActivity.getInstance().getTemplateGObyName("ANK_camp"));
            camp.transform.SetParent(transform);
            camp.transform.localPosition = new Vector3(-4f, 1.92f, 0f);
            camp.transform.localEulerAngles = new Vector3(0f, 90f, 0f);
            camp.GetComponent<LocationController>().enter_block_id = 20;
        }
        else if (cell.id == 26)
        {
            GameObject mine = UnityEngine.Object.Instantiate<GameObject>(TemplatesActivity.getInstance().getTemplateGObyName("Mine"));
            mine.transform.SetParent(transform);
            mine.transform.localPosition = new Vector3(0.08f, 2.12f, 4.95f);
            mine.transform.localEulerAngles = new Vector3(0f, 180f, 0f);
            mine.GetComponent<LocationController>().enter_block_id = 37;
            MainActivity.getInstance().Mine_GUI.current_mine = 26;
        }
        else if (cell.id == 29)
        {
            GameObject windmill = UnityEngine.Object.Instantiate<GameObject>(TemplatesActivity.getInstance().getTemplateGObyName("Windmill3"));
            windmill.transform.SetParent(transform);
        }
        else if (cell.id == 32)
        {
            GameObject camp = UnityEngine.Object.Instantiate<GameObject>(TemplatesActivity.getInstance().getTemplateGObyName("ANK_camp"));
            camp.transform.SetParent(transform);
            camp.transform.localPosition = new Vector3(-2f, 2.92f, 0f);
            camp.transform.localEulerAngles = new Vector3(0f, 90f, 0f);
            camp.GetComponent<LocationController>().enter_block_id = 28;
        }
        else if (cell.id == 37)
        {
            GameObject ship = UnityEngine.Object.Instantiate<GameObject>(TemplatesActivity.getInstance().getTemplateGObyName("Spaceship_fragment"));
            ship.transform.SetParent(transform);
            ship.transform.localPosition = new Vector3(-8.44f, 1.08f, 3.44f);
            ship.transform.localEulerAngles = new Vector3(0f, 76f, 0f);
            ship.GetComponent<LocationController>().enter_block_id = 7;
        }
        else if (cell.id == 53)
        {
            GameObject ship = UnityEngine.Object.Instantiate<GameObject>(TemplatesActivity.getInstance().getTemplateGObyName("Spaceship_fragment"));
            ship.transform.SetParent(transform);
            ship.transform.localPosition = new Vector3(0.5f, 0.05f, -8.59f);
            ship.GetComponent<LocationController>().enter_block_id = 24;
        }
        else if (cell.id == 58)
        {
            GameObject camp = UnityEngine.Object.Instantiate<GameObject>(TemplatesActivity.getInstance().getTemplateGObyName("ANK_camp"));
            camp.transform.SetParent(transform);

            // Points the tutorial arrow at the camp once quest 58 is at phase 3 or higher, until
            // first_merchant is set.
            if (AppPlayerPrefs.getValue("first_merchant", AppPlayerPrefs.PARAM_TYPE.INT) == "0" &&
                int.Parse(AppPlayerPrefs.getValue("current_quest_58", AppPlayerPrefs.PARAM_TYPE.INT)) >= 3)
            {

                MainActivity.getInstance().ShowTutoArrow(camp.transform.position + new Vector3(0, 2, 0));
            }

        }
        else if (cell.id == 61)
        {
            GameObject camp = UnityEngine.Object.Instantiate<GameObject>(TemplatesActivity.getInstance().getTemplateGObyName("ANK_camp"));
            camp.transform.SetParent(transform);
            camp.transform.localPosition = new Vector3(0f, 0.92f, 0f);
            camp.transform.localEulerAngles = new Vector3(0f, 270f, 0f);
            camp.GetComponent<LocationController>().enter_block_id = 36;
        }
        else if (cell.id == 70)
        {
            // The orb spawns only while quest 71 is under way, the first portal is still off and
            // the player carries no sphere.
            if(int.Parse(AppPlayerPrefs.getValue("current_quest_71_phase", AppPlayerPrefs.PARAM_TYPE.INT))>0 && AppPlayerPrefs.getValue("first_portal_enabled", AppPlayerPrefs.PARAM_TYPE.INT) == "0" &&  ItemsActivity.getInstance().getInventoryNumObject("SPHERE") ==0){
                GameObject orb = UnityEngine.Object.Instantiate<GameObject>(TemplatesActivity.getInstance().getTemplateGObyName("ORB"));
                orb.transform.SetParent(transform);

            }
        }
        else if (cell.id == 71)
        {
            GameObject camp = UnityEngine.Object.Instantiate<GameObject>(TemplatesActivity.getInstance().getTemplateGObyName("ANK_village"));
            camp.transform.SetParent(transform);

            // The well tutorial arrow shows at a fixed point until the well has been used once;
            // characterInteraction sets that flag.
            if(AppPlayerPrefs.getValue("well_first_time", AppPlayerPrefs.PARAM_TYPE.INT) == "0")
            {
                MainActivity.getInstance().ShowTutoArrow(new Vector3(-4, 4.13f, -1.95f));
            }
        }
        else if (cell.id == 75)
        {
            GameObject mine = UnityEngine.Object.Instantiate<GameObject>(TemplatesActivity.getInstance().getTemplateGObyName("Mine"));
            mine.transform.SetParent(transform);
            mine.transform.localPosition = new Vector3(-4.2f, 2.1f, -3f);
            mine.transform.localEulerAngles = new Vector3(0f, 0f, 0f);
            mine.GetComponent<LocationController>().enter_block_id = 20;
            MainActivity.getInstance().Mine_GUI.current_mine = 75;
        }
        else if (cell.id == 85)
        {
            GameObject windmill = UnityEngine.Object.Instantiate<GameObject>(TemplatesActivity.getInstance().getTemplateGObyName("Windmill1"));
            windmill.transform.SetParent(transform);
        }
        else if (cell.id == 87)
        {
            GameObject camp = UnityEngine.Object.Instantiate<GameObject>(TemplatesActivity.getInstance().getTemplateGObyName("ANK_camp_hunter"));
            camp.transform.SetParent(transform);
        }
        else if (cell.id == 82)
        {
            GameObject camp = UnityEngine.Object.Instantiate<GameObject>(TemplatesActivity.getInstance().getTemplateGObyName("ANK_camp_miner"));
            camp.transform.SetParent(transform);
            MainActivity.getInstance().Mine_GUI.current_mine = 82;
        }
        else if (cell.id == 89)
        {
            GameObject ship = UnityEngine.Object.Instantiate<GameObject>(TemplatesActivity.getInstance().getTemplateGObyName("Spaceship_fragment"));
            ship.transform.SetParent(transform);
            ship.transform.localPosition = new Vector3(0.5f, 0.05f, 3.45f);
            ship.GetComponent<LocationController>().enter_block_id = 30;
        }
        else if (cell.id == 95)
        {
            GameObject camp = UnityEngine.Object.Instantiate<GameObject>(TemplatesActivity.getInstance().getTemplateGObyName("ANK_camp"));
            camp.transform.SetParent(transform);
            camp.transform.localPosition = new Vector3(-4f, 0.92f, 2f);
            camp.transform.localEulerAngles = new Vector3(0f, 0f, 0f);
            camp.GetComponent<LocationController>().enter_block_id = 21;
        }
        else if (cell.id == 112)
        {
            GameObject windmill = UnityEngine.Object.Instantiate<GameObject>(TemplatesActivity.getInstance().getTemplateGObyName("Windmill2"));
            windmill.transform.SetParent(transform);
        }
        else if (cell.id == 114)
        {
            GameObject village_farmer = UnityEngine.Object.Instantiate<GameObject>(TemplatesActivity.getInstance().getTemplateGObyName("ANK_village_farmer"));
            village_farmer.transform.SetParent(transform);
        }
        else if (cell.id == 123)
        {
            GameObject temple = UnityEngine.Object.Instantiate<GameObject>(TemplatesActivity.getInstance().getTemplateGObyName("ANK_temple"));
            temple.transform.SetParent(transform);
        }
        else if (cell.id == 125)
        {
            GameObject mine = UnityEngine.Object.Instantiate<GameObject>(TemplatesActivity.getInstance().getTemplateGObyName("Mine"));
            mine.transform.SetParent(transform);
            mine.transform.localPosition = new Vector3(4.08f, 1.1f, 5f);
            mine.transform.localEulerAngles = new Vector3(0f, 180f, 0f);
            mine.GetComponent<LocationController>().enter_block_id = 53;
            MainActivity.getInstance().Mine_GUI.current_mine = 125;
        }
        else if (cell.id == 130)
        {
            GameObject ship = UnityEngine.Object.Instantiate<GameObject>(TemplatesActivity.getInstance().getTemplateGObyName("Spaceship_fragment"));
            ship.transform.SetParent(transform);
            ship.transform.localPosition = new Vector3(-0.4f, -1f, 6.63f);
            ship.transform.localEulerAngles = new Vector3(0f, 187f, 0f);
            ship.GetComponent<LocationController>().enter_block_id = 47;
        }
        else if (cell.id == 139)
        {
            GameObject village_housing = UnityEngine.Object.Instantiate<GameObject>(TemplatesActivity.getInstance().getTemplateGObyName("ANK_camp"));
            village_housing.transform.SetParent(transform);
            village_housing.transform.localPosition = new Vector3(0f, 1.92f, 2f);
            village_housing.transform.localEulerAngles = new Vector3(0f, 90f, 0f);
            village_housing.GetComponent<LocationController>().enter_block_id = 37;
        }

        else if (cell.id == 27)
        {
            GameObject temple = UnityEngine.Object.Instantiate<GameObject>(TemplatesActivity.getInstance().getTemplateGObyName("ANK_temple2"));
            temple.transform.SetParent(transform);
        }
        else if (cell.id == 22)
        {
            GameObject temple = UnityEngine.Object.Instantiate<GameObject>(TemplatesActivity.getInstance().getTemplateGObyName("ANK_temple3"));
            temple.transform.SetParent(transform);
        }
        else if (cell.id == 5)
        {

            GameObject fishers = UnityEngine.Object.Instantiate<GameObject>(TemplatesActivity.getInstance().getTemplateGObyName("ANK_fishers"));
            fishers.transform.SetParent(transform);
        }
        else if (cell.id == 119)
        {
            GameObject fishers = UnityEngine.Object.Instantiate<GameObject>(TemplatesActivity.getInstance().getTemplateGObyName("ANK_fishers2"));
            fishers.transform.SetParent(transform);
        }
        else if (cell.id == 36)
        {
            GameObject fishers = UnityEngine.Object.Instantiate<GameObject>(TemplatesActivity.getInstance().getTemplateGObyName("ANK_fishers3"));
            fishers.transform.SetParent(transform);
        }
        else if (cell.id == 134)
        {
            GameObject fishers = UnityEngine.Object.Instantiate<GameObject>(TemplatesActivity.getInstance().getTemplateGObyName("ANK_fishers4"));
            fishers.transform.SetParent(transform);
        }
        else if (cell.id == 127)
        {
            GameObject volcano = UnityEngine.Object.Instantiate<GameObject>(TemplatesActivity.getInstance().getTemplateGObyName("Volcano"));
            volcano.transform.SetParent(transform);
        }
        else if (cell.id == 33 || cell.id == 97)
        {
            GameObject altar = UnityEngine.Object.Instantiate<GameObject>(TemplatesActivity.getInstance().getTemplateGObyName("Altar"));
            altar.transform.SetParent(transform);

            // Only cell 97 moves the altar and gives it an enter tile; cell 33 keeps the
            // template's placement.
            if (cell.id == 97)
            {
                altar.transform.localPosition = new Vector3(-4.98f, 11.5f, -4.31f);
                altar.GetComponent<LocationController>().enter_block_id = 29;
            }
        }
        else if (cell.id == 1 || cell.id == 19 || cell.id == 105 || cell.id == 42 || cell.id == 84 || cell.id == 121 || cell.id == 64)
        {
            GameObject runas = UnityEngine.Object.Instantiate<GameObject>(TemplatesActivity.getInstance().getTemplateGObyName("ANK_runes"));
            runas.transform.SetParent(transform);
            // Runes already stored as type 1 for this cell are switched to their updated state at
            // spawn.
            if(AppPlayerPrefs.getValue("runes_"+ cell.id + "_type", AppPlayerPrefs.PARAM_TYPE.INT)=="1")
            {
                runas.GetComponent<LocationController>().UpdateRunes();
            }

            if (cell.id == 105)
            {
                runas.transform.localPosition = new Vector3(1.64f, 1.5f, 1f);
                runas.transform.localEulerAngles = new Vector3(0f, -90f, 0f);
                runas.GetComponent<LocationController>().enter_block_id = 37;
            }
            else if (cell.id == 42)
            {
                runas.transform.localPosition = new Vector3(-0.73f, 1.5f, 3.5f);
                runas.transform.localEulerAngles = new Vector3(0f, 180f, 0f);
                runas.GetComponent<LocationController>().enter_block_id = 29;
            }
            else if (cell.id == 84)
            {
                runas.transform.localPosition = new Vector3(5.73f, 2.42f, -7.16f);
                runas.transform.localEulerAngles = new Vector3(0f, 270f, 0f);
                runas.GetComponent<LocationController>().enter_block_id = 48; 
            }
            else if (cell.id == 121)
            {
                runas.transform.localPosition = new Vector3(-1f, 3.46f, 1.22f);
                runas.transform.localEulerAngles = new Vector3(0f, 180f, 0f);
                runas.GetComponent<LocationController>().enter_block_id = 28;
            }
            else if (cell.id == 1)
            {
                runas.transform.localPosition = new Vector3(1f, -0.5f, 0.44f);
                runas.transform.localEulerAngles = new Vector3(0f, 0f, 0f);
                runas.GetComponent<LocationController>().enter_block_id = 37;
            }
            else if (cell.id == 19)
            {
                runas.transform.localPosition = new Vector3(1.41f, 2.42f, -3.28f);
                runas.transform.localEulerAngles = new Vector3(0f, 270f, 0f);
                runas.GetComponent<LocationController>().enter_block_id = 35;
            }
            else if (cell.id == 64)
            {
                runas.transform.localPosition = new Vector3(3.12f, 1.5f, 5.58f);
                runas.transform.localEulerAngles = new Vector3(0f, 180f, 0f);
                runas.GetComponent<LocationController>().enter_block_id = 54;
            }
        }

        

        // Places each tile: x comes from the row (i / SIZE) and z from the column (i % SIZE), two
        // units apart and shifted by SIZE. Example: i = SIZE + 2 gives x = 2 - SIZE and z = 4 -
        // SIZE. The y value is the stored height.
        for (int i = 0; i < cell.h.Length; i++)
        {
            GameObject node=null;

            if (cell.h[i] != -1)
            {
                if (!cell.isWaterBlock(i))
                {
                    // Codes 9 to 16 are bridges. Their tiles use the empty prefab, and the bridge
                    // model is added by enableStructure further down.
                    if (cell.structure[i] < 9 || cell.structure[i] > 16)
                    {
                        node = UnityEngine.Object.Instantiate<GameObject>(block_prefab);
                        node.transform.SetParent(transform);
                        node.transform.position = new Vector3((float)(i / cell.SIZE) * 2 - cell.SIZE, cell.h[i], (float)(i % cell.SIZE) * 2 - cell.SIZE);
                        node.GetComponent<BlockController>().id = i;
                        node.GetComponent<BlockController>().setHeightTile();
                    }
                    else
                    {
                        node = UnityEngine.Object.Instantiate<GameObject>(empty_block_prefab);
                        node.transform.SetParent(transform);
                        node.transform.position = new Vector3((float)(i / cell.SIZE) * 2 - cell.SIZE, cell.h[i], (float)(i % cell.SIZE) * 2 - cell.SIZE);
                        node.GetComponent<BlockController>().id = i;

                    }
                }
                else
                {
                    // Water tiles are placed 0.2 below their water level rather than at the
                    // terrain height.
                    node = UnityEngine.Object.Instantiate<GameObject>(block_water_prefab);
                    node.transform.SetParent(transform);
                    node.transform.position = new Vector3((float)(i / cell.SIZE) * 2 - cell.SIZE, cell.water_level[i]-0.2f, (float)(i % cell.SIZE) * 2 - cell.SIZE);
                    node.GetComponent<BlockController>().id = i;

                }

            }
            else
            {
                // Void tiles (height -1) still get an empty block, so every index has a node and a
                // BlockController.
                node = UnityEngine.Object.Instantiate<GameObject>(empty_block_prefab);
                node.transform.SetParent(transform);
                node.transform.position = new Vector3((float)(i / cell.SIZE) * 2 - cell.SIZE, cell.h[i], (float)(i % cell.SIZE) * 2 - cell.SIZE);
                node.GetComponent<BlockController>().id = i;
            }

            if (cell.structure[i] != -1)
            {
                node.GetComponent<BlockController>().enableStructure(cell.structure[i]);
                // A bridge over water sits on a node placed at water_level - 0.2, so it is lifted
                // by h - water_level + 0.2 to reach deck height h. Example: h 2 and water level 1
                // put the node at 0.8, and the bridge is lifted 1.2 to reach 2.
                if (cell.isWaterBlock(i) && cell.structure[i] > 8 && cell.structure[i] < 17)
                {
                    Debug.Log("Height "+cell.h[i]+" Water level "+cell.water_level[i]);
                    node.GetComponent<BlockController>().new_structure.transform.localPosition += new Vector3(0, cell.h[i] - cell.water_level[i]+0.2f, 0);
                }
            }

            // Decorations, fields and crops are only placed on land tiles that have a height.
            if (cell.decoration[i] != -1 && cell.h[i] != -1 && !cell.isWaterBlock(i))
            {
                GameObject decoration = UnityEngine.Object.Instantiate<GameObject>(decoration_prefabs[cell.decoration[i]]);
                decoration.transform.SetParent(node.transform);
                decoration.transform.localPosition = Vector3.zero;
                decoration.transform.Rotate(new Vector3(0, UnityEngine.Random.Range(0, 4) * 90, 0));

            }

            if (cell.harvest[i] != -1 && cell.h[i] != -1 && !cell.isWaterBlock(i))
            {
                
                // Harvest code 0 is a tilled field with nothing planted; a code above 0 is a crop.
                // A crop's timer advances by the time spent away before the block shows its stage.
                if (cell.harvest[i] != 0)
                {
                    cell.harvest_time[i] += time_passed;
                    node.GetComponent<BlockController>().enableHarvest(cell.harvest[i], cell.harvest_time[i]);
                }
                node.GetComponent<BlockController>().enableCultivate();
            }

            SetVegetation(node.transform, i);

            SetRocks(node.transform, i);

            // On exits, direction 0 to 3 names the marker left, up, right or down, moves it one
            // unit that way and adds the compass letter W, N, E or S above the tile.
            if (cell.checkOutput(i))
            {
                GameObject output = UnityEngine.Object.Instantiate<GameObject>(output_GO);
                output.transform.SetParent(node.transform);
                output.transform.localPosition = new Vector3(0, 0.25f, 0);


                int direction = cell.getOutPutDirection(i);

                if (direction == 0)
                {
                    output.name = "left";
                    output.transform.localEulerAngles = new Vector3(90, 0, 0);
                    output.transform.position -= transform.right;

                    //W
                    GameObject W = UnityEngine.Object.Instantiate<GameObject>(letter_W_GO);
                    W.transform.SetParent(node.transform);
                    W.transform.localPosition = new Vector3(-1, 0.65f, 0);
                }
                else if (direction == 1)
                {
                    output.name = "up";
                    output.transform.localEulerAngles = new Vector3(90, 90, 0);
                    output.transform.position += transform.forward;

                    //N
                    GameObject N = UnityEngine.Object.Instantiate<GameObject>(letter_N_GO);
                    N.transform.SetParent(node.transform);
                    N.transform.localPosition = new Vector3(0, 0.65f, 1);
                }
                else if (direction == 2)
                {
                    output.name = "right";
                    output.transform.localEulerAngles = new Vector3(90, 180, 0);
                    output.transform.position += transform.right;

                    //E
                    GameObject E = UnityEngine.Object.Instantiate<GameObject>(letter_E_GO);
                    E.transform.SetParent(node.transform);
                    E.transform.localPosition = new Vector3(1, 0.65f, 0);
                }
                else
                {
                    output.name = "down";
                    output.transform.localEulerAngles = new Vector3(90, -90, 0);
                    output.transform.position -= transform.forward;

                    //S
                    GameObject S = UnityEngine.Object.Instantiate<GameObject>(letter_S_GO);
                    S.transform.SetParent(node.transform);
                    S.transform.localPosition = new Vector3(0, 0.65f, -1);
                }

                output.GetComponent<ExitController>().direction = output.name;
                output.GetComponent<ExitController>().cell_id = i;
                // When arriving from a neighbouring cell, the exit whose direction matches
                // entry_point becomes the landing tile and is saved as current_node.
                if (entry_point == direction && entry_point < 4)
                {
                    character.transform.position = node.transform.position;
                    selectedNode = grid[i];
                    current_node = i;
                    AppPlayerPrefs.recordValue("current_node", current_node.ToString(), AppPlayerPrefs.PARAM_TYPE.INT);
                }

                // For entry_point 1000 the first exit in index order wins, and entry_point becomes
                // its direction. Later exits with the same direction are then matched by the check
                // above.
                if (entry_point == 1000 && cell.checkOutput(i))
                {
                    entry_point = cell.getOutPutDirection(i);
                    character.transform.position = node.transform.position;
                    selectedNode = grid[i];
                    current_node = i;
                    AppPlayerPrefs.recordValue("current_node", current_node.ToString(), AppPlayerPrefs.PARAM_TYPE.INT);
                }
            }

            // The object is stored at its index and named Tile N. Update, OnGridChanged and
            // UpdateMarked find tiles by parsing or building that name.
            nodes[i] = node;
            

            if (node != null)
            {
                node.name = "Tile " + i.ToString();
            }
            else
            {
                nodes[i] = null;
            }
        }

        // CreateGrid builds the MapNavKit grid from the tile objects. This class's OnGridChanged
        // override, further down, recomputes links and invalid nodes.
        CreateGrid(nodes, size);

        // Water nodes take the terrain height in the grid rather than the lowered position of
        // their object, so pathing and height comparisons follow cell.h.
        for (int i = 0; i < nodes.Length; i++)
        {
            if (cell.isWaterBlock(i))
            {

                grid[i].localPosition = new Vector3(grid[i].localPosition.x, cell.h[i], grid[i].localPosition.z);
            }
        }

  
        SetWaterfalls();

        // Animals and birds are placed one frame later by WaitForSetAnimals.
        StartCoroutine(WaitForSetAnimals());

        // Random forage appears only in cells the map GUI does not mark as inhabited. Each spawn
        // uses getValidNode and is skipped if ten random picks find no free tile.
        if (!MainActivity.getInstance().Map_GUI.isHabited(current_cell))
        {
            // Mushrooms appear when a random value up to cell.water exceeds 0.3 and a 1 in 4 roll
            // succeeds, or, while it rains, on a 1 in 2 roll. They never appear in biomes without
            // a mushroom prefab.
            if ((UnityEngine.Random.Range(0, cell.water)>0.3f && mushroom!=null && UnityEngine.Random.Range(0, 4) == 0) || (MainActivity.getInstance().climate.b_rain && UnityEngine.Random.Range(0, 2) == 0 && mushroom != null))
            {
                MapNavNode node = getValidNode();
                if (node != null)
                {
                    GameObject mush = UnityEngine.Object.Instantiate<GameObject>(mushroom);
                    mush.transform.SetParent(nodes[node.idx].transform);
                    mush.transform.localPosition = Vector3.zero;
                    mush.transform.Rotate(new Vector3(0, UnityEngine.Random.Range(0, 4) * 90, 0));
                    mush.name = "Mushroom";
                }
            }

            // Herbs need a random value up to cell.lushness above 0.3 and a 1 in 3 roll. When that
            // fails, a random flower appears instead on a 1 in 5 chance.
            if ((UnityEngine.Random.Range(0, cell.lushness) > 0.3f && herb_plant != null && UnityEngine.Random.Range(0, 3) == 0))
            {
                MapNavNode node = getValidNode();
                if (node != null)
                {
                    GameObject herb = UnityEngine.Object.Instantiate<GameObject>(herb_plant);
                    herb.transform.SetParent(nodes[node.idx].transform);
                    herb.transform.localPosition = Vector3.zero;
                    herb.transform.Rotate(new Vector3(0, UnityEngine.Random.Range(0, 4) * 90, 0));
                    herb.name = "Herb";
                }
            }
            else if ((UnityEngine.Random.Range(0,5)==0))
            {
                MapNavNode node = getValidNode();
                if (node != null)
                {
                    GameObject flower = UnityEngine.Object.Instantiate<GameObject>(flower_prefabs[UnityEngine.Random.Range(0, flower_prefabs.Length)]);
                    flower.transform.SetParent(nodes[node.idx].transform);
                    flower.transform.localPosition = Vector3.zero;
                    flower.name = "Flower";
                }
            }

            // Frogs have a 1 in 3 chance, and only in cells 50, 77 and 43.
            if (current_cell == 50 || current_cell == 77 || current_cell == 43)
            {
                if (UnityEngine.Random.Range(0, 3) == 0)
                {
                    MapNavNode node = getValidNode();
                    if (node != null)
                    {
                        GameObject frog_obj = UnityEngine.Object.Instantiate<GameObject>(frog);
                        frog_obj.transform.SetParent(nodes[node.idx].transform);
                        frog_obj.transform.localPosition = Vector3.zero;
                        frog_obj.name = "Frog";
                    }

                }
            }
        }
       

        if (entry_point >= 0 && entry_point <= 3)
        {
            // For 0 to 3, the landing exit is taken again from the newly built grid, using the
            // cell's output index for that direction.
            selectedNode = grid[cell.outputs[entry_point]];
        }
        else if (entry_point > 3)
        {
            // Any other value above 3 is a tile index: the character is moved there and the node
            // is saved.
            character.transform.position = nodes[entry_point].transform.position;
            selectedNode = grid[entry_point];
            current_node = entry_point;
            AppPlayerPrefs.recordValue("current_node", current_node.ToString(), AppPlayerPrefs.PARAM_TYPE.INT);
        }
        // Night fear and quest checks run after placement, so they see the new cell and position.
        MainActivity.getInstance().UpdateNightAfraid();
        QuestActivity.getInstance().CheckQuest(current_cell, true, false);
        QuestActivity.getInstance().CheckLocationCondition();
        QuestActivity.getInstance().checkQuestEnemies();
    }

    /// <summary>
    /// Linear search of the cell's outputs; returns true when id_node is one of them.
    /// </summary>
    public bool isOutput(int id_node)
    {
        for (int i = 0; i < cell.outputs.Length; i++)
        {
            if (id_node == cell.outputs[i])
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Makes up to 101 getValidNode calls, each sampling up to 10 random tiles. If all fail it
    /// returns tile 0, so callers always receive an index.
    /// </summary>
    public int getRandomNodeId()
    {
        MapNavNode node = getValidNode();

        for (int i = 0; node == null && i < 100; i++, node = getValidNode()) { }
        if (node == null) return 0;
        else return node.idx;
    }

    /// <summary>
    /// A rock code packs model and facing: code / 4 picks the prefab and code % 4 the quarter-turn.
    /// Example: code 6 gives prefab 1 turned 180 degrees. Chopping lowers the code by 4, stepping
    /// down one prefab with the same turn.
    /// </summary>
    public void SetRocks(Transform node, int id)
    {
        if (cell.rocks[id] != -1)
        {
            GameObject rocks = UnityEngine.Object.Instantiate<GameObject>(rocks_prefabs[cell.rocks[id] / 4]);
            rocks.transform.SetParent(node);
            rocks.transform.localPosition = Vector3.zero;
            rocks.transform.Rotate(new Vector3(0, (cell.rocks[id] % 4) * 90, 0));
            rocks.name = "Rocks";
        }
    }

    /// <summary>
    /// Counts tiles whose structure code maps to the requested type. Fences are counted per side:
    /// the code is read as digits, and each of digits 1 to 4 equal to 1 is one built side, so 10110
    /// counts 2.
    /// </summary>
    public int getNumStructures(Params.Structure structure)
    {
        int num_structures = 0;
        for (int i = 0; i < cell.structure.Length; i++)
        {
            if (Params.getStructureType(cell.structure[i]) == structure)
            {
                if(structure ==Params.Structure.FENCE){
                    string structure_str = cell.structure[i].ToString();
                    if (structure_str[1] == '1')
                    {
                        num_structures++;
                    }
                    if (structure_str[2] == '1')
                    {
                        num_structures++;
                    }
                    if (structure_str[3] == '1')
                    {
                        num_structures++;
                    }
                    if (structure_str[4] == '1')
                    {
                        num_structures++;
                    }
                }else{
                    num_structures++;
                }

            }
        }
        return num_structures;
    }

    /// <summary>
    /// Counts tiles with any harvest code of 0 or more, so empty tilled fields and planted ones
    /// both count.
    /// </summary>
    public int getNumFields()
    {
        int num_fields = 0;
        for (int i = 0; i < cell.harvest.Length; i++)
        {
            if (cell.harvest[i] > -1)
            {
                num_fields++;
            }
        }
        return num_fields;
    }

   

    /// <summary>
    /// Codes 0 to 11 are trees: code / 4 picks the prefab and code % 4 the quarter-turn, so code 9
    /// gives prefab 2 turned 90 degrees. Codes 12 and up index the same array at code - 12,
    /// unrotated, and are named Flower. With b_anim the model grows from half to full size over 0.6
    /// s.
    /// </summary>
    public void SetVegetation(Transform node, int id, bool b_anim=false)
    {
        if (cell.vegetation[id] != -1)
        {
            GameObject vegetation;
            if (cell.vegetation[id] < 12)
            {
                vegetation = UnityEngine.Object.Instantiate<GameObject>(vegetation_prefabs[cell.vegetation[id] / 4]);
                vegetation.transform.SetParent(node);
                vegetation.transform.localPosition = Vector3.zero;
                vegetation.transform.Rotate(new Vector3(0, (cell.vegetation[id] % 4) * 90, 0));
                vegetation.name = "Vegetation";
            }
            else
            {
                vegetation = UnityEngine.Object.Instantiate<GameObject>(vegetation_prefabs[cell.vegetation[id] - 12]);
                vegetation.transform.SetParent(node);
                vegetation.transform.localPosition = Vector3.zero;
                vegetation.name = "Flower";
            }
            if (b_anim)
            {
                vegetation.transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
                LeanTween.scale(vegetation, new Vector3(1f, 1f, 1f), 0.6f).setEase(LeanTweenType.easeSpring);
            }
        }
    }

    /// <summary>
    /// Runs a frame after defineMap has built the tiles and grid. Birds appear on a 1 in 5 roll by
    /// day, without rain, in rows 2 to 8, and then a 1 in 3 roll drops a feather on a free tile.
    /// After that, each saved animal of this cell is spawned under animals_parent.
    /// </summary>
    IEnumerator WaitForSetAnimals()
    {
        yield return new WaitForEndOfFrame();
        List<Animal> animals = new List<Animal>();
        animals = AnimalActivity.getInstance().getAnimals(cell.id);

        int region= current_cell / Params.WORLD_SIZE;

        if(UnityEngine.Random.Range(0, 5)==0 && MainActivity.getInstance().climate.b_day && !MainActivity.getInstance().climate.b_rain && region>1 && region<9){
            b_birds=true;
            if(UnityEngine.Random.Range(0, 3)==0){
                MapNavNode nodes_aux2 = getValidNode();
                if (nodes_aux2 != null)
                {
                    GameObject feather = UnityEngine.Object.Instantiate<GameObject>(TemplatesActivity.getInstance().getTemplateGObyName("Feather"));
                    feather.transform.SetParent(nodes[nodes_aux2.idx].transform);
                    feather.transform.localPosition = new Vector3(0, .65f, 0);
                    feather.transform.Rotate(new Vector3(0, 0, 0));
                    feather.name = "Feather";
                }
            }
        }else{
            b_birds=false;
        }
        birds.SetActive(b_birds);
        
        for (int i = 0; i < animals.Count; i++)
        {
            // The animal's type enum value is the index into animals_prefabs.
            GameObject animal = UnityEngine.Object.Instantiate<GameObject>(animals_prefabs[(int)animals[i].type]);
            animal.transform.SetParent(animals_parent);
	
            int last_block = animals[i].last_block;
            if (last_block == -1)
            {
                MapNavNode node = getValidNode();
                // An animal with no saved tile gets a random free one, with up to 11 attempts, and
                // is left out if all fail. The tile is written back into the Animal so it keeps the
                // same place next time.
                for (int j = 0; node == null && j < 10; j++)
                {
                    node = getValidNode();
                }
                if (node == null)
                {
                    Destroy(animal);
                    continue;
                }
                last_block = node.idx;
            }
            animals[i].last_block = last_block;

            animal.transform.localPosition = nodes[last_block].transform.position;
            // The controller gets the tile and the shared Animal record, so movement changes can
            // update last_block on the same object.
            animal.GetComponent<AnimalController>().current_block_id = last_block;
            animal.GetComponent<AnimalController>().animal_ref = animals[i];
        }
    }

    /// <summary>
    /// For each water tile and each of its four sides, a waterfall shows when the neighbour is void
    /// or is water at a lower level. The outer row and column checks keep neighbours inside the
    /// grid and stop left and right from wrapping between rows.
    /// </summary>
    public void SetWaterfalls()
    {
        for (int i = 0; i < cell.h.Length; i++)
        {
            if (cell.isWaterBlock(i))
            {
                
                //set waterfall 1 left
                if (i % Params.CELL_SIZE!= 0)
                {
                    // && binds tighter than ||, so this reads as (neighbour in range and void) or
                    // (both water and neighbour lower). The same shape repeats for the other three
                    // sides.
                    if (i-1 >= 0 && cell.h[i - 1] == -1 || cell.isWaterBlock(i - 1) && cell.isWaterBlock(i) && cell.water_level[i - 1]<cell.water_level[i])
                    {
                        nodes[i].GetComponent<BlockController>().waterfall1.SetActive(true);
                    }
                }



                //set waterfall 3 right
                if ((i + 1) % Params.CELL_SIZE != 0)
                {
                    if (i+1 < Params.CELL_SIZE*Params.CELL_SIZE && cell.h[i + 1] == -1 || cell.isWaterBlock(i + 1) && cell.isWaterBlock(i) && cell.water_level[i + 1] < cell.water_level[i])
                    {
                        nodes[i].GetComponent<BlockController>().waterfall3.SetActive(true);
                    }
                }
    

                //set waterfall 4 up
                if ((i / Params.CELL_SIZE) != 0)
                {
                    if (i- Params.CELL_SIZE >= 0 && cell.h[i - Params.CELL_SIZE] == -1 || cell.isWaterBlock(i - Params.CELL_SIZE) && cell.isWaterBlock(i) && cell.water_level[i - Params.CELL_SIZE] < cell.water_level[i])
                    {
                        nodes[i].GetComponent<BlockController>().waterfall4.SetActive(true);
                    }
                }


                //set waterfall 2 down
                if ((i / Params.CELL_SIZE) != (Params.CELL_SIZE-1))
                {
                    if (i + Params.CELL_SIZE < Params.CELL_SIZE*Params.CELL_SIZE && cell.h[i + Params.CELL_SIZE] == -1 || cell.isWaterBlock(i + Params.CELL_SIZE) && cell.isWaterBlock(i) && cell.water_level[i + Params.CELL_SIZE] < cell.water_level[i])
                    {
                        nodes[i].GetComponent<BlockController>().waterfall2.SetActive(true);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Spawns up to three monster groups on free tiles, typed by the cell's row. Cells that
    /// MonsterActivity reports as safe get none, and cell 57 gets none until quest 58 reaches phase
    /// 4.
    /// </summary>
    public void setEnemies()
    {
        if (!MonsterActivity.getInstance().checkSafeCell(current_cell))
        {
            
            if (current_cell == 57 && int.Parse(AppPlayerPrefs.getValue("current_quest_58", AppPlayerPrefs.PARAM_TYPE.INT)) < 4)
            {
                return;
            }

            Params.region enemy_region = Params.region.FOREST;

			// Rows map to enemy regions: 0 ice, 1 snow mountain, 2-3 dark forest, 4-5 forest, 6-7
			// yellow forest, 8-9 plains, 10-11 desert. Any other row keeps forest.
			int region=cell.id / Params.WORLD_SIZE;

			if (region == 0)
			{
				enemy_region = Params.region.ICE;
            }
            else if(region ==1){
                enemy_region = Params.region.SNOW_MOUNTAIN;
            }
            else if (region == 2 || region == 3)
            {
                enemy_region = Params.region.DARK_FOREST;
            }
			else if (region == 4 || region == 5)
			{
				enemy_region = Params.region.FOREST;
			}
			else if (region == 6 || region == 7)
			{
				enemy_region = Params.region.YELLOW_FOREST;
			}
			else if (region == 8 || region == 9)
			{
				enemy_region = Params.region.PLAINS;
			}
			else if (region == 10 || region == 11)
			{
				enemy_region = Params.region.DESERT;
			} 

            MapNavNode nodes_aux = getValidNode();
            List<int> vector_nodes = new List<int>();

            // The first group needs a free tile, except in cells 37, 89, 130 and 53 while their
            // boss is undefeated. There, tile 36 is used when no random tile is found.
            if (nodes_aux != null || (current_cell == 37 && AppPlayerPrefs.getValue("boss3_defeat", AppPlayerPrefs.PARAM_TYPE.INT) == "0") || 
                (current_cell == 89 && AppPlayerPrefs.getValue("boss1_defeat", AppPlayerPrefs.PARAM_TYPE.INT) == "0") || (current_cell == 130 && AppPlayerPrefs.getValue("boss2_defeat", AppPlayerPrefs.PARAM_TYPE.INT) == "0") 
                    ||(current_cell == 53 && AppPlayerPrefs.getValue("boss4_defeat", AppPlayerPrefs.PARAM_TYPE.INT) == "0")
                )
            {
                if (nodes_aux == null)
                {
                    nodes_aux = grid[36];
                }
                vector_nodes.Add(nodes_aux.idx);
                combat_manager.setEnemies(enemy_region, nodes_aux.position + new Vector3(0, 0.1f, 0), nodes_aux.idx);
            }

            // From level 10 a second group has a 1 in 2 chance, and from level 20 a third. Neither
            // spawns in the four boss cells, and vector_nodes keeps them off an already used tile.
            int level = ItemsActivity.getInstance().getStatusParam("LEVEL");
            if (level >= 10 && UnityEngine.Random.Range(0, 2) == 0 && current_cell != 37 && current_cell != 89 && current_cell != 130 && current_cell != 53)
            {
                nodes_aux = getValidNode();
                if (nodes_aux != null && !vector_nodes.Contains(nodes_aux.idx))
                {
                    vector_nodes.Add(nodes_aux.idx);
                    combat_manager.setEnemies(enemy_region, nodes_aux.position + new Vector3(0, 0.1f, 0), nodes_aux.idx);
                }
            }
            if (level >= 20 && UnityEngine.Random.Range(0, 2) == 0 && current_cell != 37 && current_cell != 89 && current_cell != 130 && current_cell != 53)
            {
                nodes_aux = getValidNode();
                if (nodes_aux != null && !vector_nodes.Contains(nodes_aux.idx))
                {
                    combat_manager.setEnemies(enemy_region, nodes_aux.position + new Vector3(0, 0.1f, 0), nodes_aux.idx);
                }
            }
        }
    }

    /// <summary>
    /// Samples up to 10 random grid nodes. It returns the first one that has a height, no
    /// vegetation, rock, structure or water, is not an exit and is not the character's tile. If all
    /// 10 miss it returns null, so callers that must succeed retry.
    /// </summary>
    public MapNavNode getValidNode()
    {
        bool b_valid = false;
        for (int j = 10; !b_valid && j > 0; j--)
        {
            MapNavNode nav_node = grid[UnityEngine.Random.Range(0, grid.Length)];
            if (nav_node.h != -1 && cell.vegetation[nav_node.idx] == -1 && cell.rocks[nav_node.idx] == -1 && cell.structure[nav_node.idx] == -1 && cell.water_level[nav_node.idx] == -1 && !cell.checkOutput(nav_node.idx) && nav_node.idx != current_node)
            {
                b_valid = true;
                return nav_node;
            }
        }
        return null;
    }

    /// <summary>
    /// Empties the scene before a new cell is built. Unity's Destroy takes effect at the end of the
    /// frame, so destroying children while iterating their transforms does not disturb the loop.
    /// </summary>
    private void clearScenario(int next_id_cell)
    {
        foreach (Transform node in transform)
        {
            // The child named Dest_point is kept across cells.
            if (node.name != "Dest_point")
            {
                Destroy(node.gameObject);
            }
        }

        foreach (Transform enemy in combat_manager.enemies_parent)
        {
            Destroy(enemy.gameObject);
        }

        // Animals following the character are kept and given the next cell id through
        // SavePosition. Every other child of animals_parent, including non-animals, is destroyed.
        foreach (Transform animal in animals_parent)
        {
            if (animal.GetComponent<AnimalController>())
            {
                if (animal.GetComponent<AnimalController>().animal_action != AnimalController.action.FOLLOW)
                {
                    Destroy(animal.gameObject);
                }
                else
                {
                    animal.GetComponent<AnimalController>().SavePosition(next_id_cell);
                }
            }
            else
            {
                Destroy(animal.gameObject);
            }
        }
    }

    /// <summary>
    /// Ends movement. If a path marker is closer to the character than the selected tile,
    /// selectedNode and current_node snap to the closest such marker, whose node index is parsed
    /// from its Marker N name. Then the markers and destination are cleared, and the idle animation
    /// plays unless the character is blocked.
    /// </summary>
    public void stopCharacter()
    {
        if(markers.Count >= 1){
            float min_distance = Vector3.Distance(character.transform.position, nodes[selectedNode.idx].transform.position);
            for(int i=0;i<markers.Count;i++){
                if(Vector3.Distance(character.transform.position, markers[i].transform.position)< min_distance){
                    Debug.Log("Position correction!");
                    string markText = markers[i].name.Replace("Marker ", string.Empty);
                    selectedNode = grid[int.Parse(markText)];
                    current_node = selectedNode.idx;
                    min_distance =Vector3.Distance(character.transform.position, nodes[selectedNode.idx].transform.position);
                }
            }
        }
        markers.Clear();
        dest_point_signal.SetActive(false);
        if (!character.IsBlocked())
        {
            character.anim.CrossFade("Idle4");
        }
        character.dest_point = null;
    }

    /// <summary>
    /// Leaves shovel and build modes. It stops the character, resets the zoom to 40 when zoom is
    /// enabled, removes every highlight and hides the fence side picker on the current tile.
    /// </summary>
    public void disableModes()
    {
        
        stopCharacter();
        b_edit_mode = false;
        b_structure_mode = false;
        if (Visor3DActivity.getInstance().b_zoom_enable)
        {
            Visor3DActivity.getInstance().desiredDistance = 40;
        }
        clearEditNodes();
        if (nodes[selectedNode.idx].GetComponent<BlockController>().editBlock_GO != null)
        {
            nodes[selectedNode.idx].GetComponent<BlockController>().editBlock_GO.SetActive(false);
        }

    }

    /// <summary>
    /// Enters shovel mode. _b_up selects raising (true) or lowering (false), which ShowEditNodes
    /// and WaitEndDig both read from b_up. disableModes runs first, so no old highlights remain.
    /// </summary>
    public void enableEditMode(bool _b_up = true)
    {
        disableModes();
        b_up = _b_up;
        ShowEditNodes();
        b_edit_mode = true;
        Visor3DActivity.getInstance().desiredDistance = 20;


    }

    /// <summary>
    /// Maps the chosen build to a structure_type string and shows where it can go. Well and table
    /// share the campfire placement rule.
    /// </summary>
    public void enableStructureMode(Params.Structure structure)
    {
        disableModes();
        string _structure_type = string.Empty;
        if (structure == Params.Structure.WOOD_BRIDGE || structure == Params.Structure.STONE_BRIDGE)
        {
            _structure_type = "bridge";
        }
        else if (structure == Params.Structure.WOOD_STAIRS || structure == Params.Structure.STONE_STAIRS)
        {
            _structure_type = "stairs";
        }
        else if (structure == Params.Structure.CAMPFIRE)
        {
            _structure_type = "campfire";
        }
        else if (structure == Params.Structure.WELL)
        {
            _structure_type = "well";
        }
        else if (structure == Params.Structure.TABLE)
        {
            _structure_type = "table";
        }
        else if (structure == Params.Structure.FENCE)
        {
            _structure_type = "fence";
        }


        structure_type = _structure_type;

        if (_structure_type == "stairs")
        {
            showStairsNodes();

        }
        else if (_structure_type == "bridge")
        {
            showBridgeNodes();
        }
        else if (_structure_type == "campfire")
        {
            showCampfireNodes();
        }
        else if (_structure_type == "well")
        {
            showCampfireNodes();
        }
        else if (_structure_type == "table")
        {
            showCampfireNodes();
        }
        else if (_structure_type == "fence")
        {
            showFenceNodes();
        }

        b_structure_mode = true;
        Visor3DActivity.getInstance().desiredDistance = 20;
    }

    /// <summary>
    /// Turns off the fence side picker on the current tile and every highlight listed in
    /// edit_id_nodes, then empties the list. Each show method starts with this, so only its own
    /// highlights remain visible.
    /// </summary>
    private void clearEditNodes()
    {

        nodes[selectedNode.idx].GetComponent<BlockController>().disableEditBlock();
        for (int i = 0; i < edit_id_nodes.Count; i++)
        {
            if (nodes[edit_id_nodes[i]].GetComponent<BlockController>())
            {
                nodes[edit_id_nodes[i]].GetComponent<BlockController>().disableEdit();
            }
        }
        edit_id_nodes.Clear();
    }

    /// <summary>
    /// Ids of the tiles currently highlighted. Show methods add to it, and several report "no
    /// build" through NoBuildCoroutine when it stays empty.
    /// </summary>
    private List<int> edit_id_nodes = new List<int>();

    /// <summary>
    /// Shovel direction: true raises tiles, false lowers them.
    /// </summary>
    bool b_up = true;


    /// <summary>
    /// Highlights the tiles the shovel may change: the current one and its four neighbours. Heights
    /// stay within 0 to 4, a neighbour must be within one level, raising is offered only on
    /// neighbours not above the current tile, and lowering only on neighbours not below it.
    /// Example: standing at 2 and raising, a neighbour at 1 is offered but one at 3 is not.
    /// </summary>
    private void ShowEditNodes()
    {

        clearEditNodes();
        int h = cell.h[selectedNode.idx];

        // checkNodeStructures keeps tiles that carry stairs or bridges, or sit next to them, from
        // being reshaped.
        if (checkNodeStructures(selectedNode.idx))
        {
            if ((!b_up && h > 0) || (b_up && h < 4))
            {
                nodes[selectedNode.idx].GetComponent<BlockController>().enableEdit();
                edit_id_nodes.Add(selectedNode.idx);
            }
        }

        if (selectedNode.idx + 1 < Params.CELL_SIZE * Params.CELL_SIZE && cell.h[selectedNode.idx + 1] != -1 && Mathf.Abs(cell.h[selectedNode.idx + 1] - h) < 2)
        {
            if ((!b_up && cell.h[selectedNode.idx + 1] > 0) || (b_up && cell.h[selectedNode.idx + 1] < 4))
            {
                if ((b_up && h >= cell.h[selectedNode.idx + 1]) || (!b_up && cell.h[selectedNode.idx + 1] >= h))
                {
                    if (checkNodeStructures(selectedNode.idx + 1) && !cell.isWaterBlock(selectedNode.idx + 1))
                    {

                        nodes[selectedNode.idx + 1].GetComponent<BlockController>().enableEdit();
                        edit_id_nodes.Add(selectedNode.idx + 1);
                    }
                }
            }
        }

        if (selectedNode.idx - 1 >= 0 && cell.h[selectedNode.idx - 1] != -1 && Mathf.Abs(cell.h[selectedNode.idx - 1] - h) < 2)
        {
            if ((!b_up && cell.h[selectedNode.idx - 1] > 0) || (b_up && cell.h[selectedNode.idx - 1] < 4))
            {
                if ((b_up && h >= cell.h[selectedNode.idx - 1]) || (!b_up && cell.h[selectedNode.idx - 1] >= h))
                {
                    if (checkNodeStructures(selectedNode.idx - 1) && !cell.isWaterBlock(selectedNode.idx - 1))
                    {

                        nodes[selectedNode.idx - 1].GetComponent<BlockController>().enableEdit();
                        edit_id_nodes.Add(selectedNode.idx - 1);
                    }
                }
            }
        }

        if (selectedNode.idx + Params.CELL_SIZE < Params.CELL_SIZE * Params.CELL_SIZE && cell.h[selectedNode.idx + Params.CELL_SIZE] != -1 && Mathf.Abs(cell.h[selectedNode.idx + Params.CELL_SIZE] - h) < 2)
        {
            if ((!b_up && cell.h[selectedNode.idx + Params.CELL_SIZE] > 0) || (b_up && cell.h[selectedNode.idx + Params.CELL_SIZE] < 4))
            {
                if ((b_up && h >= cell.h[selectedNode.idx + Params.CELL_SIZE]) || (!b_up && cell.h[selectedNode.idx + Params.CELL_SIZE] >= h))
                {
                    if (checkNodeStructures(selectedNode.idx + Params.CELL_SIZE) && !cell.isWaterBlock(selectedNode.idx + Params.CELL_SIZE))
                    {
                    nodes[selectedNode.idx + Params.CELL_SIZE].GetComponent<BlockController>().enableEdit();
                    edit_id_nodes.Add(selectedNode.idx + Params.CELL_SIZE);
                    }
                }
            }
        }

        if (selectedNode.idx - Params.CELL_SIZE >= 0 && cell.h[selectedNode.idx - Params.CELL_SIZE] != -1 && Mathf.Abs(cell.h[selectedNode.idx - Params.CELL_SIZE] - h) < 2)
        {
            if ((!b_up && cell.h[selectedNode.idx - Params.CELL_SIZE] > 0) || (b_up && cell.h[selectedNode.idx - Params.CELL_SIZE] < 4))
            {
                if ((b_up && h >= cell.h[selectedNode.idx - Params.CELL_SIZE]) || (!b_up && cell.h[selectedNode.idx - Params.CELL_SIZE] >= h))
                {
                    if (checkNodeStructures(selectedNode.idx - Params.CELL_SIZE) && !cell.isWaterBlock(selectedNode.idx - Params.CELL_SIZE))
                    {
                        nodes[selectedNode.idx - Params.CELL_SIZE].GetComponent<BlockController>().enableEdit();
                        edit_id_nodes.Add(selectedNode.idx - Params.CELL_SIZE);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Highlights neighbours at the same height that still hold rocks, for the pickaxe. The %
    /// checks stop the left and right neighbours from wrapping into the next or previous row.
    /// </summary>
    public void showRocksNodes()
    {
        clearEditNodes();

        if (selectedNode.idx + 1 < Params.CELL_SIZE * Params.CELL_SIZE && (selectedNode.idx + 1) % Params.CELL_SIZE != 0 &&
           cell.rocks[selectedNode.idx + 1] != -1 && cell.h[selectedNode.idx + 1] == cell.h[selectedNode.idx])
        {

            nodes[selectedNode.idx + 1].GetComponent<BlockController>().enableEdit();
            edit_id_nodes.Add(selectedNode.idx + 1);
        }

        if (selectedNode.idx - 1 >= 0 && (selectedNode.idx) % Params.CELL_SIZE != 0 &&
           cell.rocks[selectedNode.idx - 1] != -1 && cell.h[selectedNode.idx - 1] == cell.h[selectedNode.idx])
        {

            nodes[selectedNode.idx - 1].GetComponent<BlockController>().enableEdit();
            edit_id_nodes.Add(selectedNode.idx - 1);
        }

        if (selectedNode.idx + Params.CELL_SIZE < Params.CELL_SIZE * Params.CELL_SIZE &&
           cell.rocks[selectedNode.idx + Params.CELL_SIZE] != -1 && cell.h[selectedNode.idx + Params.CELL_SIZE] == cell.h[selectedNode.idx])
        {

            nodes[selectedNode.idx + Params.CELL_SIZE].GetComponent<BlockController>().enableEdit();
            edit_id_nodes.Add(selectedNode.idx + Params.CELL_SIZE);
        }

        if (selectedNode.idx - Params.CELL_SIZE >= 0 &&
           cell.rocks[selectedNode.idx - Params.CELL_SIZE] != -1 && cell.h[selectedNode.idx - Params.CELL_SIZE] == cell.h[selectedNode.idx])
        {

            nodes[selectedNode.idx - Params.CELL_SIZE].GetComponent<BlockController>().enableEdit();
            edit_id_nodes.Add(selectedNode.idx - Params.CELL_SIZE);
        }
    }

    /// <summary>
    /// Highlights same-height neighbours that pass checkForValidBlock and have no vegetation and no
    /// field. If none qualify, NoBuildCoroutine reports it and leaves build mode.
    /// </summary>
    public void showCampfireNodes()
    {
        clearEditNodes();

        if (selectedNode.idx + 1 < Params.CELL_SIZE * Params.CELL_SIZE && (selectedNode.idx + 1) % Params.CELL_SIZE != 0 &&
            checkForValidBlock(selectedNode.idx + 1) && cell.h[selectedNode.idx + 1] == cell.h[selectedNode.idx] && 
            cell.vegetation[selectedNode.idx + 1]==-1 && cell.harvest[selectedNode.idx+1]==-1)
        {

            nodes[selectedNode.idx + 1].GetComponent<BlockController>().enableEdit();
            edit_id_nodes.Add(selectedNode.idx + 1);
        }

        if (selectedNode.idx - 1 >= 0 && (selectedNode.idx) % Params.CELL_SIZE != 0 &&
            checkForValidBlock(selectedNode.idx - 1) && cell.h[selectedNode.idx - 1] == cell.h[selectedNode.idx] && 
            cell.vegetation[selectedNode.idx - 1]==-1 && cell.harvest[selectedNode.idx-1]==-1)
        {

            nodes[selectedNode.idx - 1].GetComponent<BlockController>().enableEdit();
            edit_id_nodes.Add(selectedNode.idx - 1);
        }

        if (selectedNode.idx + Params.CELL_SIZE < Params.CELL_SIZE * Params.CELL_SIZE &&
            checkForValidBlock(selectedNode.idx + Params.CELL_SIZE) && cell.h[selectedNode.idx + Params.CELL_SIZE] == cell.h[selectedNode.idx] && cell.vegetation[selectedNode.idx + Params.CELL_SIZE]==-1 &&
            cell.harvest[selectedNode.idx+ Params.CELL_SIZE] == -1)
        {

            nodes[selectedNode.idx + Params.CELL_SIZE].GetComponent<BlockController>().enableEdit();
            edit_id_nodes.Add(selectedNode.idx + Params.CELL_SIZE);
        }

        if (selectedNode.idx - Params.CELL_SIZE >= 0 &&
            checkForValidBlock(selectedNode.idx - Params.CELL_SIZE) && cell.h[selectedNode.idx - Params.CELL_SIZE] == cell.h[selectedNode.idx] && cell.vegetation[selectedNode.idx - Params.CELL_SIZE]==-1 &&
            cell.harvest[selectedNode.idx - Params.CELL_SIZE]==-1)
        {

            nodes[selectedNode.idx - Params.CELL_SIZE].GetComponent<BlockController>().enableEdit();
            edit_id_nodes.Add(selectedNode.idx - Params.CELL_SIZE);
        }

        if(edit_id_nodes.Count<1){
            StartCoroutine(NoBuildCoroutine());
        }
    }

    /// <summary>
    /// Fences go on the current tile. The block's side picker is shown instead of a highlight, and
    /// taps on its EditSide objects are handled in Update.
    /// </summary>
    public void showFenceNodes()
    {
        if (checkForValidBlock(selectedNode.idx))
        {
            nodes[selectedNode.idx].GetComponent<BlockController>().enableEditBlock();
        }else{
            StartCoroutine(NoBuildCoroutine());
        }
    }

    /// <summary>
    /// Highlights the current tile and same-height neighbours that can be tilled. Each must be
    /// valid ground with water reachable per checkWaterBlocks, no vegetation or decoration, and
    /// either no structure or only fences (code above 10000).
    /// </summary>
    public void showCultivateNodes()
    {
        clearEditNodes();

        if (checkForValidBlock(selectedNode.idx) && checkWaterBlocks(selectedNode.idx) && 
            cell.vegetation[selectedNode.idx]==-1 && cell.decoration[selectedNode.idx]==-1)
        {
            if (cell.structure[selectedNode.idx] == -1 || cell.structure[selectedNode.idx] > 10000)
            {
                nodes[selectedNode.idx].GetComponent<BlockController>().enableEdit();
                edit_id_nodes.Add(selectedNode.idx);
            }
        }

        if (selectedNode.idx + 1 < Params.CELL_SIZE * Params.CELL_SIZE && (selectedNode.idx + 1) % Params.CELL_SIZE != 0 && checkForValidBlock(selectedNode.idx + 1) 
            && cell.h[selectedNode.idx + 1] == cell.h[selectedNode.idx] && checkWaterBlocks(selectedNode.idx + 1) 
            && cell.vegetation[selectedNode.idx + 1]==-1 && cell.decoration[selectedNode.idx + 1]==-1)
        {

            if (cell.structure[selectedNode.idx + 1] == -1 || cell.structure[selectedNode.idx + 1] > 10000)
            {
                nodes[selectedNode.idx + 1].GetComponent<BlockController>().enableEdit();
                edit_id_nodes.Add(selectedNode.idx + 1);
            }
        }

        if (selectedNode.idx - 1 >= 0 && (selectedNode.idx) % Params.CELL_SIZE != 0 && checkForValidBlock(selectedNode.idx - 1)
            && cell.h[selectedNode.idx - 1] == cell.h[selectedNode.idx] && checkWaterBlocks(selectedNode.idx - 1) 
            && cell.vegetation[selectedNode.idx - 1]==-1 && cell.decoration[selectedNode.idx - 1]==-1)
        {

            if (cell.structure[selectedNode.idx - 1] == -1 || cell.structure[selectedNode.idx - 1] > 10000)
            {
                nodes[selectedNode.idx - 1].GetComponent<BlockController>().enableEdit();
                edit_id_nodes.Add(selectedNode.idx - 1);
            }
        }

        if (selectedNode.idx + Params.CELL_SIZE < Params.CELL_SIZE * Params.CELL_SIZE && checkForValidBlock(selectedNode.idx + Params.CELL_SIZE)
            && cell.h[selectedNode.idx + Params.CELL_SIZE] == cell.h[selectedNode.idx] && checkWaterBlocks(selectedNode.idx + Params.CELL_SIZE)
            && cell.vegetation[selectedNode.idx + Params.CELL_SIZE]==-1 && cell.decoration[selectedNode.idx+ Params.CELL_SIZE]==-1)
        {

            if (cell.structure[selectedNode.idx + Params.CELL_SIZE] == -1 || cell.structure[selectedNode.idx + Params.CELL_SIZE] > 10000)
            {
                nodes[selectedNode.idx + Params.CELL_SIZE].GetComponent<BlockController>().enableEdit();
                edit_id_nodes.Add(selectedNode.idx + Params.CELL_SIZE);
            }
        }

        if (selectedNode.idx - Params.CELL_SIZE >= 0 && checkForValidBlock(selectedNode.idx - Params.CELL_SIZE) 
            && cell.h[selectedNode.idx - Params.CELL_SIZE] == cell.h[selectedNode.idx] && checkWaterBlocks(selectedNode.idx - Params.CELL_SIZE)
            && cell.vegetation[selectedNode.idx - Params.CELL_SIZE]==-1 && cell.decoration[selectedNode.idx-Params.CELL_SIZE]==-1)
        {

            if (cell.structure[selectedNode.idx - Params.CELL_SIZE] == -1 || cell.structure[selectedNode.idx - Params.CELL_SIZE] > 10000)
            {
                nodes[selectedNode.idx - Params.CELL_SIZE].GetComponent<BlockController>().enableEdit();
                edit_id_nodes.Add(selectedNode.idx - Params.CELL_SIZE);
            }
        }
    }


    /// <summary>
    /// True when a four-way neighbour supplies water: a water tile whose level equals this tile's
    /// height, a well (18) at the same height, or, for a tile at height 0, a void neighbour.
    /// Example: a tile at height 1 next to water at level 1 qualifies, but not next to water at
    /// level 0.
    /// </summary>
    public bool checkWaterBlocks(int id_node)
    {
        if ((id_node + 1) < Params.CELL_SIZE * Params.CELL_SIZE && (id_node + 1) % Params.CELL_SIZE != 0)
        {
            if ((cell.isWaterBlock(id_node + 1) && cell.h[id_node] == cell.water_level[id_node + 1]) || (cell.structure[id_node + 1] == 18 && cell.h[id_node] == cell.h[id_node + 1]))
            {
                return true;
            }
        }
        if ((id_node + 1) < Params.CELL_SIZE * Params.CELL_SIZE && (id_node + 1) % Params.CELL_SIZE != 0 && cell.h[id_node]==0 && cell.h[id_node + 1]==-1)
        {
            return true;
        }

        if ((id_node - 1) >= 0 && (id_node) % Params.CELL_SIZE != 0)
        {
            if ((cell.isWaterBlock(id_node - 1) && cell.h[id_node] == cell.water_level[id_node - 1]) || (cell.structure[id_node - 1] == 18 && cell.h[id_node] == cell.h[id_node - 1]))
            {
                return true;
            }
        }
        if ((id_node - 1) >= 0 && (id_node) % Params.CELL_SIZE != 0 && cell.h[id_node]==0 && cell.h[id_node - 1]==-1)
        {
            return true;
        }

        if ((id_node + Params.CELL_SIZE) < Params.CELL_SIZE * Params.CELL_SIZE)
        {
            if ((cell.isWaterBlock(id_node + Params.CELL_SIZE) && cell.h[id_node] == cell.water_level[id_node + Params.CELL_SIZE]) || (cell.structure[id_node + Params.CELL_SIZE] == 18 && cell.h[id_node] == cell.h[id_node + Params.CELL_SIZE]))
            {
                return true;
            }
        }

        if ((id_node + Params.CELL_SIZE) < Params.CELL_SIZE * Params.CELL_SIZE && cell.h[id_node]==0 && cell.h[id_node + Params.CELL_SIZE]==-1)
        {
            return true;
        }

        if ((id_node - Params.CELL_SIZE) >= 0)
        {
            if ((cell.isWaterBlock(id_node - Params.CELL_SIZE) && cell.h[id_node] == cell.water_level[id_node - Params.CELL_SIZE]) || (cell.structure[id_node - Params.CELL_SIZE] == 18 && cell.h[id_node] == cell.h[id_node - Params.CELL_SIZE]))
            {
                return true;
            }
        }

        if ((id_node - Params.CELL_SIZE) >= 0 && cell.h[id_node]==0 && cell.h[id_node - Params.CELL_SIZE]==-1)
        {
            return true;
        }



        return false;
    }

    /// <summary>
    /// Saw mode: highlights the current tile and same-height neighbours that still hold a tree or
    /// flower.
    /// </summary>
    public void showVegetationNodes()
    {
        clearEditNodes();

        if (cell.vegetation[selectedNode.idx] != -1)
        {

            nodes[selectedNode.idx].GetComponent<BlockController>().enableEdit();
            edit_id_nodes.Add(selectedNode.idx);
        }

        if (selectedNode.idx + 1 < Params.CELL_SIZE * Params.CELL_SIZE && (selectedNode.idx + 1) % Params.CELL_SIZE != 0 &&
            cell.vegetation[selectedNode.idx + 1] != -1 && (cell.h[selectedNode.idx + 1]) == cell.h[selectedNode.idx])
        {

            nodes[selectedNode.idx + 1].GetComponent<BlockController>().enableEdit();
            edit_id_nodes.Add(selectedNode.idx + 1);
        }
        if (selectedNode.idx - 1 >= 0 && (selectedNode.idx) % Params.CELL_SIZE != 0 &&
            cell.vegetation[selectedNode.idx - 1] != -1 && cell.h[selectedNode.idx - 1] == cell.h[selectedNode.idx])
        {

            nodes[selectedNode.idx - 1].GetComponent<BlockController>().enableEdit();
            edit_id_nodes.Add(selectedNode.idx - 1);
        }

        if (selectedNode.idx + Params.CELL_SIZE < Params.CELL_SIZE * Params.CELL_SIZE &&
            cell.vegetation[selectedNode.idx + Params.CELL_SIZE] != -1 && cell.h[selectedNode.idx + Params.CELL_SIZE] == cell.h[selectedNode.idx])
        {

            nodes[selectedNode.idx + Params.CELL_SIZE].GetComponent<BlockController>().enableEdit();
            edit_id_nodes.Add(selectedNode.idx + Params.CELL_SIZE);
        }
        if (selectedNode.idx - Params.CELL_SIZE >= 0 &&
            cell.vegetation[selectedNode.idx - Params.CELL_SIZE] != -1 && cell.h[selectedNode.idx - Params.CELL_SIZE] == cell.h[selectedNode.idx])
        {

            nodes[selectedNode.idx - Params.CELL_SIZE].GetComponent<BlockController>().enableEdit();
            edit_id_nodes.Add(selectedNode.idx - Params.CELL_SIZE);
        }
    }

    /// <summary>
    /// Highlights the current tile and same-height neighbours whose harvest code is 0, meaning
    /// tilled and empty, as places to plant.
    /// </summary>
    public void showHarvestNodes()
    {
        clearEditNodes();
        if (cell.harvest[selectedNode.idx] == 0)
        {

            nodes[selectedNode.idx].GetComponent<BlockController>().enableEdit();
            edit_id_nodes.Add(selectedNode.idx);
        }

        if (selectedNode.idx + 1 < Params.CELL_SIZE * Params.CELL_SIZE && (selectedNode.idx + 1) % Params.CELL_SIZE != 0 &&
            cell.harvest[selectedNode.idx + 1] == 0 && cell.h[selectedNode.idx + 1] == cell.h[selectedNode.idx])
        {

            nodes[selectedNode.idx + 1].GetComponent<BlockController>().enableEdit();
            edit_id_nodes.Add(selectedNode.idx + 1);
        }
        if (selectedNode.idx - 1 >= 0 && (selectedNode.idx) % Params.CELL_SIZE != 0 &&
            cell.harvest[selectedNode.idx - 1] == 0 && cell.h[selectedNode.idx - 1] == cell.h[selectedNode.idx])
        {

            nodes[selectedNode.idx - 1].GetComponent<BlockController>().enableEdit();
            edit_id_nodes.Add(selectedNode.idx - 1);
        }

        if (selectedNode.idx + Params.CELL_SIZE < Params.CELL_SIZE * Params.CELL_SIZE &&
            cell.harvest[selectedNode.idx + Params.CELL_SIZE] == 0 && cell.h[selectedNode.idx + Params.CELL_SIZE] == cell.h[selectedNode.idx])
        {

            nodes[selectedNode.idx + Params.CELL_SIZE].GetComponent<BlockController>().enableEdit();
            edit_id_nodes.Add(selectedNode.idx + Params.CELL_SIZE);
        }
        if (selectedNode.idx - Params.CELL_SIZE >= 0 &&
            cell.harvest[selectedNode.idx - Params.CELL_SIZE] == 0 && cell.h[selectedNode.idx - Params.CELL_SIZE] == cell.h[selectedNode.idx])
        {

            nodes[selectedNode.idx - Params.CELL_SIZE].GetComponent<BlockController>().enableEdit();
            edit_id_nodes.Add(selectedNode.idx - Params.CELL_SIZE);
        }
    }

    /// <summary>
    /// Structure codes 21, 23 to 25, 98 and 99 cannot be removed with the hammer.
    /// </summary>
    private bool checkProtectedStructures(int idx)
    {
        if (cell.structure[idx] == 21 || cell.structure[idx] == 98 || cell.structure[idx] == 99 || (cell.structure[idx] >= 23 && cell.structure[idx] <= 25))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Hammer destroy mode. It highlights the current tile and neighbours that hold a removable
    /// structure and are at most one level below the current tile; higher neighbours always
    /// qualify.
    /// </summary>
    public void showStructureNodes()
    {
        clearEditNodes();
        if (cell.structure[selectedNode.idx] != -1 && !checkProtectedStructures(selectedNode.idx))
        {
            nodes[selectedNode.idx].GetComponent<BlockController>().enableEdit();
            edit_id_nodes.Add(selectedNode.idx);
        }
        
        if (selectedNode.idx + 1 < Params.CELL_SIZE * Params.CELL_SIZE && (selectedNode.idx + 1) % Params.CELL_SIZE != 0 &&
            cell.structure[selectedNode.idx + 1] != -1 && cell.h[selectedNode.idx] - cell.h[selectedNode.idx + 1] <= 1 && !checkProtectedStructures(selectedNode.idx + 1))
        {
            nodes[selectedNode.idx + 1].GetComponent<BlockController>().enableEdit();
            edit_id_nodes.Add(selectedNode.idx + 1);
        }
        if (selectedNode.idx - 1 >= 0 && (selectedNode.idx) % Params.CELL_SIZE != 0 &&
            cell.structure[selectedNode.idx - 1] != -1 && cell.h[selectedNode.idx] - cell.h[selectedNode.idx - 1] <= 1 && !checkProtectedStructures(selectedNode.idx - 1))
        {
            nodes[selectedNode.idx - 1].GetComponent<BlockController>().enableEdit();
            edit_id_nodes.Add(selectedNode.idx - 1);
        }

        if (selectedNode.idx + Params.CELL_SIZE < Params.CELL_SIZE * Params.CELL_SIZE &&
            cell.structure[selectedNode.idx + Params.CELL_SIZE] != -1 && cell.h[selectedNode.idx] - cell.h[selectedNode.idx + Params.CELL_SIZE] <= 1 && !checkProtectedStructures(selectedNode.idx + Params.CELL_SIZE))
        {
            nodes[selectedNode.idx + Params.CELL_SIZE].GetComponent<BlockController>().enableEdit();
            edit_id_nodes.Add(selectedNode.idx + Params.CELL_SIZE);
        }
        if (selectedNode.idx - Params.CELL_SIZE >= 0 &&
            cell.structure[selectedNode.idx - Params.CELL_SIZE] != -1 && cell.h[selectedNode.idx] - cell.h[selectedNode.idx - Params.CELL_SIZE] <= 1 && !checkProtectedStructures(selectedNode.idx - Params.CELL_SIZE))
        {
            nodes[selectedNode.idx - Params.CELL_SIZE].GetComponent<BlockController>().enableEdit();
            edit_id_nodes.Add(selectedNode.idx - Params.CELL_SIZE);
        }
    }

    /// <summary>
    /// Returns false when the tile holds a structure, when a horizontal neighbour holds code 9 or
    /// 10, when a vertical neighbour holds 11 or 12, or when the link to a neighbour is open stairs
    /// (data 0). The shovel uses it so height changes do not break stairs or bridges.
    /// </summary>
    private bool checkNodeStructures(int id_node)
    {
        if (cell.structure[id_node] != -1)
        {
            return false;
        }

        if (id_node + 1 < Params.CELL_SIZE * Params.CELL_SIZE && cell.structure[id_node + 1] != -1)
        {
            if (cell.structure[id_node + 1] == 9 || cell.structure[id_node + 1] == 10 || (grid[id_node].GetLinkData(id_node + 1) != null && grid[id_node].GetLinkData(id_node + 1).data == 0))
            {
                return false;
            }
        }

        if (id_node - 1 >= 0 && cell.structure[id_node - 1] != -1)
        {
            if (cell.structure[id_node - 1] == 9 || cell.structure[id_node - 1] == 10 || (grid[id_node].GetLinkData(id_node - 1) != null && grid[id_node].GetLinkData(id_node - 1).data == 0))
            {
                return false;
            }
        }

        if (id_node + Params.CELL_SIZE < Params.CELL_SIZE * Params.CELL_SIZE && cell.structure[id_node + Params.CELL_SIZE] != -1)
        {
            if (cell.structure[id_node + Params.CELL_SIZE] == 11 || cell.structure[id_node + Params.CELL_SIZE] == 12 || (grid[id_node].GetLinkData(id_node + Params.CELL_SIZE) != null && grid[id_node].GetLinkData(id_node + Params.CELL_SIZE).data == 0))
            {
                return false;
            }
        }

        if (id_node - Params.CELL_SIZE >= 0 && cell.structure[id_node - Params.CELL_SIZE] != -1)
        {
            if (cell.structure[id_node - Params.CELL_SIZE] == 11 || cell.structure[id_node - Params.CELL_SIZE] == 12 || (grid[id_node].GetLinkData(id_node - Params.CELL_SIZE) != null && grid[id_node].GetLinkData(id_node - Params.CELL_SIZE).data == 0))
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Offers neighbours exactly one level apart that are not water. If the neighbour is higher,
    /// the stairs are built on the current tile, so that tile must be free; if it is lower, they go
    /// on the neighbour, which must be free. WaitEndBuild uses the same split.
    /// </summary>
    private void showStairsNodes()
    {

        clearEditNodes();
        int h = cell.h[selectedNode.idx];

        if (selectedNode.idx + 1 < Params.CELL_SIZE * Params.CELL_SIZE && cell.h[selectedNode.idx + 1] != -1 && Mathf.Abs(cell.h[selectedNode.idx + 1] - h) == 1
           && !cell.isWaterBlock(selectedNode.idx + 1))
        {

            if (cell.h[selectedNode.idx + 1] - h == 1)
            {
                if (cell.structure[selectedNode.idx] == -1 && cell.vegetation[selectedNode.idx] == -1 && cell.harvest[selectedNode.idx] == -1)
                {
                    nodes[selectedNode.idx + 1].GetComponent<BlockController>().enableEdit();
                    edit_id_nodes.Add(selectedNode.idx + 1);
                }
            }
            else
            {
                if (cell.structure[selectedNode.idx + 1] == -1 && cell.vegetation[selectedNode.idx + 1] == -1 && cell.harvest[selectedNode.idx + 1] == -1)
                {
                    nodes[selectedNode.idx + 1].GetComponent<BlockController>().enableEdit();
                    edit_id_nodes.Add(selectedNode.idx + 1);
                }
            }
        }

        if (selectedNode.idx - 1 >= 0 && cell.h[selectedNode.idx - 1] != -1 && Mathf.Abs(cell.h[selectedNode.idx - 1] - h) == 1
           && !cell.isWaterBlock(selectedNode.idx - 1))
        {


            if (cell.h[selectedNode.idx - 1] - h == 1)
            {
                if (cell.structure[selectedNode.idx] == -1 && cell.vegetation[selectedNode.idx] == -1 && cell.harvest[selectedNode.idx] == -1)
                {
                    nodes[selectedNode.idx - 1].GetComponent<BlockController>().enableEdit();
                    edit_id_nodes.Add(selectedNode.idx - 1);
                }

            }
            else
            {
                if (cell.structure[selectedNode.idx - 1] == -1 && cell.vegetation[selectedNode.idx - 1] == -1 && cell.harvest[selectedNode.idx - 1] == -1)
                {
                    nodes[selectedNode.idx - 1].GetComponent<BlockController>().enableEdit();
                    edit_id_nodes.Add(selectedNode.idx - 1);
                }
            }
        }

        if (selectedNode.idx + Params.CELL_SIZE < Params.CELL_SIZE * Params.CELL_SIZE && cell.h[selectedNode.idx + Params.CELL_SIZE] != -1 && Mathf.Abs(cell.h[selectedNode.idx + Params.CELL_SIZE] - h) == 1
           && !cell.isWaterBlock(selectedNode.idx + Params.CELL_SIZE))
        {


            if (cell.h[selectedNode.idx + Params.CELL_SIZE] - h == 1)
            {
                if (cell.structure[selectedNode.idx] == -1 && cell.vegetation[selectedNode.idx] == -1 && cell.harvest[selectedNode.idx] == -1)
                {
                    nodes[selectedNode.idx + Params.CELL_SIZE].GetComponent<BlockController>().enableEdit();
                    edit_id_nodes.Add(selectedNode.idx + Params.CELL_SIZE);
                }

            }
            else
            {
                if (cell.structure[selectedNode.idx + Params.CELL_SIZE] == -1 && cell.vegetation[selectedNode.idx + Params.CELL_SIZE] == -1 && cell.harvest[selectedNode.idx + Params.CELL_SIZE] == -1)
                {
                    nodes[selectedNode.idx + Params.CELL_SIZE].GetComponent<BlockController>().enableEdit();
                    edit_id_nodes.Add(selectedNode.idx + Params.CELL_SIZE);
                }

            }
        }

        if (selectedNode.idx - Params.CELL_SIZE >= 0 && cell.h[selectedNode.idx - Params.CELL_SIZE] != -1 && Mathf.Abs(cell.h[selectedNode.idx - Params.CELL_SIZE] - h) == 1
           && !cell.isWaterBlock(selectedNode.idx - Params.CELL_SIZE))
        {


            if (cell.h[selectedNode.idx - Params.CELL_SIZE] - h == 1)
            {
                if (cell.structure[selectedNode.idx] == -1 && cell.vegetation[selectedNode.idx] == -1 && cell.harvest[selectedNode.idx] == -1)
                {
                    nodes[selectedNode.idx - Params.CELL_SIZE].GetComponent<BlockController>().enableEdit();
                    edit_id_nodes.Add(selectedNode.idx - Params.CELL_SIZE);
                }

            }
            else
            {
                if (cell.structure[selectedNode.idx - Params.CELL_SIZE] == -1 && cell.vegetation[selectedNode.idx - Params.CELL_SIZE] == -1 && cell.harvest[selectedNode.idx - Params.CELL_SIZE] == -1)
                {
                    nodes[selectedNode.idx - Params.CELL_SIZE].GetComponent<BlockController>().enableEdit();
                    edit_id_nodes.Add(selectedNode.idx - Params.CELL_SIZE);
                }
            }
        }

        if(edit_id_nodes.Count<1){
            StartCoroutine(NoBuildCoroutine());
        }

    }


    /// <summary>
    /// Waits for the end of the frame, then shows the no_build message with a sound, resets the
    /// ability icon's scale and leaves build mode.
    /// </summary>
    IEnumerator NoBuildCoroutine()
    {
        yield return new WaitForEndOfFrame();
        MainActivity.getInstance().TypeTextMessage(Language.Get("no_build", "Actions"), 5);


        SoundManagerActivity.getInstance().PlaySound(SoundManagerActivity.alert_bad, 0f, false, 0.3f);
        Main_GUI.hability1_GO.transform.localScale = new Vector3(0.85f, 0.85f, 1);

        disableModes();
    }

    /// <summary>
    /// Picks one random direction and returns that neighbour if it is not an exit, lies in the
    /// grid, passes checkForValidBlock, is at the same height and has no blocking link. Otherwise
    /// it returns -1. Only one direction is tried per call, so a caller can get -1 even when
    /// another side is free.
    /// </summary>
    public int EnemyCheckForFreeBlock(int id_block)
    {
        int rand = UnityEngine.Random.Range(0, 4);

        if (rand == 0)
        {
            if (!cell.checkOutput(id_block + 1) && (id_block + 1) < Params.CELL_SIZE * Params.CELL_SIZE && (id_block + 1) % Params.CELL_SIZE != 0 &&
               checkForValidBlock(id_block + 1) && cell.h[id_block] == cell.h[id_block + 1])
            {
                if (grid[id_block].GetLinkData(id_block + 1) == null || grid[id_block].GetLinkData(id_block + 1).data == 0)
                {
                    return id_block + 1;

                }
            }
        }
        else if (rand == 1)
        {
            if (!cell.checkOutput(id_block - 1) && (id_block - 1) > 0 && (id_block) % Params.CELL_SIZE != 0 && checkForValidBlock(id_block - 1) 
                && cell.h[id_block] == cell.h[id_block - 1])
            {
                if (grid[id_block].GetLinkData(id_block - 1) == null || grid[id_block].GetLinkData(id_block - 1).data == 0)
                {
                    return id_block - 1;

                }
            }
        }
        else if (rand == 2)
        {
            if (!cell.checkOutput(id_block + Params.CELL_SIZE) && (id_block + Params.CELL_SIZE) < Params.CELL_SIZE * Params.CELL_SIZE && checkForValidBlock(id_block + Params.CELL_SIZE) 
                && cell.h[id_block] == cell.h[id_block + Params.CELL_SIZE])
            {
                if (grid[id_block].GetLinkData(id_block + Params.CELL_SIZE) == null || grid[id_block].GetLinkData(id_block + Params.CELL_SIZE).data == 0)
                {
                    return id_block + Params.CELL_SIZE;

                }
            }
        }
        else if (rand == 3)
        {
            if (!cell.checkOutput(id_block - Params.CELL_SIZE) && (id_block - Params.CELL_SIZE) > 0 && checkForValidBlock(id_block - Params.CELL_SIZE) 
                && cell.h[id_block] == cell.h[id_block - Params.CELL_SIZE])
            {
                if (grid[id_block].GetLinkData(id_block - Params.CELL_SIZE) == null || grid[id_block].GetLinkData(id_block - Params.CELL_SIZE).data == 0)
                {
                    return id_block - Params.CELL_SIZE;

                }
            }
        }
        return -1;
    }



    /// <summary>
    /// True for ground with a height, no water and no rocks that carries nothing, a bridge (9 to
    /// 16) or fences (above 10000).
    /// </summary>
    private bool checkForValidBlock(int id_block)
    {
        if (cell.h[id_block] != -1 && cell.water_level[id_block] == -1 && cell.rocks[id_block] == -1)
        {
            if (cell.structure[id_block] == -1 || (cell.structure[id_block] > 8 && cell.structure[id_block] < 17) || (cell.structure[id_block] > 10000))
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// A bridge spans the tile between the current one and the tile two steps away. The far tile
    /// must be dry land at the current height, and the middle tile must be free of structures and
    /// either void or water no higher than the current tile.
    /// </summary>
    private void showBridgeNodes()
    {
        clearEditNodes();

        int h = cell.h[selectedNode.idx];
        if ((selectedNode.idx + 2) < 64 && !cell.isWaterBlock(selectedNode.idx + 2) && selectedNode.idx % Params.CELL_SIZE < Params.CELL_SIZE - 2 && cell.structure[selectedNode.idx + 1] == -1)
        {
            if (cell.h[selectedNode.idx + 1] == -1 || (cell.isWaterBlock(selectedNode.idx + 1) && cell.h[selectedNode.idx + 1] <= cell.h[selectedNode.idx]))
            {
                if (cell.h[selectedNode.idx] == cell.h[selectedNode.idx + 2])
                {
                    // A void middle tile has its empty block lifted to the current tile's height,
                    // so the highlight shows at deck level.
                    if (!cell.isWaterBlock(selectedNode.idx + 1))
                    {
                        nodes[selectedNode.idx + 1].transform.position = new Vector3(nodes[selectedNode.idx + 1].transform.position.x, nodes[selectedNode.idx].transform.position.y, 
                                                                                     nodes[selectedNode.idx + 1].transform.position.z);
                        nodes[selectedNode.idx + 1].GetComponent<BlockController>().enableEdit();
                    }
                    else
                    {
                        // A water middle tile instead passes the height gap to enableEdit.
                        nodes[selectedNode.idx + 1].GetComponent<BlockController>().enableEdit(cell.h[selectedNode.idx] - cell.h[selectedNode.idx+1]);
                    }
                    edit_id_nodes.Add(selectedNode.idx + 1);
                }
            }
        }

        if (selectedNode.idx - 2 >= 0 && !cell.isWaterBlock(selectedNode.idx - 2) && selectedNode.idx % Params.CELL_SIZE >= 2 && cell.structure[selectedNode.idx - 1] == -1)
        {
            if (cell.h[selectedNode.idx - 1] == -1 || (cell.isWaterBlock(selectedNode.idx - 1) && cell.h[selectedNode.idx - 1] <= cell.h[selectedNode.idx]))
            {
                if (cell.h[selectedNode.idx] == cell.h[selectedNode.idx - 2])
                {
                    if (!cell.isWaterBlock(selectedNode.idx - 1))
                    {

                        nodes[selectedNode.idx - 1].transform.position = new Vector3(nodes[selectedNode.idx - 1].transform.position.x, nodes[selectedNode.idx].transform.position.y,
                                                                                      nodes[selectedNode.idx - 1].transform.position.z);
                        nodes[selectedNode.idx - 1].GetComponent<BlockController>().enableEdit();
                    }
                    else
                    {
                        nodes[selectedNode.idx - 1].GetComponent<BlockController>().enableEdit(cell.h[selectedNode.idx] - cell.h[selectedNode.idx - 1]);

                    }
                    edit_id_nodes.Add(selectedNode.idx - 1);
                }
            }
        }

        if (selectedNode.idx + Params.CELL_SIZE * 2 < 64 && !cell.isWaterBlock(selectedNode.idx + Params.CELL_SIZE * 2) && cell.structure[selectedNode.idx + Params.CELL_SIZE] == -1)
        {
            if (cell.h[selectedNode.idx + Params.CELL_SIZE] == -1 ||
               (cell.isWaterBlock(selectedNode.idx + Params.CELL_SIZE) && cell.h[selectedNode.idx + Params.CELL_SIZE] <= cell.h[selectedNode.idx]))
            {
                if (cell.h[selectedNode.idx] == cell.h[selectedNode.idx + 16])
                {
                    if (!cell.isWaterBlock(selectedNode.idx + Params.CELL_SIZE))
                    {

                        nodes[selectedNode.idx + Params.CELL_SIZE].transform.position = new Vector3(nodes[selectedNode.idx + Params.CELL_SIZE].transform.position.x, nodes[selectedNode.idx].transform.position.y,
                                                                                                     nodes[selectedNode.idx + Params.CELL_SIZE].transform.position.z);
                        nodes[selectedNode.idx + Params.CELL_SIZE].GetComponent<BlockController>().enableEdit();


                    }
                    else
                    {
                        nodes[selectedNode.idx + Params.CELL_SIZE].GetComponent<BlockController>().enableEdit(cell.h[selectedNode.idx] - cell.h[selectedNode.idx + Params.CELL_SIZE]);
                    }
                    edit_id_nodes.Add(selectedNode.idx + Params.CELL_SIZE);
                }
            }
        }

        if (selectedNode.idx - Params.CELL_SIZE * 2 >= 0 && !cell.isWaterBlock(selectedNode.idx - Params.CELL_SIZE * 2) && cell.structure[selectedNode.idx - Params.CELL_SIZE] == -1)
        {
            if (cell.h[selectedNode.idx - Params.CELL_SIZE] == -1 || (cell.isWaterBlock(selectedNode.idx - Params.CELL_SIZE) && cell.h[selectedNode.idx - Params.CELL_SIZE] <= cell.h[selectedNode.idx]))
            {
                if (cell.h[selectedNode.idx] == cell.h[selectedNode.idx - 16])
                {
                    if (!cell.isWaterBlock(selectedNode.idx - Params.CELL_SIZE))
                    {

                        nodes[selectedNode.idx - Params.CELL_SIZE].transform.position = new Vector3(nodes[selectedNode.idx - Params.CELL_SIZE].transform.position.x, nodes[selectedNode.idx].transform.position.y,
                                                                                                     nodes[selectedNode.idx - Params.CELL_SIZE].transform.position.z);
                        nodes[selectedNode.idx - Params.CELL_SIZE].GetComponent<BlockController>().enableEdit();
                    }
                    else
                    {
                        nodes[selectedNode.idx - Params.CELL_SIZE].GetComponent<BlockController>().enableEdit(cell.h[selectedNode.idx] - cell.h[selectedNode.idx - Params.CELL_SIZE]);
                    }
                    edit_id_nodes.Add(selectedNode.idx - Params.CELL_SIZE);
                }
            }
        }

        if(edit_id_nodes.Count<1){
            StartCoroutine(NoBuildCoroutine());
        }

    }

    /// <summary>
    /// When the grid has just been created, selections, invalid nodes and markers are reset.
    /// Otherwise each valid tile object is moved to its node's position. Links and invalid nodes
    /// are rebuilt in both cases.
    /// </summary>
    public override void OnGridChanged(bool created)
    {
        Transform nodesGo = this.gameObject.transform;
        if (created)
        {
            selectedNode = null;
            altSelectedNode = null;
            invalidNodes.Clear();
            ClearMarkedNodes();
            GeneratePath();
        }
        else
        {
            for (int i = 0; i < grid.Length; i++)
            {
                if (grid[i].isValid)
                {
                    // Tile objects are found by the Tile N names that defineMap gives them.
                    GameObject obj = nodesGo.Find("Tile " + i.ToString()).gameObject;
                    obj.transform.position = grid[i].position;
                }
            }
        }
        UpdateInvalidNodes();
    }

	/// <summary>
	/// Rebuilds the pathing rules from the cell data. A node is invalid when it has no object,
	/// holds rocks, is water without a structure (so bridges over water stay walkable), or holds
	/// codes 17 to 22 or 99. Links carry 1 for a blocked step and 0 for an open one, and
	/// OnNodeCostCallback turns blocked links and invalid nodes into cost 0.
	/// </summary>
	private void UpdateInvalidNodes()
    {
        // All links are dropped first, so removed fences and stairs leave no old rules behind.
        for (int i = 0; i < grid.Length; i++) { grid[i].linkData = null; }
        invalidNodes.Clear();
        for (int i = 0; i < nodes.Length; i++)
        {
            if (nodes[i] == null || cell.rocks[i] != -1 || (cell.water_level[i] != -1 && cell.structure[i] == -1) || cell.structure[i] == 17 || cell.structure[i] == 18 || cell.structure[i] == 19 || cell.structure[i]== 20 || cell.structure[i] == 21 || cell.structure[i] == 22 || cell.structure[i] == 99)
            {
                invalidNodes.Add(grid[i]);
            }
            
            // Fence codes are five digits, and digits 1 to 4 block the steps to i + 1, i - 1, i +
            // CELL_SIZE and i - CELL_SIZE. Example: 10100 blocks only the step to i - 1.
            if (cell.structure[i] > 10000)
            {
                string structure_str = cell.structure[i].ToString();
                if (structure_str[1] == '1')
                {
                    grid[i].UpdateOrCreateLinkData(i + 1, 1, this);
                }
                if (structure_str[2] == '1')
                {
                    grid[i].UpdateOrCreateLinkData(i - 1, 1, this);
                }
                if (structure_str[3] == '1')
                {
                    grid[i].UpdateOrCreateLinkData(i + Params.CELL_SIZE, 1, this);
                }
                if (structure_str[4] == '1')
                {
                    grid[i].UpdateOrCreateLinkData(i - Params.CELL_SIZE, 1, this);
                }
            }
            // Any height difference blocks the step unless stairs open it. Stairs 1 and 5 open the
            // step to i + 1, and 4 and 8 the step to i + CELL_SIZE, but only when that neighbour
            // is exactly one level higher.
            int my_h = cell.h[i];

            if (i + 1 < Params.CELL_SIZE * Params.CELL_SIZE && Mathf.Abs(cell.h[i + 1] - my_h) > 0)
            {
                if (cell.structure[i] == 1 || cell.structure[i] == 5)
                {
                    if (cell.h[i + 1] - my_h == 1)
                    {
                        grid[i].UpdateOrCreateLinkData(i + 1, 0, this);

                    }
                    else
                    {
                        grid[i].UpdateOrCreateLinkData(i + 1, 1, this);
                    }

                }
                else
                {
                    grid[i].UpdateOrCreateLinkData(i + 1, 1, this);
                }
            }
            if (i - 1 >= 0 && Mathf.Abs(cell.h[i - 1] - my_h) > 0)
            {
                // Stairs 2 and 6 open the step to i - 1 when that neighbour is exactly one level
                // higher.
                if ((cell.structure[i] == 2 || cell.structure[i] == 6) && cell.h[i - 1] - my_h == 1)
                {
                    grid[i].UpdateOrCreateLinkData(i - 1, 0, this);
                }
                else
                {
                    // Otherwise the step stays open when the neighbour's own link to i is open, so
                    // stairs on the lower tile also let the character walk back down. This depends
                    // on the ascending loop having processed i - 1 first.
                    if (grid[i - 1].GetLinkData(i).data != 0)
                    {
                        grid[i].UpdateOrCreateLinkData(i - 1, 1, this);
                    }
                }

            }
            if (i + Params.CELL_SIZE < Params.CELL_SIZE * Params.CELL_SIZE && Mathf.Abs(cell.h[i + Params.CELL_SIZE] - my_h) > 0)
            {
                if (cell.structure[i] == 4 || cell.structure[i] == 8)
                {
                    if (cell.h[i + Params.CELL_SIZE] - my_h == 1)
                    {
                        grid[i].UpdateOrCreateLinkData(i + Params.CELL_SIZE, 0, this);
                    }
                    else
                    {
                        grid[i].UpdateOrCreateLinkData(i + Params.CELL_SIZE, 1, this);
                    }

                }
                else
                {
                    grid[i].UpdateOrCreateLinkData(i + Params.CELL_SIZE, 1, this);
                }
            }
            if (i - Params.CELL_SIZE >= 0 && Mathf.Abs(cell.h[i - Params.CELL_SIZE] - my_h) > 0)
            {
                // Same rule for the step to i - CELL_SIZE with stairs 3 and 7, falling back to the
                // neighbour's link as above.
                if ((cell.structure[i] == 3 || cell.structure[i] == 7) && cell.h[i - Params.CELL_SIZE] - my_h == 1)
                {
                    grid[i].UpdateOrCreateLinkData(i - Params.CELL_SIZE, 0, this);
                }
                else
                {
                    if (grid[i - Params.CELL_SIZE].GetLinkData(i).data != 0)
                    {
                        grid[i].UpdateOrCreateLinkData(i - Params.CELL_SIZE, 1, this);
                    }
                }
            }

            // Steps to i ± 7 and i ± 9 are blocked whenever the heights differ.
            if (i + 7 < Params.CELL_SIZE * Params.CELL_SIZE && Mathf.Abs(cell.h[i + 7] - my_h) > 0)
            {

                grid[i].UpdateOrCreateLinkData(i + 7, 1, this);
            }
            if (i + 9 < Params.CELL_SIZE * Params.CELL_SIZE && Mathf.Abs(cell.h[i + 9] - my_h) > 0)
            {

                grid[i].UpdateOrCreateLinkData(i + 9, 1, this);
            }
            if (i - 7 > 0 && Mathf.Abs(cell.h[i - 7] - my_h) > 0)
            {

                grid[i].UpdateOrCreateLinkData(i - 7, 1, this);
            }
            if (i - 9 >= 0 && Mathf.Abs(cell.h[i - 9] - my_h) > 0)
            {

                grid[i].UpdateOrCreateLinkData(i - 9, 1, this);
            }

        }
    }

    /// <summary>
    /// Advances along the path: the first marker becomes selectedNode and current_node, which is
    /// saved, and the marker is removed. With one marker left, a ripe crop there is picked up, or a
    /// pending interaction runs facing that tile. Finally, the highlights of the selected tool are
    /// refreshed around the new tile.
    /// </summary>
    public void NextNode()
    {
        string markText = markers[0].name.Replace("Marker ", string.Empty);
        selectedNode = grid[int.Parse(markText)];
        current_node = selectedNode.idx;
        AppPlayerPrefs.recordValue("current_node", current_node.ToString(), AppPlayerPrefs.PARAM_TYPE.INT);
        if (markers.Count > 0)
        {
            markers.RemoveAt(0);
        }

        if (markers.Count > 0)
        {
            if (markers.Count == 1)
            {
                if (checkHarvest(int.Parse(markers[0].name.Replace("Marker ", string.Empty))))
                {
                    return;
                }

                if (dest_interactable)
                {
                    dest_interactable = false;
                    character.transform.LookAt(markers[0].transform);
                    character.transform.localEulerAngles = new Vector3(0, character.transform.localEulerAngles.y, 0);
                    characterInteraction(int.Parse(markers[0].name.Replace("Marker ", string.Empty)));
                    markers.RemoveAt(0);
                    stopCharacter();
                    return;
                }
            }

            // At night without a lantern, a walk with more than two steps left is cancelled with a
            // message.
            if (MainActivity.getInstance().b_night_afraid && markers.Count > 2 && !MainActivity.getInstance().Main_GUI.b_lantern)
            {
                
                stopCharacter();
                markers.Clear();
                MainActivity.getInstance().TypeTextMessage(Language.Get("night_afraid", "Mun_dialog"), 10);
                return;
            }

            // The character now heads for the next marker.
            character.dest_point = markers[0].transform;
        }
        if (Main_GUI.selected_tool == Params.Tool.PICKAXE)
        {
            showRocksNodes();
        }
        else if (Main_GUI.selected_tool == Params.Tool.SAW)
        {
            showVegetationNodes();

        }
        else if (Main_GUI.selected_tool == Params.Tool.HOE)
        {
            if (Main_GUI.selected_hability == "till")
            {
                showCultivateNodes();
            }
            else if (Main_GUI.selected_hability == "harvest" )
            {
                showHarvestNodes();

            }
            
        }
        else if (Main_GUI.selected_tool == Params.Tool.HAMMER && Main_GUI.selected_hability == "destroy")
        {
            showStructureNodes();
        }

    }

    /// <summary>
    /// Picks up a ripe crop on next_node_id, meaning a code above 0 with the block's ready flag
    /// set. It stops, faces the tile and plays the pickup action, and WaitEndGetHarvest adds the
    /// yield. Returns true so callers stop further handling.
    /// </summary>
    public bool checkHarvest(int next_node_id){
        if (cell.harvest[next_node_id] > 0 && nodes[next_node_id].GetComponent<BlockController>().b_harvest_ready)
        {
            stopCharacter();
            character.transform.LookAt(nodes[next_node_id].transform);
            character.transform.localEulerAngles = new Vector3(0, character.transform.localEulerAngles.y, 0);
            character.ChangeActionTo(Character.action.PICKUP);
            StartCoroutine(WaitEndGetHarvest(next_node_id));
            return true;
        }
        return false;
    }

    /// <summary>
    /// Codes 17 to 22 are tiles the character uses rather than stands on. Returns false while
    /// dest_interactable is set, so a pending interaction is not treated as a new one.
    /// </summary>
    public bool checkInteractable(int idx)
    {
        if (dest_interactable)
        {
            return false;
        }
        if (cell.structure[idx] == 17 || cell.structure[idx] == 18 || cell.structure[idx] == 19 || cell.structure[idx] == 20 || cell.structure[idx]==21 || cell.structure[idx] == 22)
        {
            return true;
        }
        return false;
    }

    public void UpdateNeighbours()
    {
            UpdateMarked();
    }
    /// <summary>
    /// Spawned once per path node by GeneratePath; each marker's name carries its node index.
    /// </summary>
    public GameObject pathMarkerFab;
    /// <summary>
    /// Node the character occupies: the start of every path and the centre of every highlight
    /// search.
    /// </summary>
    public MapNavNode selectedNode;
    /// <summary>
    /// Tapped destination node and end of the path; it is compared to decide whether a tap repeats
    /// the last target.
    /// </summary>
    public MapNavNode altSelectedNode;
    public Camera cam;

    /// <summary>
    /// Time of the last press not made over UI. A release within 0.2 s of it counts as a tap.
    /// </summary>
    float ini_time;

    /// <summary>
    /// Set when the current path ends at an interactable tile, so NextNode runs the interaction on
    /// arrival instead of stepping onto it.
    /// </summary>
    bool dest_interactable = false;

    /// <summary>
    /// Handles taps. Presses over UI are not timed, and only a release within 0.2 s counts, so
    /// drags do not move the character. The tap raycasts the Tiles layer, and the hit may be a
    /// tile, monster, animal, landmark, fish signal or edit handle; each case sets markText to the
    /// tile the character should walk to.
    /// </summary>
    protected void Update()
    {

        if (Input.GetMouseButtonDown(0))
        {
            if (!UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject(Input.touchCount > 0 ? Input.GetTouch(0).fingerId : -1))
            {
                ini_time = Time.time;
            }
        }
        else if (Input.GetMouseButtonUp(0) && Time.time - ini_time < .2f)
        {
            // When CanMove is false, the tap is cancelled with a message.
            if(!ItemsActivity.getInstance().CanMove()){

                MainActivity.getInstance().TypeTextMessage(Language.Get("cant_move", "Mun_dialog"), 6);
                return;
            }
            dest_interactable = false;
            Ray ray = cam.ScreenPointToRay(Input.mousePosition);
            location_target = null;
            RaycastHit hit;
            // Only colliders on the Tiles layer, within 100 units, are hit.
            int layer_mask = 1 << LayerMask.NameToLayer("Tiles");
            if (Physics.Raycast(ray, out hit, 100, layer_mask))
            {
                GameObject obj = hit.collider.gameObject;
                string markText = obj.name.Replace("Tile ", string.Empty);

                int aux = -1;
                if (!character.combat_enabled && !character.b_action_locked)
                {
                    // Tapping a living monster: with the bow it attacks at range; otherwise the
                    // walk targets the monster's tile and the monster waits for the character.
                    if (obj.transform.parent.GetComponent<MonsterController>() && obj.transform.parent.GetComponent<MonsterController>().monster_action!=MonsterController.action.DEATH)
                    {
                        enemy_target = obj.transform.parent.GetComponent<MonsterController>();
                        if (MainActivity.getInstance().Main_GUI.selected_tool == Params.Tool.BOW)
                        {
                            character.PrepareCombat(enemy_target);
                            character.ChangeActionTo(Character.action.ATTACK);

                        }
                        else
                        {
                            markText = enemy_target.current_block_id.ToString();
                            enemy_target.WaitForCharacter();
                        }
                    }
                    else
                    {
                        character.ChangeActionTo(Character.action.FREE);
                        enemy_target = null;
                    }

                    // Animals that are not following the character redirect the walk to their
                    // tile.
                    if (obj.transform.GetComponent<AnimalController>() && obj.transform.GetComponent<AnimalController>().animal_action!=AnimalController.action.FOLLOW)
                    {
                        animal_target = obj.transform.GetComponent<AnimalController>();
                        markText = animal_target.current_block_id.ToString();
                    }


                    // Landmarks redirect the walk to their enter tile, and the interaction runs at
                    // once if the character already stands there.
                    if (obj.transform.GetComponent<LocationController>())
                    {
                        location_target = obj.transform.GetComponent<LocationController>();
                        markText = location_target.enter_block_id.ToString();

                        if (location_target.enter_block_id == selectedNode.idx)
                        {
                            interactLocation();
                        }
                    }

                    // Fishing needs the signal within 2.1 units, a rod, and shrimp or larva as
                    // bait. The signal is hidden when the fishing action opens.
                    if (obj.transform.name == "Fish_signal" && Vector3.Distance(character.transform.position, obj.transform.position) < 2.1f)
                    {
                        float altura_inicial = character.transform.position.y;
                        if (Mathf.Abs(altura_inicial-obj.transform.position.y)>.5f)
                        {

                            float altura_final = character.transform.position.y;
                            if (Mathf.Abs(altura_final - obj.transform.position.y) < .6f)
                            {
                                character.transform.LookAt(obj.transform);
                                character.transform.localEulerAngles = new Vector3(0, character.transform.localEulerAngles.y, 0);
                                SoundManagerActivity.getInstance().PlaySound(SoundManagerActivity.bubbles, 0f, false, .3f);
                                if (ItemsActivity.getInstance().getInventoryNumObject("FISHINGROD") == 0)
                                {
                                    MainActivity.getInstance().TypeTextMessage(Language.Get("no_fishing_rod", "Mun_dialog"), 6);
                                }
                                else if (ItemsActivity.getInstance().getInventoryNumObject("SHRIMP") == 0 && ItemsActivity.getInstance().getInventoryNumObject("LARVA") == 0)
                                {

                                    MainActivity.getInstance().TypeTextMessage(Language.Get("no_bait", "Mun_dialog"), 6);
                                }
                                else
                                {
                                    MainActivity.getInstance().Actions_GUI.showAction(ActionsGUI.Action.FISHING);
                                    obj.SetActive(false);
                                }
                            }
                        }
                    }

                }
                else
                {
                    // During combat or a locked action, tapping a tile ends combat; any other tap
                    // is ignored.
                    if (int.TryParse(markText, out aux))
                    {
                        enemy_target = null;
                        character.EndCombat();
                        return;
                    }
                    else
                    {
                        return;
                    }
                }

                // Movement happens only outside shovel and build modes, and only when the hit, or
                // its redirect, gives a tile number.
                if (!b_edit_mode && !b_structure_mode && int.TryParse(markText, out aux))
                {
                    ClearMarkedNodes();

                    if (b_add_rock)
                    {
                        // Integer Random.Range excludes its upper bound, so rocks and trees get
                        // codes 1 to 11, and a decoration always gets 1.
                        cell.rocks[aux] = UnityEngine.Random.Range(1, 12);
						SaveCellData();
                        Debug.Log("ROCK ADD");
                    }

                    if (b_add_tree)
                    {
                        cell.vegetation[aux] = UnityEngine.Random.Range(1, 12);
						SaveCellData();
                        Debug.Log("TREE ADD");
                    }

                    if (b_add_decoration)
                    {
                        cell.decoration[aux] = UnityEngine.Random.Range(1, 2);
						SaveCellData();
                        Debug.Log("deco ADD");
                    }

                    if (b_add_structure)
                    {
                        cell.structure[aux] = 98;
						SaveCellData();
                        Debug.Log("struct ADD");
                    }

                    if (b_add_water)
                    {
                        cell.water_level[aux] = 4;
						SaveCellData();
                        Debug.Log("water ADD");
                    }

                    if (aux == current_node)
                    {
                        character.gameObject.GetComponent<Collider>().enabled = false;
                        character.gameObject.GetComponent<Collider>().enabled = true;
                    }

                    // Interactable tiles are invalid for pathing. A distant one is removed from
                    // invalidNodes just long enough for GeneratePath to end on it, and is added
                    // back below. An adjacent one is used at once.
                    if (!invalidNodes.Contains(grid[aux]) || checkInteractable(aux))
                    {
                        if (grid[aux] != altSelectedNode)
                        {
                            altSelectedNode = grid[aux];
                            if (checkInteractable(aux))
                            {
                                if (Distance(selectedNode.idx, aux) == 1)
                                {
                                    character.transform.LookAt(nodes[aux].transform);
                                    character.transform.localEulerAngles = new Vector3(0, character.transform.localEulerAngles.y, 0);
                                    characterInteraction(aux);
                                    altSelectedNode = null;
                                }
                                else
                                {

                                    invalidNodes.Remove(grid[aux]);
                                }

                            }
                            

                            // Tapping the current tile when it is an exit toggles the BoxCollider
                            // off and on, unless a load is running, and returns without building a
                            // path.
                            if(altSelectedNode == selectedNode && cell.checkOutput(selectedNode.idx))
                            {
                                if (!b_cell_loading)
                                {
                                    character.gameObject.GetComponent<BoxCollider>().enabled = false;
                                    character.gameObject.GetComponent<BoxCollider>().enabled = true;
                                }
                                    return;

                            }

                        }
                        else{
                            
                            // A repeated tap on the same interactable target follows the same
                            // adjacent-or-path rule.
                            if (checkInteractable(aux))
                            {
                                if (Distance(selectedNode.idx, aux) == 1)
                                {
                                    character.transform.LookAt(nodes[aux].transform);
                                    character.transform.localEulerAngles = new Vector3(0, character.transform.localEulerAngles.y, 0);
                                    characterInteraction(aux);
                                    altSelectedNode = null;
                                }
                                else
                                {
                                    invalidNodes.Remove(grid[aux]);
                                    altSelectedNode = grid[aux]; 
                                }
                                
                            }

                        }
                    }

                    // GeneratePath builds the markers from selectedNode to altSelectedNode.
                    UpdateMarked();
                    GeneratePath();

                    // Re-adding the interactable tile keeps it off-limits for later paths, and
                    // dest_interactable makes NextNode use it on the last step.
                    if (checkInteractable(aux))
                    {
                        if (!invalidNodes.Contains(grid[aux])){
                            invalidNodes.Add(grid[aux]);
                        }
                        dest_interactable = true;

                    }

                    // With a path, the destination marker shows on the tapped object, or below a
                    // landmark's icon. A one-step path also checks the target for a ripe crop.
                    if (markers.Count > 0)
                    {
                        dest_point_signal.SetActive(true);
                        dest_point_signal.transform.position = obj.transform.position + new Vector3(0, .1f, 0);
                        if (obj.GetComponent<LocationController>())
                        {
                            dest_point_signal.transform.position = obj.GetComponent<LocationController>().icon_position.position - new Vector3(0, 1.3f, 0);
                        }

                        if (markers.Count == 1)
                        {
                            checkHarvest(aux);

                        }
                    }
                    else
                    {
                        // With no path, the character stops and the tapped tile is still checked
                        // for a crop.
                        dest_point_signal.SetActive(false);
                        stopCharacter();
                        checkHarvest(aux);

                    }

                    // A monster one step away starts combat preparation.
                    if (enemy_target != null && markers.Count == 1)
                    {
                        character.PrepareCombat(enemy_target);
                    }
                }

                //STRUCTURES
                if (obj.name == "EditTile")
                {
                    // Edit highlights are children of a tile, so the tile id comes from the
                    // parent's Tile N name. With zero energy (PE) nothing happens; otherwise the
                    // selected tool starts its action, and the matching WaitEnd coroutine applies
                    // the change when the action ends.
                    string markText2 = obj.transform.parent.name.Replace("Tile ", string.Empty);
                    aux = -1;
                    if (int.TryParse(markText2, out aux))
                    {

                        if (ItemsActivity.getInstance().getStatusParam("PE") == 0)
                        {
                            MainActivity.getInstance().TypeTextMessage(Language.Get("no_energy", "Mun_dialog"), 6);
                        }
                        else if (Main_GUI.selected_tool == Params.Tool.SHOVEL)
                        {//DIG
                            // Raising needs soil in the inventory; lowering returns soil in
                            // WaitEndDig.
                            if (b_up && ItemsActivity.getInstance().getInventoryNumObject("SOIL") == 0)
                            {
                                MainActivity.getInstance().TypeTextMessage(Language.Get("no_soil", "Mun_dialog"), 5);
                            }
                            else
                            {
                                character.transform.LookAt(nodes[aux].transform);
                                character.transform.localEulerAngles = new Vector3(0, character.transform.localEulerAngles.y, 0);
                                character.ChangeActionTo(Character.action.DIG);
                                StartCoroutine(WaitEndDig(aux));
                            }
                        }

                        else if (Main_GUI.selected_tool == Params.Tool.HAMMER)
                        {//BUILD
                            character.transform.LookAt(nodes[aux].transform);
                            character.transform.localEulerAngles = new Vector3(0, character.transform.localEulerAngles.y, 0);
                            character.ChangeActionTo(Character.action.BUILD);
                            StartCoroutine(WaitEndBuild(aux));
                        }
                        else if (Main_GUI.selected_tool == Params.Tool.PICKAXE)
                        {//DESTROY
                            character.transform.LookAt(nodes[aux].transform);
                            character.transform.localEulerAngles = new Vector3(0, character.transform.localEulerAngles.y, 0);
                            character.ChangeActionTo(Character.action.CHOP);
                            StartCoroutine(WaitEndChop(aux));
                        }
                        else if (Main_GUI.selected_tool == Params.Tool.HOE)
                        {
                            if (Main_GUI.selected_hability == "till")
                            {
                                character.transform.LookAt(nodes[aux].transform);
                                character.transform.localEulerAngles = new Vector3(0, character.transform.localEulerAngles.y, 0);
                                character.ChangeActionTo(Character.action.CULTIVATE);
                                StartCoroutine(WaitEndCultivate(aux));
                            }
                            else if (Main_GUI.selected_hability == "harvest")
                            {
                                character.transform.LookAt(nodes[aux].transform);
                                character.transform.localEulerAngles = new Vector3(0, character.transform.localEulerAngles.y, 0);
                                character.ChangeActionTo(Character.action.PLANT);
                                StartCoroutine(WaitEndHarvest(aux));
                            }
                            
                        }
                        else if (Main_GUI.selected_tool == Params.Tool.SAW)
                        {

                            character.transform.LookAt(nodes[aux].transform);
                            character.transform.localEulerAngles = new Vector3(0, character.transform.localEulerAngles.y, 0);
                            character.ChangeActionTo(Character.action.CUT);
                            StartCoroutine(WaitEndCut(aux));
                        }

                    }


                }

                // Fence side handles are named EditSide followed by a number and sit two levels
                // below the tile object. The number becomes the fence digit that WaitEndBuild
                // sets.
                if (obj.name.Contains("EditSide"))
                {
                    Debug.Log("Edit");
                    string markText2 = obj.transform.parent.parent.name.Replace("Tile ", string.Empty);
                    int idx = -1;
                    idx = int.Parse(markText2);
                    markText2 = obj.transform.name.Replace("EditSide", string.Empty);
                    int id_side = -1;
                    id_side = int.Parse(markText2);
                    if (Main_GUI.selected_tool == Params.Tool.HAMMER)
                    {
                        character.transform.LookAt(obj.transform);
                        character.transform.localEulerAngles = new Vector3(0, character.transform.localEulerAngles.y, 0);
                        character.ChangeActionTo(Character.action.BUILD);
                        StartCoroutine(WaitEndBuild(idx, id_side));
                    }
                }
            }

        }
        // Each frame, the character's destination is refreshed to the first remaining marker.
        if (markers.Count > 0)
        {
            character.dest_point = markers[0].transform;
        }
    }

    /// <summary>
    /// Highlights only the target tile and waits for the chop action to end. It then lowers the
    /// rock code by 4 and redraws it, so code 6 becomes 2 and then -1, which removes the rocks. The
    /// rock model is looked up by its Rocks name before the replacement is drawn.
    /// </summary>
    IEnumerator WaitEndChop(int idx)
    {
        clearEditNodes();
        nodes[idx].GetComponent<BlockController>().enableEdit();
        while (character.character_action == Character.action.CHOP)
        {
            yield return new WaitForEndOfFrame();
        }

        cell.rocks[idx] = Mathf.Clamp(cell.rocks[idx] - 4, -1, 100);
        Destroy(Extensions.FindChildByName(nodes[idx].transform, "Rocks").gameObject);
        SetRocks(nodes[idx].transform, idx);
        GameObject rocks_hit = UnityEngine.Object.Instantiate<GameObject>(TemplatesActivity.getInstance().getTemplateGObyName("RocksHit"));
        rocks_hit.transform.SetParent(nodes[idx].transform);
        rocks_hit.transform.localPosition = new Vector3(0f, 0.2f, 0f);
        SoundManagerActivity.getInstance().PlaySound(SoundManagerActivity.rock_drop, 0f, false, 0.4f);

        // Cell 127 yields one volcanic stone. Elsewhere the yield is stone, 1 + PICKAXE_LV of it,
        // plus a bonus on a 1 in 20 roll or with luck: ice in rows 0-1, volcanic stone beyond row
        // 9, and otherwise metal, silver or gold split 5/3/2 out of ten.
        if(current_cell == 127){
            ItemsActivity.getInstance().addInventoryNumObject("VOLCANIC_STONE", 1, true);
        }else{
            ItemsActivity.getInstance().addInventoryNumObject("STONE", 1 + int.Parse(AppPlayerPrefs.getValue("PICKAXE_LV", AppPlayerPrefs.PARAM_TYPE.INT)), true);
            if (UnityEngine.Random.Range(0, 20) == 0 || character.b_luck){
                SoundManagerActivity.getInstance().PlaySound(SoundManagerActivity.alert, 0f, false, 0.3f);
                SoundManagerActivity.getInstance().PlaySound(SoundManagerActivity.suprise, 0f, false, 0.3f);
                int region= current_cell / Params.WORLD_SIZE;
                if (region < 2)
                {
                    ItemsActivity.getInstance().addInventoryNumObject("ICE", 1, true);
                }else if(region>9){
                    ItemsActivity.getInstance().addInventoryNumObject("VOLCANIC_STONE", 1, true);
                }else{
                    int aux = UnityEngine.Random.Range(0, 10);
                    if(aux<5){
                        ItemsActivity.getInstance().addInventoryNumObject("METAL", 1, true);
                    }else if(aux<8){
                        ItemsActivity.getInstance().addInventoryNumObject("SILVER_STONE", 2, true);
                    }else{
                        ItemsActivity.getInstance().addInventoryNumObject("GOLD_STONE", 2, true);
                    }
                    MainActivity.getInstance().TypeTextMessage(Language.Get("rock_material", "Mun_dialog"), 1);
                }
           }
        }
        nodes[idx].GetComponent<BlockController>().disableEdit();
        showRocksNodes();
        SaveCellData();

        // Clearing the last rock on tile 37 of cell 82 moves quest 82 to phase 2.
        if (current_cell == 82 && idx == 37 && cell.rocks[idx] == -1)
        {
            AppPlayerPrefs.recordValue("current_quest_82_phase", "2", AppPlayerPrefs.PARAM_TYPE.INT);
        }

        // Experience scales with level: twice the current level for each chop.
        Params.increaseExp(2*ItemsActivity.getInstance().getStatusParam("LEVEL"));
    }

    IEnumerator WaitEndCut(int idx)
    {
        clearEditNodes();
        nodes[idx].GetComponent<BlockController>().enableEdit();
        while (character.character_action == Character.action.CUT)
        {
            yield return new WaitForEndOfFrame();
        }
        // Works the same way as rocks: subtracting 4 steps the vegetation prefab down by one and
        // keeps the rotation. When the value falls below 0 it is clamped to -1, the tree is gone,
        // and SetVegetation draws nothing. A flower (code 12 and up) is cut away whole.
        bool b_flower = cell.vegetation[idx] >= 12;
        cell.vegetation[idx] = b_flower ? -1 : Mathf.Clamp(cell.vegetation[idx] - 4, -1, 100);
        Destroy(Extensions.FindChildByName(nodes[idx].transform, b_flower ? "Flower" : "Vegetation").gameObject);
        SetVegetation(nodes[idx].transform, idx, true);
        GameObject leaves_hit = UnityEngine.Object.Instantiate<GameObject>(TemplatesActivity.getInstance().getTemplateGObyName("LeavesHit"));
        leaves_hit.transform.SetParent(nodes[idx].transform);
        leaves_hit.transform.localPosition = new Vector3(0f, 0.3f, 0f);
        // Rows below 10 give wood, 1 + SAW_LV of it, and on a 1 in 6 roll or with luck a magic
        // seed in rows 0-1, an acorn in rows 2-7 or an apple from row 8 on. Rows 10 and up instead
        // roll 1 in 4 for thorns and separately 1 in 4 for cactus water.
        if (current_cell / Params.WORLD_SIZE < 10)
        {
            ItemsActivity.getInstance().addInventoryNumObject("WOOD", 1 + int.Parse(AppPlayerPrefs.getValue("SAW_LV", AppPlayerPrefs.PARAM_TYPE.INT)), true);

            if (UnityEngine.Random.Range(0, 6) == 0 || character.b_luck){
                if(current_cell / Params.WORLD_SIZE<=1){
                    ItemsActivity.getInstance().addInventoryNumObject("MAGIC_SEED", 1, true);
                    SoundManagerActivity.getInstance().PlaySound(SoundManagerActivity.suprise, 0f, false, 0.3f);
                }
                if (current_cell / Params.WORLD_SIZE > 1 && current_cell / Params.WORLD_SIZE < 8){
                    ItemsActivity.getInstance().addInventoryNumObject("ACORN", 1, true);
                    SoundManagerActivity.getInstance().PlaySound(SoundManagerActivity.suprise, 0f, false, 0.3f);
                }
                else if(current_cell / Params.WORLD_SIZE >= 8){
                    ItemsActivity.getInstance().addInventoryNumObject("APPLE", 1, true);
                    SoundManagerActivity.getInstance().PlaySound(SoundManagerActivity.suprise, 0f, false, 0.3f);
                }
            }
        }
        else
        {
            if (UnityEngine.Random.Range(0, 4) == 0 || character.b_luck){
                ItemsActivity.getInstance().addInventoryNumObject("THORNS", 1, true);
                SoundManagerActivity.getInstance().PlaySound(SoundManagerActivity.suprise, 0f, false, 0.3f);
            }
            if (UnityEngine.Random.Range(0, 4) == 0 || character.b_luck)
            {
                character.drinkSomething(0, 50, true, true);
                MainActivity.getInstance().TypeTextMessage(Language.Get("cactus_water", "Mun_dialog"));
                SoundManagerActivity.getInstance().PlaySound(SoundManagerActivity.suprise, 0f, false, 0.3f);
            }
        }
        nodes[idx].GetComponent<BlockController>().disableEdit();
        showVegetationNodes();
        SaveCellData();
        Params.increaseExp(2 * ItemsActivity.getInstance().getStatusParam("LEVEL"));
    }

    /// <summary>
    /// After one second, grows a random tree code from 0 to 11 on the current tile if it is empty
    /// valid ground; otherwise it shows no_grown.
    /// </summary>
    public void GrownOneVegetation()
    {
        StartCoroutine(WaitforGrownOne());
    }

    IEnumerator WaitforGrownOne()
    {
        yield return new WaitForSeconds(1);
        if (cell.vegetation[selectedNode.idx] == -1 && checkForValidBlock(selectedNode.idx))
        {
            cell.vegetation[selectedNode.idx] = UnityEngine.Random.Range(0, 12);
            SetVegetation(nodes[selectedNode.idx].transform, selectedNode.idx, true);
            SaveCellData();
        }else{

            MainActivity.getInstance().TypeTextMessage(Language.Get("no_grown", "Mun_dialog"));
        }
    }

    /// <summary>
    /// Grows random trees at once on the current tile and on each neighbour that is empty valid
    /// ground no more than one level below it, then saves a single time.
    /// </summary>
    public void GrownVegetation()
    {
        if (cell.vegetation[selectedNode.idx] == -1 && checkForValidBlock(selectedNode.idx))
        {
            cell.vegetation[selectedNode.idx] = UnityEngine.Random.Range(0, 12);
            SetVegetation(nodes[selectedNode.idx].transform, selectedNode.idx, true);
        }
        

        if (selectedNode.idx + 1 < Params.CELL_SIZE * Params.CELL_SIZE && (selectedNode.idx + 1) % Params.CELL_SIZE != 0 && cell.vegetation[selectedNode.idx + 1] == -1 
            && (cell.h[selectedNode.idx] - cell.h[selectedNode.idx + 1]) <= 1 && checkForValidBlock(selectedNode.idx + 1))
        {
            cell.vegetation[selectedNode.idx + 1] = UnityEngine.Random.Range(0, 12);
            SetVegetation(nodes[selectedNode.idx + 1].transform, selectedNode.idx + 1, true);
        }
        if (selectedNode.idx - 1 >= 0 && (selectedNode.idx) % Params.CELL_SIZE != 0 && cell.vegetation[selectedNode.idx - 1] == -1
            && (cell.h[selectedNode.idx] - cell.h[selectedNode.idx - 1]) <= 1 && checkForValidBlock(selectedNode.idx - 1))
        {
            cell.vegetation[selectedNode.idx - 1] = UnityEngine.Random.Range(0, 12);
            SetVegetation(nodes[selectedNode.idx - 1].transform, selectedNode.idx - 1, true);
        }

        if (selectedNode.idx + Params.CELL_SIZE < Params.CELL_SIZE * Params.CELL_SIZE && cell.vegetation[selectedNode.idx + Params.CELL_SIZE] == -1
            && (cell.h[selectedNode.idx] - cell.h[selectedNode.idx + Params.CELL_SIZE]) <= 1 &&  checkForValidBlock(selectedNode.idx + Params.CELL_SIZE))
        {
            cell.vegetation[selectedNode.idx + Params.CELL_SIZE] = UnityEngine.Random.Range(0, 12);
            SetVegetation(nodes[selectedNode.idx + Params.CELL_SIZE].transform, selectedNode.idx + Params.CELL_SIZE, true);
        }
        if (selectedNode.idx - Params.CELL_SIZE >= 0 && cell.vegetation[selectedNode.idx - Params.CELL_SIZE] == -1
            && (cell.h[selectedNode.idx] - cell.h[selectedNode.idx - Params.CELL_SIZE]) <= 1 && checkForValidBlock(selectedNode.idx - Params.CELL_SIZE))
        {
            cell.vegetation[selectedNode.idx - Params.CELL_SIZE] = UnityEngine.Random.Range(0, 12);
            SetVegetation(nodes[selectedNode.idx - Params.CELL_SIZE].transform, selectedNode.idx - Params.CELL_SIZE, true);
        }
        SaveCellData();
    }

    /// <summary>
    /// Toggles tilling after the action ends. An untilled tile (-1) becomes an empty field (0), any
    /// other code returns to -1, and the timer resets either way.
    /// </summary>
    IEnumerator WaitEndCultivate(int idx)
    {
        clearEditNodes();
        nodes[idx].GetComponent<BlockController>().enableEdit();
        while (character.character_action == Character.action.CULTIVATE)
        {
            yield return new WaitForEndOfFrame();
        }

        cell.harvest_time[idx] = 0;
        if (cell.harvest[idx] == -1)
        {
            cell.harvest[idx] = 0;
            nodes[idx].GetComponent<BlockController>().enableCultivate();
            
        }
        else
        {
            cell.harvest[idx] = -1;
            nodes[idx].GetComponent<BlockController>().disableCultivate();
        }
        nodes[idx].GetComponent<BlockController>().disableEdit();
        Main_GUI.selectHability(2);
        SaveCellData();
        Params.increaseExp(2 * ItemsActivity.getInstance().getStatusParam("LEVEL"));
    }

    /// <summary>
    /// Plants the selected seed. The harvest code becomes the seed's enum value with timer 0, one
    /// seed leaves the inventory, and quests are told. Highlights stay up while seeds remain;
    /// otherwise the ability switches back.
    /// </summary>
    IEnumerator WaitEndHarvest(int idx)
    {
        clearEditNodes();
        nodes[idx].GetComponent<BlockController>().enableEdit();
        while (character.character_action == Character.action.PLANT)
        {
            yield return new WaitForEndOfFrame();
        }

        cell.harvest[idx] = (int)Main_GUI.selected_harvest;
        cell.harvest_time[idx] = 0;
        ItemsActivity.getInstance().removeInventoryNumObject(Main_GUI.selected_harvest.ToString(), 1, true);
        QuestActivity.getInstance().CheckCondition(Main_GUI.selected_harvest);

        nodes[idx].GetComponent<BlockController>().enableHarvest(cell.harvest[idx], 0);
        nodes[idx].GetComponent<BlockController>().disableEdit();
        if (ItemsActivity.getInstance().getInventoryNumObject(Main_GUI.selected_harvest.ToString()) > 0)
        {
            showHarvestNodes();
        }
        else
        {
            Main_GUI.selectHability(1);
        }
        SaveCellData();
        Params.increaseExp(2 * ItemsActivity.getInstance().getStatusParam("LEVEL"));
    }

    /// <summary>
    /// Waits for the pickup action, then adds the crop named by the harvest enum, 1 + HOE_LV of it.
    /// The tile returns to an empty field (0) with its crop model removed, and the harvest is
    /// counted in n_harvest.
    /// </summary>
    IEnumerator WaitEndGetHarvest(int idx)
    {
        while (character.character_action == Character.action.PICKUP)
        {
            yield return new WaitForEndOfFrame();
        }
        ItemsActivity.getInstance().addInventoryNumObject(((Params.Harvest)cell.harvest[idx]).ToString(), 1 + int.Parse(AppPlayerPrefs.getValue("HOE_LV", AppPlayerPrefs.PARAM_TYPE.INT)), true);
        cell.harvest[idx] = 0;
        cell.harvest_time[idx] = 0;
        nodes[idx].GetComponent<BlockController>().harvest_alert.SetActive(false);
        Destroy(nodes[idx].GetComponent<BlockController>().new_harvest);

        GameObject explosion = UnityEngine.Object.Instantiate<GameObject>(TemplatesActivity.getInstance().getTemplateGObyName("Death_explosion"));
        explosion.transform.SetParent(nodes[idx].transform);
        explosion.transform.localPosition = new Vector3(0f, 0.1f, 0f);

        SaveCellData();
        Params.increaseExp(2 * ItemsActivity.getInstance().getStatusParam("LEVEL"));
        int n_harvest = int.Parse(AppPlayerPrefs.getValue("n_harvest", AppPlayerPrefs.PARAM_TYPE.INT));
        AppPlayerPrefs.recordValue("n_harvest", (n_harvest + 1).ToString(), AppPlayerPrefs.PARAM_TYPE.INT);
    }

    /// <summary>
    /// Completes a hammer action on tile idx. idx_offset is the selected tile minus idx, so -1
    /// means idx is the next tile. Destroy mode removes the structure and refunds half its
    /// materials; build mode writes the code for structure_type and takes the full cost.
    /// </summary>
    IEnumerator WaitEndBuild(int idx, int id_side = 0)
    {
        clearEditNodes();
        if (Main_GUI.selected_hability == "destroy")
        {
            nodes[idx].GetComponent<BlockController>().enableEdit();

            if (MainActivity.getInstance().tuto_arrow.activeSelf)
            {
                MainActivity.getInstance().HideTutoArrow();
                MainActivity.getInstance().Main_GUI.hideTutoArrow();
            }

        }
        else
        {
            nodes[idx].GetComponent<BlockController>().enableEdit();
        }

        while (character.character_action == Character.action.BUILD)
        {
            yield return new WaitForEndOfFrame();
        }

        int idx_offset = selectedNode.idx - idx;
        int direction = 1;
        if (Main_GUI.selected_hability == "destroy")
        {
            // Removing a bridge resets the tile's height to its water level, which is -1 for a
            // bridge over a void.
            if (cell.structure[idx] > 8 && cell.structure[idx] < 17)
            {
                cell.h[idx] = cell.water_level[idx];
            }
            // Codes up to 10000 have a Structure child to destroy; fences are cleared through the
            // block instead.
            if (cell.structure[idx] < 10000)
            {
                Destroy(Extensions.FindChildByName(nodes[idx].transform, "Structure").gameObject);
            }
            else
            {
                nodes[idx].GetComponent<BlockController>().disableFences();
            }
            Params.Structure structure = nodes[idx].GetComponent<BlockController>().current_structure;
            // Refunds use integer halves, so a cost of 5 returns 2 and a cost of 1 returns none.
            ItemsActivity.getInstance().addInventoryNumObject(MainActivity.getInstance().builds_manager.builds[(int)structure].materials[0].key, MainActivity.getInstance().builds_manager.builds[(int)structure].materials[0].number / 2, true);
            if (MainActivity.getInstance().builds_manager.builds[(int)structure].materials.Count > 1)
            {
                ItemsActivity.getInstance().addInventoryNumObject(MainActivity.getInstance().builds_manager.builds[(int)structure].materials[1].key, MainActivity.getInstance().builds_manager.builds[(int)structure].materials[1].number / 2, true);
            }
            if (MainActivity.getInstance().builds_manager.builds[(int)structure].materials.Count > 2)
            {
                ItemsActivity.getInstance().addInventoryNumObject(MainActivity.getInstance().builds_manager.builds[(int)structure].materials[2].key, MainActivity.getInstance().builds_manager.builds[(int)structure].materials[2].number / 2, true);
            }
            // Removing a campfire or kitchen rechecks the night fear state.
            if (cell.structure[idx] == 17 || cell.structure[idx] == 20)
            {
                MainActivity.getInstance().UpdateNightAfraid();
            }
            cell.structure[idx] = -1;
            showStructureNodes();
            SoundManagerActivity.getInstance().PlaySound(SoundManagerActivity.structure_break, 0f, false, 0.4f);
            GameObject explosion = UnityEngine.Object.Instantiate<GameObject>(TemplatesActivity.getInstance().getTemplateGObyName("Death_explosion"));
            explosion.transform.SetParent(nodes[idx].transform);
            explosion.transform.localPosition = new Vector3(0f, 0.1f, 0f);
        }
        else
        {
            int n_structures = int.Parse(AppPlayerPrefs.getValue("n_structures", AppPlayerPrefs.PARAM_TYPE.INT));
            AppPlayerPrefs.recordValue("n_structures", (n_structures + 1).ToString(), AppPlayerPrefs.PARAM_TYPE.INT);
            SoundManagerActivity.getInstance().PlaySound(SoundManagerActivity.end_build, 0f, false, 0.3f);
            if (structure_type == "campfire")
            {
                cell.structure[idx] = 17;
                nodes[idx].GetComponent<BlockController>().enableStructure(Main_GUI.selected_structure, 17);
                QuestActivity.getInstance().CheckCondition(Main_GUI.selected_structure);

                // A new campfire clears the night fear at once.
                MainActivity.getInstance().b_night_afraid = false;
            }
            else if (structure_type == "well")
            {
                cell.structure[idx] = 18;
                nodes[idx].GetComponent<BlockController>().enableStructure(Main_GUI.selected_structure, 18);
                QuestActivity.getInstance().CheckCondition(Main_GUI.selected_structure);
            }
            else if (structure_type == "table")
            {
                cell.structure[idx] = 19;
                nodes[idx].GetComponent<BlockController>().enableStructure(Main_GUI.selected_structure, 19);
                QuestActivity.getInstance().CheckCondition(Main_GUI.selected_structure);
            }
            else if (structure_type == "fence")
            {

                
                nodes[idx].GetComponent<BlockController>().disableEdit();
                // Fence codes start from 10000, and setting digit id_side records one side.
                // Example: adding side 3 to 10100 gives 10110.
                char[] n_str = "10000".ToCharArray();
                if (cell.structure[idx] > 10000)
                {
                    
                    n_str = cell.structure[idx].ToString().ToCharArray();
                }
                n_str[id_side] = '1';
                cell.structure[idx] = int.Parse(new string(n_str));
                QuestActivity.getInstance().CheckCondition(Main_GUI.selected_structure);
                nodes[idx].GetComponent<BlockController>().enableStructure(Main_GUI.selected_structure, int.Parse(new string(n_str)));
                

            }
            else if (structure_type == "bridge")
            {
                // A bridge code is direction + 8 (9 to 12), plus 4 for stone (13 to 16).
                // Directions 1 and 2 lie on the ±1 axis and 3 and 4 on the ±CELL_SIZE axis,
                // matching checkNodeStructures.
                if (idx_offset == 1)
                {
                    direction = 2;
                }
                else if (idx_offset == -1)
                {
                    direction = 1;
                }
                else if (idx_offset == Params.CELL_SIZE)
                {
                    direction = 3;
                }
                else if (idx_offset == -Params.CELL_SIZE)
                {
                    direction = 4;
                }
                cell.structure[idx] = direction + 8;
				if (Main_GUI.selected_structure == Params.Structure.STONE_BRIDGE)
				{
					cell.structure[idx] =cell.structure[idx]+ 4;
				}
                // The bridge tile takes the current tile's height in the cell and the grid, so the
                // deck is walkable at that level.
                cell.h[idx] = grid[selectedNode.idx].h;
                grid[idx].h = grid[selectedNode.idx].h;
                grid[idx].localPosition = new Vector3(grid[idx].localPosition.x, grid[idx].h, grid[idx].localPosition.z);
                if (cell.isWaterBlock(idx))
                {
                    nodes[idx].GetComponent<BlockController>().enableStructure(Main_GUI.selected_structure, cell.structure[idx], cell.h[idx] - cell.water_level[idx] + 0.2f);
                }
                else
                {
                    nodes[idx].GetComponent<BlockController>().enableStructure(Main_GUI.selected_structure, cell.structure[idx]);
                }
            }
            else
            {
                // Any other type is stairs. They go on the lower tile, pointing at the higher one,
                // with codes 1 to 4 for wood and 5 to 8 for stone, matching the steps
                // UpdateInvalidNodes opens.
                AppPlayerPrefs.recordValue("stairs_tuto", "1", AppPlayerPrefs.PARAM_TYPE.INT);
                if (grid[idx].h > grid[selectedNode.idx].h)
                {
                    if (idx_offset == 1)
                    {
                        direction = 2;
                    }
                    else if (idx_offset == -1)
                    {
                        direction = 1;
                    }
                    else if (idx_offset == Params.CELL_SIZE)
                    {
                        direction = 3;
                    }
                    else if (idx_offset == -Params.CELL_SIZE)
                    {
                        direction = 4;
                    }
                    cell.structure[selectedNode.idx] = direction;
					if (Main_GUI.selected_structure == Params.Structure.STONE_STAIRS)
					{
						cell.structure[selectedNode.idx] =cell.structure[selectedNode.idx]+ 4;
					}
                    nodes[selectedNode.idx].GetComponent<BlockController>().enableStructure(Main_GUI.selected_structure, cell.structure[selectedNode.idx]);
                }
                else
                {
                    if (idx_offset == 1)
                    {
                        direction = 1;
                    }
                    else if (idx_offset == -1)
                    {
                        direction = 2;
                    }
                    else if (idx_offset == Params.CELL_SIZE)
                    {
                        direction = 4;
                    }
                    else if (idx_offset == -Params.CELL_SIZE)
                    {
                        direction = 3;
                    }
                    cell.structure[idx] = direction;
					if (Main_GUI.selected_structure == Params.Structure.STONE_STAIRS)
					{
						cell.structure[idx] =cell.structure[idx]+ 4;
					}
                    nodes[idx].GetComponent<BlockController>().enableStructure(Main_GUI.selected_structure, cell.structure[idx]);
                }
            }
            // Costs come from the builds_manager entry for the selected structure, which may list
            // up to three materials.
            ItemsActivity.getInstance().removeInventoryNumObject(MainActivity.getInstance().builds_manager.builds[(int)Main_GUI.selected_structure].materials[0].key, MainActivity.getInstance().builds_manager.builds[(int)Main_GUI.selected_structure].materials[0].number, true);
            if (MainActivity.getInstance().builds_manager.builds[(int)Main_GUI.selected_structure].materials.Count > 1)
            {
                ItemsActivity.getInstance().removeInventoryNumObject(MainActivity.getInstance().builds_manager.builds[(int)Main_GUI.selected_structure].materials[1].key, MainActivity.getInstance().builds_manager.builds[(int)Main_GUI.selected_structure].materials[1].number, true);

            }
            if (MainActivity.getInstance().builds_manager.builds[(int)Main_GUI.selected_structure].materials.Count > 2)
            {
                ItemsActivity.getInstance().removeInventoryNumObject(MainActivity.getInstance().builds_manager.builds[(int)Main_GUI.selected_structure].materials[2].key, MainActivity.getInstance().builds_manager.builds[(int)Main_GUI.selected_structure].materials[2].number, true);
            }
        }
        nodes[idx].GetComponent<BlockController>().disableEdit();

        if (Main_GUI.selected_hability == "destroy")
        {
            Main_GUI.selectHability(2);
        }
        else
        {
            Main_GUI.selectHability(1);
        }
        // SaveCellData also rebuilds the links, so new stairs, bridges and fences affect pathing
        // right away.
        SaveCellData();
        Main_GUI.selectHability(1);
        Main_GUI.Structures_GUI.hide();
        Params.increaseExp(3 * ItemsActivity.getInstance().getStatusParam("LEVEL"));
    }

    /// <summary>
    /// Moves the tile one unit up, using one soil, or down, returning one soil. The change is
    /// applied to the object, cell.h and the grid, then the grid position is synced and the
    /// character follows if it stands there.
    /// </summary>
    IEnumerator WaitEndDig(int idx)
    {
        clearEditNodes();
        nodes[idx].GetComponent<BlockController>().enableEdit();
        while (character.character_action == Character.action.DIG)
        {
            yield return new WaitForEndOfFrame();
        }

        if (b_up)
        {
            nodes[idx].transform.position = nodes[idx].transform.position + new Vector3(0f, 1f, 0f);
            cell.h[idx] = cell.h[idx] + 1;
            grid[idx].h = grid[idx].h + 1;
            nodes[idx].GetComponent<BlockController>().setHeightTile();
            ItemsActivity.getInstance().removeInventoryNumObject("SOIL", 1, true);
        }
        else
        {
            nodes[idx].transform.position = nodes[idx].transform.position - new Vector3(0f, 1f, 0f);
            cell.h[idx] = cell.h[idx] - 1;
            grid[idx].h = grid[idx].h - 1;
            nodes[idx].GetComponent<BlockController>().setHeightTile();
            ItemsActivity.getInstance().addInventoryNumObject("SOIL", 1, true);
        }

        grid[idx].localPosition = nodes[idx].transform.position;

        if (selectedNode.idx == idx)
        {
            character.transform.position = nodes[idx].transform.position;
        }

        GameObject ground_hit = UnityEngine.Object.Instantiate<GameObject>(TemplatesActivity.getInstance().getTemplateGObyName("GroundHit"));
        ground_hit.transform.SetParent(nodes[idx].transform);
        ground_hit.transform.localPosition = new Vector3(0f, 0.1f, 0f);

        nodes[idx].GetComponent<BlockController>().disableEdit();
        if (b_up)
        {
            Main_GUI.selectHability(1);
        }
        else
        {
            Main_GUI.selectHability(2);
        }
        SaveCellData();
        SoundManagerActivity.getInstance().PlaySound(SoundManagerActivity.end_dig, 0f, false, 0.3f);
        Params.increaseExp(ItemsActivity.getInstance().getStatusParam("LEVEL"));
    }

    /// <summary>
    /// Turns a campfire (17) into a kitchen (20) by swapping the model and using one cauldron;
    /// other codes are left alone.
    /// </summary>
    public void cookPrepare(int idx){
        if( cell.structure[idx]==17){

            cell.structure[idx] = 20;
            Destroy(Extensions.FindChildByName(nodes[idx].transform, "Structure").gameObject);
            nodes[idx].GetComponent<BlockController>().enableStructure(Params.Structure.KITCHEN, 20, 0f, false);
            SaveCellData();
            ItemsActivity.getInstance().removeInventoryNumObject("CAULDRON", 1, true);
        }
    }

    public void interactLocation(){
        location_target.Interaction();
    }

	/// <summary>
	/// Uses the structure on tile idx only when it is at the character's height. A well refills
	/// drink, a campfire or kitchen opens cooking unless heavy rain is active, a table opens
	/// crafting, code 22 shows a tutorial hint and code 21 is the portal.
	/// </summary>
	private void characterInteraction(int idx)
	{
		if (cell.h[idx] == cell.h[selectedNode.idx])
		{
			if (cell.structure[idx] == 18)
			{
                Debug.Log("Recargar agua");
                character.drinkSomething(0, 100, true, true);
				SoundManagerActivity.getInstance().PlaySound(SoundManagerActivity.take_water,0f,false, 0.3f);
				if (AppPlayerPrefs.getValue("well_first_time", AppPlayerPrefs.PARAM_TYPE.INT) == "0")
				{
					AppPlayerPrefs.recordValue("well_first_time", "1", AppPlayerPrefs.PARAM_TYPE.INT);

					MainActivity.getInstance().TypeTextMessage(Language.Get("well_first_time", "Mun_dialog"));
					MainActivity.getInstance().HideTutoArrow();
				}
				else
				{
					MainActivity.getInstance().TypeTextMessage(Language.Get("fill_water", "Mun_dialog"), 1);
				}
			}
			else if (cell.structure[idx] == 17 || cell.structure[idx]==20)
			{
				if(MainActivity.getInstance().climate.rain_heavy.activeSelf){
					MainActivity.getInstance().TypeTextMessage(Language.Get("no_campfire", "Mun_dialog"), 6);
				}else{
					//start the cooking process
					MainActivity.getInstance().Actions_GUI.showAction(ActionsGUI.Action.CAMPFIRE);
					MainActivity.getInstance().Actions_GUI.cook_idx = idx;
					// Cooking remembers the tile and whether it is a kitchen, so Actions_GUI knows
					// a cauldron is present.
					if(cell.structure[idx]==17){
						MainActivity.getInstance().Actions_GUI.b_cauldron = false;
					}else{
						MainActivity.getInstance().Actions_GUI.b_cauldron = true;
					}
				}

			}
			else if (cell.structure[idx] == 19)
			{
				MainActivity.getInstance().Craft_GUI.showCraft(false);
			}

            else if (cell.structure[idx] == 22)
            {
                if (MainActivity.getInstance().tuto_arrow.activeSelf)
                {
                    MainActivity.getInstance().TypeTextMessage(Language.Get("destroy_first_time", "Mun_dialog"), 6);
                    MainActivity.getInstance().Main_GUI.showTutoArrow(Main_GUI.tool_icon.transform.position - new Vector3(110, 0, 0), true);
                }
            }

			else if (cell.structure[idx] == 21)
			{

				// An active first child means the portal is already enabled, and the map then
				// opens in portal mode. Otherwise a sphere enables it, sets the portal flag for
				// cell 11 or for the first portal, and teleports to cell 87.
				if (Extensions.FindChildByName(nodes[idx].transform, "Structure").GetChild(0).gameObject.activeSelf)
				{
                    MainActivity.getInstance().Map_GUI.ShowMap(MapGUI.Mode.PORTAL);
				}
				else if(ItemsActivity.getInstance().getInventoryNumObject("SPHERE") >0)
				{
                    ItemsActivity.getInstance().removeInventoryNumObject("SPHERE", 1, true);
                    MainActivity.getInstance().TypeTextMessage(Language.Get("portal_enabled", "Mun_dialog"),1);
                    if (current_cell == 11)
                    {//Uniendo portales
                        AppPlayerPrefs.recordValue("north_portal_enabled", "1", AppPlayerPrefs.PARAM_TYPE.INT);
                        AppPlayerPrefs.recordValue("current_quest_87_phase", "2", AppPlayerPrefs.PARAM_TYPE.INT);
                    }
                    else
                    {
                        AppPlayerPrefs.recordValue("first_portal_enabled", "1", AppPlayerPrefs.PARAM_TYPE.INT);
                    }
				    Extensions.FindChildByName(nodes[idx].transform, "Structure").GetChild(0).gameObject.SetActive(true);

                    Teleport(87, false);
				}else{

					
					MainActivity.getInstance().TypeTextMessage(Language.Get("no_sphere", "Mun_dialog"), 6);
				}
			}
		}
	}

    /// <summary>
    /// Stamps the visit time in Unix seconds, saves the cell and rebuilds the pathing rules, so
    /// every edit that saves also updates movement.
    /// </summary>
    public void SaveCellData()
    {
        cell.last_time_visited = (long)System.DateTime.UtcNow.Subtract(new System.DateTime(1970, 1, 1)).TotalSeconds;
        DataActivity.getInstance().SaveCell(cell);
        UpdateInvalidNodes();
    }

    /// <summary>
    /// Quit and pause save the cell with its time stamp but skip the pathing rebuild.
    /// </summary>
    public void OnApplicationQuit()
    {
        cell.last_time_visited = (long)System.DateTime.UtcNow.Subtract(new System.DateTime(1970, 1, 1)).TotalSeconds;
        DataActivity.getInstance().SaveCell(cell);
    }

    private void OnApplicationPause(bool b_pause)
    {
        if (b_pause)
        {
            cell.last_time_visited = (long)System.DateTime.UtcNow.Subtract(new System.DateTime(1970, 1, 1)).TotalSeconds;
            DataActivity.getInstance().SaveCell(cell);
        }
    }
        

    /// <summary>
    /// Tile objects of the selected and destination nodes, refreshed by UpdateMarked.
    /// </summary>
    private List<GameObject> markedObjects = new List<GameObject>();

    private void ClearMarkedNodes()
    {
        markedObjects.Clear();
    }

    private void UpdateMarked()
    {
        ClearMarkedNodes();

        if (selectedNode != null)
        {

            GameObject obj = base.transform.Find("Tile " + selectedNode.idx.ToString()).gameObject;
            markedObjects.Add(obj);
        }
        if (altSelectedNode != null)
        {

            GameObject obj = base.transform.Find("Tile " + altSelectedNode.idx.ToString()).gameObject;
            markedObjects.Add(obj);
        }
    }

    /// <summary>
    /// Nodes the pathfinder may not enter. UpdateInvalidNodes rebuilds the list, and Update edits
    /// it briefly for interactable targets.
    /// </summary>
    private List<MapNavNode> invalidNodes = new List<MapNavNode>();

    /// <summary>
    /// Validity callback: a node passes unless it is in invalidNodes.
    /// </summary>
    private bool OnValidateNode(MapNavNode node)
    {
        return !invalidNodes.Contains(node);
    }

    /// <summary>
    /// Path markers in walking order. NextNode removes them from the front, and Update steers
    /// toward markers[0].
    /// </summary>
    public List<GameObject> markers = new List<GameObject>();

    /// <summary>
    /// Replaces every marker under the PathMarkers object, creating that object if it is missing,
    /// with one marker per node of the path from selectedNode to altSelectedNode. Names are Marker
    /// N, so NextNode and stopCharacter can parse the node index back.
    /// </summary>
    void GeneratePath()
    {
        markers.Clear();
        GameObject parent = GameObject.Find("PathMarkers");
        if (parent == null)
        {
            parent = new GameObject("PathMarkers");
        }
        for (int i = parent.transform.childCount - 1; i >= 0; i--)
        {
            Destroy(parent.transform.GetChild(i).gameObject);
        }

        path = Path(selectedNode, altSelectedNode, OnNodeCostCallback);
        for (int i = 0; i < path.Count; i++)
        {
            GameObject marker;
            marker = (GameObject)Instantiate(pathMarkerFab, path[i].position, Quaternion.identity);
            marker.transform.parent = parent.transform;
            marker.name = "Marker " + path[i].idx;
            markers.Add(marker);
        }
    }

    /// <summary>
    /// Returns cost 0 for a step across a blocked link (data not 0) or into an invalid node, and 1
    /// otherwise. That 0 is the value the invalid nodes also get.
    /// </summary>
    private float OnNodeCostCallback(MapNavNode fromNode, MapNavNode toNode)
    {
        MapNavNodeLink link = fromNode.GetLinkData(toNode.idx);
        if (link != null && link.data != 0)
        {
            return 0;
        }

        return !invalidNodes.Contains(toNode) ? 1 : 0;
    }

}
