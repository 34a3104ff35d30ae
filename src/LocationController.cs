/*
 * Drives a map location. Each frame it creates or removes a floating screen icon depending on the
 * character's distance. At start it sets up rune village buildings, starts location music after a
 * second and refreshes the quest icons. Interaction branches on type to open GUIs, heal, finish
 * mine extractions, run quests or the merchant, sail, or show spaceship dialogs, and then clears
 * the scenario's location_target. Saved progress comes from AppPlayerPrefs as strings that are
 * parsed or compared as text, and UpdateRunes marks a rune site complete and rebuilds it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LocationController : MonoBehaviour {

    public GameObject location_icon;
    public GameObject question_icon;
    public GameObject interact_icon;

    /// <summary>
    /// Serves as the reference point for the distance check and as the parent of the question icon;
    /// its first child is taken as the interact icon.
    /// </summary>
    public Transform icon_position;

    public CombatGUI combat_GUI;

    public int enter_block_id;

    public enum Type
    {
        CAMP = 0,
        VILLAGE,
        RUNES,
        TEMPLE,
        HARBOR,
        WINDMILL,
        MINE,
        SHIP,
        SPACESHIP,
        TOMB,
		ALTAR
    }

	public Type type;

    public enum SubType
    {
        NOT_DEFINED = 0,
		HUNTERS,
		MERCHANTS,
		FARMERS,
		CRAFTERS,
		MINER
    }

	public SubType subType;

    /// <summary>
    /// 0 means the rune site is unfinished and shows step0_GO; any other value shows step1_GO.
    /// UpdateRunes sets it to 1.
    /// </summary>
    public int step;
    public GameObject step0_GO;
    public GameObject step1_GO;

	public GameObject subType0_GO;
	public GameObject subType1_GO;
	public GameObject subType2_GO;

	public GameObject ship;

	/// <summary>
	/// 1-based: showIcon reads ANK_sprites[id_character-1], and setBuilds assigns the rune's ANK_id
	/// + 1. It is also passed as the speaker to NoMoreQuest messages.
	/// </summary>
	public int id_character;

	/// <summary>
	/// Indexed 0 for hunters, 1 for farmers and 2 for crafters, so it needs three entries when a
	/// subtype applies.
	/// </summary>
	public Material[] village_mats;


	void Update()
	{
		float distance = Vector3.Distance(icon_position.position, MainActivity.getInstance().character.gameObject.transform.position);
		// The gap between 6 and 7 keeps the icon from flickering at the edge. For example, at
		// distance 6.5 an existing icon stays and a missing one is not created.
		if (distance < 6)
		{
			if (location_icon == null)
			{
				showIcon();
			}

		}
		else if (distance > 7)
		{
			if (location_icon != null)
			{
				Destroy(location_icon);
			}
		}
	}

	void showIcon()
	{
		// Instancia o icone
			if (name.Contains("Clone"))
			{
				if(type != Type.RUNES || (type == Type.RUNES && step == 1))
				{
					if (type != Type.WINDMILL && type != Type.MINE && type != Type.SPACESHIP && type != Type.TOMB && type != Type.ALTAR)
					{
						location_icon = Instantiate(TemplatesActivity.getInstance().getTemplateGObyName("location_icon"));
						// The icon is parented to the combat GUI, not this object, and its
						// LocationIconController keeps it over icon_position.
						location_icon.transform.SetParent(combat_GUI.transform);
						
						location_icon.GetComponent<LocationIconController>().location_controller = this;
						location_icon.GetComponent<LocationIconController>().icon.sprite = MainActivity.getInstance().Main_GUI.ANK_sprites[id_character-1];
						
					}
				}				
			}
	}

	void OnDestroy()
	{
		// Because the icon lives under combat_GUI, it has to be destroyed here explicitly.
		if (location_icon != null)
		{
			Destroy(location_icon);
		}
	}

	// Use this for initialization
	void Start () {

        // For a completed rune site, setBuilds already calls updateIcons, so that site refreshes
        // its icons twice at Start.
        setBuilds();

        StartCoroutine(waitForSetMusic());

        if (type ==  Type.VILLAGE || type == Type.CAMP || type == Type.TEMPLE || type == Type.RUNES)
        {
            updateIcons();
        }


    }

    IEnumerator waitForSetMusic()
    {
        // Music starts one second after Start.
        yield return new WaitForSeconds(1f);

        if (type == Type.VILLAGE)
        {
            int cell = MainActivity.getInstance().scenario_manager.current_cell;
            // Village cells 1 and 64 use Mun_theme and all other village cells use Anks_theme.
            // Each track plays only if it is not already playing, so entering a cell does not
            // restart it.
            if (cell == 1 || cell == 64)
            {
                if (!SoundManagerActivity.getInstance().IsPlayingMusic(SoundManagerActivity.Mun_theme))
                {
                    SoundManagerActivity.getInstance().PlayMusic(SoundManagerActivity.Mun_theme, 0, false, 0.5f);
                }

            }
            else
            {
                if (!SoundManagerActivity.getInstance().IsPlayingMusic(SoundManagerActivity.Anks_theme))
                {
                    SoundManagerActivity.getInstance().PlayMusic(SoundManagerActivity.Anks_theme, 0, false, 0.5f);
                }
            }
        }

        if (type == Type.TEMPLE)
        {
            if (!SoundManagerActivity.getInstance().IsPlayingMusic(SoundManagerActivity.Main_theme))
            {
                SoundManagerActivity.getInstance().PlayMusic(SoundManagerActivity.Main_theme, 0, false, 0.5f);
            }
        }

        if (type == Type.TOMB)
        {
            if (!SoundManagerActivity.getInstance().IsPlayingMusic(SoundManagerActivity.Rainy_day_theme))
            {
                SoundManagerActivity.getInstance().PlayMusic(SoundManagerActivity.Rainy_day_theme, 0, false, 0.5f);
            }

            // Remove Holofote da tumba
            if (location_icon != null)
            {
                Destroy(location_icon);
            }
        }

        if (type == Type.SPACESHIP && MainActivity.getInstance().scenario_manager.current_cell == 56)
        {

            // Before the intro ends, Main_theme is played without the is-playing check, so it
            // restarts on each entry to cell 56.
            if (!MainActivity.getInstance().b_intro_end)
            {
                SoundManagerActivity.getInstance().PlayMusic(SoundManagerActivity.Main_theme, 0, false, 0.5f);
            }
            else
            {
                if (!SoundManagerActivity.getInstance().IsPlayingMusic(SoundManagerActivity.Mun_theme))
                {
                    SoundManagerActivity.getInstance().PlayMusic(SoundManagerActivity.Mun_theme, 0, false, 0.5f);
                }
            }
        }
    }

    public void updateIcons()
    {

        if (type == Type.VILLAGE || type == Type.CAMP || type == Type.TEMPLE || type == Type.RUNES)
        {
            if (interact_icon == null)
            {

                // Filled lazily; the question icon is created once, placed 0.45 below the icon
                // position with its rotation reset.
                interact_icon = icon_position.GetChild(0).gameObject;
            }

            if (question_icon == null)
            {
                question_icon = Instantiate(TemplatesActivity.getInstance().getTemplateGObyName("question_icon"));

                question_icon.transform.SetParent(icon_position);

                question_icon.transform.localPosition = new Vector3(0, -0.45f, 0);

                question_icon.transform.localEulerAngles = Vector3.zero;

            }
            // Default state shows the interact icon. Any accepted quest from this cell whose saved
            // phase string is not "2" swaps in the question icon and returns early. For example, a
            // "current_quest_12_phase" value of "1" in cell 12 shows the question mark.
            question_icon.SetActive(false);
            interact_icon.SetActive(true);


            for (int i = 0; i < QuestActivity.getInstance().accepted_quests.Count; i++)
            {
                if (QuestActivity.getInstance().accepted_quests[i].id_cell_orig == MainActivity.getInstance().scenario_manager.current_cell)
                {
                    if (AppPlayerPrefs.getValue("current_quest_" + QuestActivity.getInstance().accepted_quests[i].id_cell_orig + "_phase", AppPlayerPrefs.PARAM_TYPE.INT) != "2")
                    {
                        question_icon.SetActive(true);
                        interact_icon.SetActive(false);
                        return;
                    }
                }
            }
        }
    }

    void setBuilds()
    {
        // Only rune sites with step0_GO assigned are changed; every other location is left as
        // placed.
        if (type == Type.RUNES && step0_GO != null)
        {
            if (step == 0)
            {
                // uncomplete
                step0_GO.SetActive(true);
                step1_GO.SetActive(false);
            }
            else
            {
                // step completo

                int cell = MainActivity.getInstance().scenario_manager.current_cell;

                // runes is indexed directly by the cell number, so it must reach cell ids as high
                // as 121.
                id_character = MainActivity.getInstance().Runes_GUI.runes[cell].ANK_id + 1;

                // Cells 1 and 121 map to hunters, 42 and 84 to farmers, and 19, 64 and 105 to
                // crafters. Any other cell keeps the subtype set on the component.
                if (cell == 1 || cell == 121)
                {
                    // hunters
                    subType = SubType.HUNTERS;
                } else
                if (cell == 42 || cell == 84)
                {
                    // farmers
                    subType = SubType.FARMERS;
                } else
                if (cell == 19 || cell == 64 || cell == 105)
                {
                    // Crafts
                    subType = SubType.CRAFTERS;
                }

                step0_GO.SetActive(false);
                step1_GO.SetActive(true);

                // subtypes

                if (subType == SubType.HUNTERS)
                {
                    subType0_GO.SetActive(true);

                    step1_GO.GetComponent<Renderer>().material = village_mats[0];
                }
                else if (subType == SubType.FARMERS)
                {
                    subType1_GO.SetActive(true);
                    step1_GO.GetComponent<Renderer>().material = village_mats[1];
                }
                else if (subType == SubType.CRAFTERS)
                {
                    subType2_GO.SetActive(true);
                    step1_GO.GetComponent<Renderer>().material = village_mats[2];
                }
                updateIcons();
            }
        }
    }


	// Chama quando o character clicka na localização, é redirecionado ao chama-lá na localização destino
	public void Interaction()
    {
        

        // Every interaction is reported as a screen named after the location type.
        Analytics.GetInstance().SendScreen("Interact with "+type.ToString());

		if (type == Type.RUNES && step == 0)
		{
			MainActivity.getInstance().Runes_GUI.show();

			MainActivity.getInstance().runes_location_controller = this;
		}
		else if (type == Type.WINDMILL)
		{
			MainActivity.getInstance().Craft_GUI.showWindMillCraft();
			SoundManagerActivity.getInstance().PlaySound(SoundManagerActivity.open_door);
		}
		else if (type == Type.ALTAR)
		{
			// Altar, tomb, the cell 56 spaceship and temples with no quests all pass 10000 to
			// refill energy and health.
			MainActivity.getInstance().character.updateEnergy(10000);
			MainActivity.getInstance().character.cureCharacter(10000);

			MainActivity.getInstance().TypeTextMessage(Language.Get("altar_energy", "Mun_dialog"), 1, 0);
		}
		else if (type == Type.TOMB)
        {
            
            MainActivity.getInstance().TypeTextMessage(Language.Get("endquest71_2_2", "Quest"), 12, 0);
            MainActivity.getInstance().character.cureCharacter(10000);
            MainActivity.getInstance().character.updateEnergy(10000);

           
        }
        else if (type == Type.MINE)
        {


            if (GetComponent<MineController>().b_mine_ready)
            {
                // materiais acabados

                int id_extraction = int.Parse(AppPlayerPrefs.getValue("mine_" + MainActivity.getInstance().Mine_GUI.current_mine + "_id_extraction", AppPlayerPrefs.PARAM_TYPE.INT));

                if (id_extraction != 0)
                {
                    MainActivity.getInstance().Mine_GUI.EndExtraction(id_extraction - 1);

                    // Reset to "0" right after ending, so the same extraction cannot be collected
                    // twice.
                    AppPlayerPrefs.recordValue("mine_" + MainActivity.getInstance().Mine_GUI.current_mine + "_id_extraction", "0", AppPlayerPrefs.PARAM_TYPE.INT);

                    int num_extracted = 1;

                    // The yield is 1 plus (id_extraction-1)/5 in integer division, and only when
                    // the material index is 3 or less. For example, id_extraction 12 gives 1 +
                    // 11/5 = 3 items, and id_extraction 3 gives 1.
                    if (MainActivity.getInstance().Mine_GUI.current_materials[id_extraction - 1] <= 3)
                    {

                        num_extracted = num_extracted + (id_extraction - 1) / 5;
                    }

                    ItemsActivity.getInstance().addInventoryNumObject(MainActivity.getInstance().Mine_GUI.material_keys[MainActivity.getInstance().Mine_GUI.current_materials[id_extraction - 1]], num_extracted, true);

                    MainActivity.getInstance().TypeTextMessage(Language.Get("mine_end", "Mun_dialog"), 0, 7);
                    GetComponent<MineController>().endExtraction();

                }
                else
                {
                    MainActivity.getInstance().Mine_GUI.show();
                }

                // Assigned whenever the mine is ready, whether an extraction ended or the GUI
                // opened.
                MainActivity.getInstance().Mine_GUI.mine_controller = GetComponent<MineController>();
            }
            else
            {
                MainActivity.getInstance().TypeTextMessage(Language.Get("mine_wait", "Mun_dialog"), 0, 7);
            }
        }
        else if (type == Type.VILLAGE || type == Type.CAMP || type == Type.HARBOR)
        {
            // Mostra as mensagens, para quests ou para compra

            if (MainActivity.getInstance().scenario_manager.current_cell == 58)
            {
                // Cell 58 reverses the usual rule: while quest 58 is below 4, CheckQuest runs when
                // CheckGiveCondition is false. From 4 on, only the merchant opens.
                if (int.Parse(AppPlayerPrefs.getValue("current_quest_58", AppPlayerPrefs.PARAM_TYPE.INT)) < 4)
                {
                    if (!QuestActivity.getInstance().CheckGiveCondition())
                    {
                        QuestActivity.getInstance().CheckQuest(MainActivity.getInstance().scenario_manager.current_cell);
                    }
                }
                else
                {
                    MainActivity.getInstance().Merchant_GUI.show();
                }
            }
            else
            {

                // Everywhere else, a true give condition leads to the quest and a false one to the
                // merchant.
                if (QuestActivity.getInstance().CheckGiveCondition())
                {
                    QuestActivity.getInstance().CheckQuest(MainActivity.getInstance().scenario_manager.current_cell);
                }
                else
                {
                    MainActivity.getInstance().Merchant_GUI.show();
                }

            }
        }
        else if (type == Type.SHIP)
        {
            // The check needs at least 50 COIN; no coins are removed here.
            if (ItemsActivity.getInstance().getInventoryNumObject("COIN") >= 50)
            {
                MainActivity.getInstance().Sail_GUI.show();

                ship.GetComponent<ShipController>().sail();
            }
            else
            {
                MainActivity.getInstance().TypeTextMessage(Language.Get("no_sail", "Mun_dialog"), 6, 0);
            }
        }
        else if (type == Type.SPACESHIP)
        {

            if (MainActivity.getInstance().scenario_manager.current_cell == 56)
            {
                MainActivity.getInstance().Pantry_GUI.show();

                // Cura
                MainActivity.getInstance().character.cureCharacter(10000);
                MainActivity.getInstance().character.updateEnergy(10000);
            }


            if (MainActivity.getInstance().scenario_manager.current_cell == 89)
            {
                // nave de entrada

                if (int.Parse(AppPlayerPrefs.getValue("boss1_defeat", AppPlayerPrefs.PARAM_TYPE.INT)) == 0)
                {
                    MainActivity.getInstance().TypeTextMessage(Language.Get("boss_spaceship", "Mun_dialog"), 6, 0);
                }
                else
                {
                    if (int.Parse(AppPlayerPrefs.getValue("Spaceship1_empty", AppPlayerPrefs.PARAM_TYPE.INT)) == 0)
                    {
                        QuestActivity.getInstance().CheckQuest(56);
                    }
                    else
                    {
                        MainActivity.getInstance().TypeTextMessage(Language.Get("my_spaceship", "Mun_dialog"), 0, 0);
                    }
                }
            }
            else if (MainActivity.getInstance().scenario_manager.current_cell == 37)
            {
                // nave de sensitiva
                if (int.Parse(AppPlayerPrefs.getValue("boss3_defeat", AppPlayerPrefs.PARAM_TYPE.INT)) == 0)
                {
                    MainActivity.getInstance().TypeTextMessage(Language.Get("boss_spaceship", "Mun_dialog"), 6, 0);
                }
                else
                {
                    if (int.Parse(AppPlayerPrefs.getValue("Spaceship2_empty", AppPlayerPrefs.PARAM_TYPE.INT)) == 0)
                    {
                        QuestActivity.getInstance().CheckQuest(56);
                    }
                    else
                    {
                        MainActivity.getInstance().TypeTextMessage(Language.Get("my_spaceship", "Mun_dialog"), 0, 0);
                    }
                }
            }
            else if (MainActivity.getInstance().scenario_manager.current_cell == 130)
            {
                // nave de pega-batido

                if (int.Parse(AppPlayerPrefs.getValue("boss2_defeat", AppPlayerPrefs.PARAM_TYPE.INT)) == 0)
                {
                    MainActivity.getInstance().TypeTextMessage(Language.Get("boss_spaceship", "Mun_dialog"), 6, 0);
                }
                else
                {
                    if (int.Parse(AppPlayerPrefs.getValue("Spaceship3_empty", AppPlayerPrefs.PARAM_TYPE.INT)) == 0)
                    {
                        QuestActivity.getInstance().CheckQuest(56);
                    }
                    else
                    {
                        MainActivity.getInstance().TypeTextMessage(Language.Get("my_spaceship", "Mun_dialog"), 0, 0);
                    }
                }
            }
            else if (MainActivity.getInstance().scenario_manager.current_cell == 53)
            {
                // nave de pega camarada

                if (int.Parse(AppPlayerPrefs.getValue("kange_defeat", AppPlayerPrefs.PARAM_TYPE.INT)) == 0)
                {
                    MainActivity.getInstance().TypeTextMessage(Language.Get("boss_spaceship", "Mun_dialog"), 6, 0);
                }
                else
                {
                    MainActivity.getInstance().TypeTextMessage(Language.Get("my_spaceship", "Mun_dialog"), 0, 0);
                }
            }
        }
        else
        {

            // Remaining cases, such as temples and finished rune sites, run CheckQuest with extra
            // flags only when the give condition is false, then refresh the icons.
            if (!QuestActivity.getInstance().CheckGiveCondition())
            {
                QuestActivity.getInstance().CheckQuest(MainActivity.getInstance().scenario_manager.current_cell, false, true);

                updateIcons();
            }
        }

        // Cleared after every branch, including refusals such as too few coins.
        MainActivity.getInstance().scenario_manager.location_target = null;

    }

	public void NoMoreQuest()
    {

        // Temples speak a cell-specific "bless" line and heal fully. Other types pick one of
        // no_quest1 to no_quest5, since the integer Random.Range excludes its upper bound 6.
        if (type == Type.TEMPLE)
        {
            MainActivity.getInstance().TypeTextMessage(Language.Get("bless" + MainActivity.getInstance().scenario_manager.current_cell.ToString(), "Mun_dialog"), 0, id_character);
            MainActivity.getInstance().character.cureCharacter(10000);
            MainActivity.getInstance().character.updateEnergy(10000);
        }
        else
        {
            MainActivity.getInstance().TypeTextMessage(Language.Get("no_quest" + Random.Range(1, 6).ToString(), "Actions"), 0, id_character);
        }


    }

    public void UpdateRunes()
    {
        // Setting step to 1 before setBuilds swaps the rune buildings, assigns the subtype and its
        // material, and updates the icons.
        step = 1;

        setBuilds();
    }
}
