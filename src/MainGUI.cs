/*
 * Drives the main in-game HUD: which buttons are visible, the icon of the selected tool, and its
 * two ability buttons. Which buttons show depends on the intro-end flag and on tutorial flags
 * stored in AppPlayerPrefs. Picking a tool sets up the ability buttons, and picking an ability
 * turns ScenarioManager modes on or off; the active ability button is marked by scale 1 and an
 * inactive one by 0.85. selectTool, selectHability, selectStructure and selectHarvest all read and
 * write selected_tool and selected_hability. Dialog is typed one letter at a time by coroutines,
 * and messages that arrive during typing are queued. Health, energy, experience and altered-state
 * slots are also drawn here.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MainGUI : Gui
{
	/// <summary>
	/// Holds "up", "down", "build", "destroy", "plant", "till" or "harvest", or is empty when no
	/// ability is active; selectTool always resets it to empty.
	/// </summary>
	public string selected_hability = string.Empty;
	public bool b_lantern=false;
	public Image tool_icon;
	public Image hability1_icon;
	public Image hability2_icon;
	public GameObject hability1_GO;
	public GameObject hability2_GO;
	public GameObject tools_group;
	public GameObject map_GO;
	public GameObject quest_GO;
	public GameObject bag_GO;
	public GameObject shop_GO;
	public GameObject action_time_GO;
	public GameObject alterateState_slot_ref;
	public GameObject ad_slot;
	public GameObject intro_scene_GO;
	public GameObject end_scene_GO;
	public GameObject tuto_arrow;
	public GameObject confirmation_panel;
	/// <summary>
	/// Icon tables searched by sprite name. Tool and state icons match by substring; habilities,
	/// structures, harvests and products need an exact name.
	/// </summary>
	public Sprite[] tool_icons;
	public Sprite[] hability_icons;
	public Sprite[] structure_icons;
	public Sprite[] harvest_icons;
	public Sprite[] product_icons;
	public Sprite[] states_icons;
	/// <summary>
	/// Set at the end of selectTool, so it can differ from the argument when BOW falls back to
	/// EMPTY.
	/// </summary>
	public Params.Tool selected_tool;
	public Params.Structure selected_structure;
	public Params.Harvest selected_harvest;
	public ScenarioManager scenario_manager;
	public StructuresGUI Structures_GUI;
	public PlantGUI Plant_GUI;
	public RectTransform health_bar;
	public RectTransform energy_bar;
	public Text level_count;
	public Text action_time_count;
	public Text ad_text;
	public Text ad_free;
	public Text hability1_name;
	public Text hability2_name;
	public Text shop_text;
	public Text confirmation_text;
	public Text confirmation_yes;
	public Text confirmation_no;
	public Text inventory_text;
	public Text map_text;
	public Text quest_text;
	public ElementCounterAnim element_counter;
	public RectTransform status_group;
	public Image experience_wheel;
	public Image ad_icon;
	public Transform alterate_states_parent;
	public Animation spaceship_anim;
	public Image bag_icon;
	public Sprite big_bag_sprite;

	//Character Dialog
	public CanvasGroup box_dialog;
	public Image character_icon;
	public Image dialog_background;
	public Sprite[] MUN_sprites;
	public Sprite[] ANK_sprites;
	public Sprite[] completeANK_sprites;
	public GameObject Character_dialog;
	public GameObject continue_icon;
	public GameObject character_base;
	public Text Dialog_text;
	/// <summary>
	/// Number of messages still waiting in WaitForTypingText. When it is zero, TypeText closes the
	/// dialog box after the current message.
	/// </summary>
	public int queue_cnt = 0;
	/// <summary>
	/// Speaker and emotion of the last message shown; a change slides the portrait in again.
	/// </summary>
	private int current_character = 0;
	private int current_emotion = 0;
	/// <summary>
	/// Speaker ids of waiting messages in arrival order. TypeText checks entry 0 to decide whether
	/// the portrait leaves before the next message.
	/// </summary>
	private List<int> talking_characters_id = new List<int>();

	/// <summary>
	/// True from the start of TypeText until the message is dismissed and its closing animation
	/// ends. While it is true, new messages are queued.
	/// </summary>
	public bool b_typing_text = false;
	private string text_for_type = string.Empty;
	/// <summary>
	/// Set by NextMessage. During typing it completes the text at once; after typing it dismisses
	/// the message.
	/// </summary>
	public bool b_next_click=false;

	/// <summary>
	/// One StateSlot per active altered-state key, found again by StateSlot.key.
	/// </summary>
	private List<StateSlot> state_slots = new List<StateSlot>();

	/// <summary>
	/// Resets the HUD to the EMPTY tool, hides transient panels and localizes the button labels. It
	/// then hides menus according to intro and tutorial progress.
	/// </summary>
	public void show()
    {
		base.show();
		confirmation_panel.SetActive(false);
		selectTool(Params.Tool.EMPTY);
		// A message still being typed keeps the dialog open, so calling show() in the middle of a
		// dialog does not cut it off.
		if (!b_typing_text)
		{
			Character_dialog.SetActive(false);
		}
		action_time_GO.SetActive(false);
		alterateState_slot_ref.SetActive(false);
		ad_slot.SetActive(false);

		intro_scene_GO.SetActive(false);
		tuto_arrow.SetActive(false);

		shop_text.text = Language.Get("shop", "General").ToUpper();
		inventory_text.text = Language.Get("bag", "Items").ToUpper();
		map_text.text = Language.Get("map", "General").ToUpper();
		quest_text.text = Language.Get("quest", "General").ToUpper();

		MainActivity.getInstance().character.UpdateSurvivalStates();

		// Before the intro ends, every menu and the status group are hidden and only the intro
		// scene is shown.
		if (!MainActivity.getInstance().b_intro_end)
		{
			map_GO.SetActive(false);
			bag_GO.SetActive(false);
			quest_GO.SetActive(false);
			shop_GO.SetActive(false);
			tools_group.SetActive(false);
			status_group.gameObject.SetActive(false);

			intro_scene_GO.SetActive(true);
		}
		// Flags are compared as strings, and "0" means the tutorial is not done. These checks come
		// after the intro block, so they can only hide more buttons.
		if (AppPlayerPrefs.getValue("quest_tuto", AppPlayerPrefs.PARAM_TYPE.INT) == "0")
			quest_GO.SetActive(false);

		if (AppPlayerPrefs.getValue("map_tuto", AppPlayerPrefs.PARAM_TYPE.INT) == "0")
		{
			bag_GO.SetActive(false);
			map_GO.SetActive(false);
			shop_GO.SetActive(false);
		}
	}

    public void hide()
    {
        base.hide();
    }

    /// <summary>
    /// The HUD starts hidden and stays hidden until show() is called.
    /// </summary>
    private void Awake()
    {
        hide();
    }

	/// <summary>
	/// Start runs after Awake, so the tool button already shows EMPTY before the first show().
	/// </summary>
	void Start() {

		selectTool(Params.Tool.EMPTY);
	}

    #region ICONS
	//Obtiene el icono de la herramienta seleccionada
	public Sprite getToolIcon(string key) {

		// The first sprite whose name contains the key wins. The order of tool_icons therefore
		// matters whenever one sprite name contains another. Null is returned when nothing
		// matches.
		for (int i = 0; i < tool_icons.Length; i++) {
			if (tool_icons[i].name.Contains(key)) {
				return tool_icons[i];
			}
		}
		return null;
	}

	//Obtiene el icono del estado
	public Sprite getStateIcon(string key) {
		for (int i = 0; i < states_icons.Length; i++) {
			if (states_icons[i].name.Contains(key)) {
				return states_icons[i];
			}
		}
		return null;
	}

	//Obtiene el icono de la habilidad
	public Sprite getHabilityIcon(string key) {

		for (int i = 0; i < hability_icons.Length; i++) {
			// Exact name match, unlike the tool and state lookups.
			if (key == hability_icons[i].name) {
				return hability_icons[i];
			}
		}
		return null;
	}

	//Obtiene el icono de la estructura
	public Sprite getStructureIcon(string key) {

		for (int i = 0; i < structure_icons.Length; i++) {
			if (key == structure_icons[i].name) {
				return structure_icons[i];
			}
		}
		return null;
	}
	//Obtiene el icono de la cosecha
	public Sprite getHarvestIcon(string key) {

		for (int i = 0; i < harvest_icons.Length; i++) {
			if (key == harvest_icons[i].name) {
				return harvest_icons[i];
			}
		}
		return null;
	}

	//Obtiene el icono del producto
	public Sprite getItemIcon(string key) {
		// Searches harvest, structure, tool and then product icons; the first hit wins. Because
		// the tool lookup matches substrings, a key contained in a tool sprite name resolves there
		// before products are checked.
		Sprite result = null;

		result = getHarvestIcon(key);
		if (result != null) { return result; }

		result = getStructureIcon(key);
		if (result != null) { return result; }

		result = getToolIcon(key);
		if (result != null) { return result; }

		for (int i = 0; i < product_icons.Length; i++) {
			if (key == product_icons[i].name) {
				return product_icons[i];
			}
		}
		return null;
	}
#endregion

	/// <summary>
	/// Every call first clears the ability, hides both ability buttons and shrinks them to the
	/// inactive 0.85 scale. Each case then sets up the tool's own icon and buttons.
	/// </summary>
	public void selectTool(Params.Tool tool) {
		selected_hability = string.Empty;
		hability1_GO.SetActive(false);
		hability2_GO.SetActive(false);

		tool_icon.rectTransform.anchoredPosition = new Vector2(0f, 0f);
		hability1_GO.transform.localScale = new Vector3(0.85f, 0.85f, 1f);
		hability2_GO.transform.localScale = new Vector3(0.85f, 0.85f, 1f);

		switch (tool) {
			case Params.Tool.EMPTY:
				tool_icon.sprite = getToolIcon(tool.ToString());
				// The -3.85 offset lowers the icon for EMPTY, SHOVEL, HAMMER and the BOW fallback.
				// The other tools keep the (0,0) position set above.
				tool_icon.rectTransform.anchoredPosition = new Vector2(0f, -3.85f);
				break;
			case Params.Tool.SHOVEL:
				// The icon name is the tool plus its stored level, e.g. SHOVEL with SHOVEL_LV "2"
				// looks up "SHOVEL-2".
				tool_icon.sprite = getToolIcon(tool.ToString() + "-" + AppPlayerPrefs.getValue(tool.ToString() + "_LV",AppPlayerPrefs.PARAM_TYPE.INT));
				hability1_icon.sprite = getHabilityIcon("Shovel_up");
				hability2_icon.sprite = getHabilityIcon("Shovel_down");

				hability1_name.text = Language.Get("raise", "General").ToUpper();
				hability2_name.text = Language.Get("dig", "General").ToUpper();

				hability1_GO.SetActive(true);
				hability2_GO.SetActive(true);

				tool_icon.rectTransform.anchoredPosition = new Vector2(0f, -3.85f);
				break;

			case Params.Tool.HAMMER:
				tool_icon.sprite = getToolIcon(tool.ToString() + "-" + AppPlayerPrefs.getValue(tool.ToString() + "_LV",AppPlayerPrefs.PARAM_TYPE.INT));
				hability1_icon.sprite = getHabilityIcon("Build");
				hability2_icon.sprite = getHabilityIcon("Destroy");

				hability1_name.text = Language.Get("build", "General").ToUpper();
				hability2_name.text = Language.Get("destroy", "General").ToUpper();

				hability1_GO.SetActive(true);
				hability2_GO.SetActive(true);

				tool_icon.rectTransform.anchoredPosition = new Vector2(0f, -3.85f);
				break;

			case Params.Tool.PICKAXE:
				tool_icon.sprite = getToolIcon(tool.ToString() + "-" + AppPlayerPrefs.getValue(tool.ToString() + "_LV",AppPlayerPrefs.PARAM_TYPE.INT));

				// Rock nodes are shown only outside combat; SAW does the same with vegetation.
				if (!scenario_manager.character.combat_enabled) { scenario_manager.showRocksNodes(); }
				break;

			case Params.Tool.SICKLE:
				tool_icon.sprite = getToolIcon(tool.ToString() + "-" + AppPlayerPrefs.getValue(tool.ToString() + "_LV",AppPlayerPrefs.PARAM_TYPE.INT));
				break;

			case Params.Tool.SAW:
				tool_icon.sprite = getToolIcon(tool.ToString() + "-" + AppPlayerPrefs.getValue(tool.ToString() + "_LV",AppPlayerPrefs.PARAM_TYPE.INT));

				if (!scenario_manager.character.combat_enabled) { scenario_manager.showVegetationNodes(); }
				break;

			case Params.Tool.HOE:

				// The flag is recorded before the two messages are sent, so they appear only on
				// the first hoe selection.
				if (AppPlayerPrefs.getValue("hoe_first_time",AppPlayerPrefs.PARAM_TYPE.INT) == "0")
				{
					AppPlayerPrefs.recordValue("hoe_first_time", "1",AppPlayerPrefs.PARAM_TYPE.INT);
					MainActivity.getInstance().TypeTextMessage(Language.Get("hoe_first_time1", "Mun_dialog"), 0, 0);
					MainActivity.getInstance().TypeTextMessage(Language.Get("hoe_first_time2", "Mun_dialog"), 0, 0);
				}

				tool_icon.sprite = getToolIcon(tool.ToString() + "-" + AppPlayerPrefs.getValue(tool.ToString() + "_LV",AppPlayerPrefs.PARAM_TYPE.INT));
				hability1_icon.sprite = getHabilityIcon("Plant");
				hability2_icon.sprite = getHabilityIcon("Till");

				hability1_name.text = Language.Get("seed", "General").ToUpper();
				hability2_name.text = Language.Get("plow", "General").ToUpper();

				hability1_GO.SetActive(true);
				hability2_GO.SetActive(true);
				break;

			case Params.Tool.BOW:
				// The bow needs at least one ARROW. Without one, a message is shown with emotion 6
				// and the tool becomes EMPTY, which is also what selected_tool stores.
				if (ItemsActivity.getInstance().getInventoryNumObject("ARROW")>0)
                {
					tool_icon.sprite = getToolIcon(tool.ToString() + "-" + AppPlayerPrefs.getValue(tool.ToString() + "_LV", AppPlayerPrefs.PARAM_TYPE.INT));
					
				}
                else
                {
					MainActivity.getInstance().TypeTextMessage(Language.Get("no_arrow", "Mun_dialog"), 6, 0);
					tool = Params.Tool.EMPTY;
					tool_icon.sprite = getToolIcon(tool.ToString());
					tool_icon.rectTransform.anchoredPosition = new Vector2(0f, -3.85f);
				}
				break;

			case Params.Tool.SPEAR:
				tool_icon.sprite = getToolIcon(tool.ToString() + "-" + AppPlayerPrefs.getValue(tool.ToString() + "_LV", AppPlayerPrefs.PARAM_TYPE.INT));
				break;

			case Params.Tool.MAGIC_STAFF:
				// The magic staff always uses its level 1 icon and reads no stored level.
				tool_icon.sprite = getToolIcon("MAGIC_STAFF" + "-1");
				break;
		}
		selected_tool = tool;
		scenario_manager.character.updateTool();

		// In combat both ability buttons are hidden again, whatever the tool.
		if (scenario_manager.character.combat_enabled)
		{
			hability1_GO.SetActive(false);
			hability2_GO.SetActive(false);
		}
	}

	/// <summary>
	/// id 1 is the first ability button and id 2 the second. The shovel and hoe branches read the
	/// other button's scale to decide whether a click turns a mode on or off. Any other tool only
	/// plays the click sound.
	/// </summary>
	public void selectHability(int id) {
		SoundManagerActivity.getInstance().PlaySound(SoundManagerActivity.click, 0f, false, 1f);

		if (selected_tool == Params.Tool.SHOVEL) {
			if (id == 1) {
				// Raise turns on when edit mode is off, or when dig is active (scale 1) and the
				// click switches to raise. Otherwise raise is already on and the click turns it
				// off; selected_hability is left as it is on that path.
				if (!scenario_manager.b_edit_mode || hability2_GO.transform.localScale.x == 1f){
				selected_hability = "up";
				// true selects raising and false, in the dig branch, selects digging.
				scenario_manager.enableEditMode(true);
				hability1_GO.transform.localScale = new Vector3(1f, 1f, 1f);
				hability2_GO.transform.localScale = new Vector3(0.85f, 0.85f, 1f);
			} else {
					hability1_GO.transform.localScale = new Vector3(0.85f, 0.85f, 1f);
					scenario_manager.disableModes();
				}
			} else if (id == 2) {
				if (!scenario_manager.b_edit_mode || hability1_GO.transform.localScale.x == 1f){
					selected_hability = "down";
					scenario_manager.enableEditMode(false);
					hability2_GO.transform.localScale = new Vector3(1f, 1f, 1f);
					hability1_GO.transform.localScale = new Vector3(0.85f, 0.85f, 1f);
				} else {
					hability2_GO.transform.localScale = new Vector3(0.85f, 0.85f, 1f);
					scenario_manager.disableModes();
				}
			}
		} else if (selected_tool == Params.Tool.HAMMER)
        { 
			if(id==1)
            {
				// The first click opens the structures panel; selectStructure then enlarges the
				// button once a structure is picked. Clicking again while building resets the icon
				// to the generic Build sprite, clears the mode and reopens the panel.
				if(selected_hability!="build")
                {
					Structures_GUI.show();
					selected_hability = "build";
					hability2_GO.transform.localScale = new Vector3(0.85f, 0.85f, 1f);
				}
                else
                {
					disableActiveHabilities();
					hability1_icon.sprite = getHabilityIcon("Build");
					selected_hability = string.Empty;
					Structures_GUI.show();
				}
            }
            else if (id == 2)
            {
				if (selected_hability != "destroy")
				{
					// The Build icon is restored because a previously chosen structure icon may
					// still be on the first button.
					hability1_icon.sprite = getHabilityIcon("Build");
					selected_hability = "destroy";
					
					scenario_manager.showStructureNodes();
					hability2_GO.transform.localScale = new Vector3(1f, 1f, 1f);
					hability1_GO.transform.localScale = new Vector3(0.85f, 0.85f, 1f);
				}
				else
				{
					disableActiveHabilities();
					selected_hability = string.Empty;
					hability2_GO.transform.localScale = new Vector3(0.85f, 0.85f, 1f);
					hability1_GO.transform.localScale = new Vector3(0.85f, 0.85f, 1f);
				}
			}
		}
		else if (selected_tool == Params.Tool.HOE)
		{ 
			if(id==1)
            {
				// Only the empty state opens planting directly. Any other state, including "till",
				// clears the modes, resets the icon and reopens the plant panel.
				if (selected_hability == string.Empty)
                {
					Plant_GUI.show();
					selected_hability = "plant";
                }
                else
                {
					disableActiveHabilities();
					hability1_icon.sprite = getHabilityIcon("Plant");
					selected_hability = string.Empty;
					Plant_GUI.show();
				}
            }
            else if (id == 2)
            {
				hability1_icon.sprite = getHabilityIcon("Plant");
				// Tilling turns on unless it is already active. It also turns on when the first
				// button is at full size, as after selectHarvest, which switches from planting to
				// tilling.
				if (selected_hability != "till" || hability1_GO.transform.localScale.x == 1f)
				{
					selected_hability = "till";
					scenario_manager.showCultivateNodes();
					hability2_GO.transform.localScale = new Vector3(1f, 1f, 1f);
					hability1_GO.transform.localScale = new Vector3(0.85f, 0.85f, 1f);
				}
				else
				{
					selected_hability = string.Empty;
					hability2_GO.transform.localScale = new Vector3(0.85f, 0.85f, 1f);
					scenario_manager.disableModes();
				}
			}
		}
	}

	/// <summary>
	/// Shows the chosen structure's icon on the first button, enlarged, and marks build as active.
	/// </summary>
	public void selectStructure(Params.Structure structure) {
		selected_structure = structure;
		hability1_icon.sprite = getStructureIcon(structure.ToString());
		hability1_GO.transform.localScale = new Vector3(1f, 1f, 1f);
		selected_hability = "build";
	}
	/// <summary>
	/// Same pattern as selectStructure, using the harvest icon and the "harvest" ability.
	/// </summary>
	public void selectHarvest(Params.Harvest harvest) {
		selected_harvest = harvest;
		hability1_icon.sprite = getHarvestIcon(harvest.ToString());
		hability1_GO.transform.localScale = new Vector3(1f, 1f, 1f);
		selected_hability = "harvest";
	}

	/// <summary>
	/// Shrinks both buttons and disables the scenario modes, but leaves selected_hability as it is;
	/// callers clear it themselves.
	/// </summary>
	public void disableActiveHabilities() {
		hability1_GO.transform.localScale = new Vector3(0.85f, 0.85f, 1f);
		hability2_GO.transform.localScale = new Vector3(0.85f, 0.85f, 1f);
		scenario_manager.disableModes();
	}

	public void setBigBag() {
		bag_icon.sprite = big_bag_sprite;
	}

	public void showMap() {
		MainActivity.getInstance().Map_GUI.ShowMap(MapGUI.Mode.NORMAL, 0);
	}

	public void showShop() {
		MainActivity.getInstance().Inapp_GUI.show();
	}

	#region TUTORIAL ARROW

	/// <summary>
	/// An x scale of -1 mirrors the arrow so it points the other way. pos sets the arrow's
	/// transform.position.
	/// </summary>
	public void showTutoArrow(Vector3 pos,bool b_right=true) {
		if (b_right)
		{
			tuto_arrow.transform.localScale = new Vector3(1f, 1f, 1f);
		}
        else
        {
			tuto_arrow.transform.localScale = new Vector3(-1f, 1f, 1f);
		}
		
		tuto_arrow.SetActive(true);
		tuto_arrow.transform.position = pos;
	}

	public void hideTutoArrow() {
		tuto_arrow.SetActive(false);
	}
	
	#endregion

	#region TYPE TEXT

	/// <summary>
	/// When idle, sets up the box and starts TypeText. When busy, a message different from the one
	/// being typed is queued through WaitForTypingText; a repeat of that message is dropped.
	/// Repeats of messages that are only waiting are not filtered.
	/// </summary>
	public void TypeTextMessage(string message, int emotion = 0, int character = 0) {
		if (!b_typing_text) {
			// The emotion chooses the Mun sprite. A nonzero character replaces it with
			// ANK_sprites[character - 1], so emotion only changes the picture for character 0.
			character_icon.sprite = MUN_sprites[emotion];
			text_for_type = message;

			// During the intro the background is fully transparent; afterwards it is black at
			// alpha 170 of 255.
			if(!MainActivity.getInstance().b_intro_end)
				dialog_background.color = new Color(0f, 0f, 0f, 0f);
			else
				dialog_background.color = new Color32(0,0, 0,170);

			// The portrait slides from y -300 to -6 over 0.6 s when the dialog opens fresh or the
			// speaker or emotion changes. Further messages from the same speaker keep it in place.
			if (queue_cnt == 0 || current_character != character || current_emotion != emotion) {
				character_base.GetComponent<RectTransform>().anchoredPosition = new Vector2(-30f, -300f);
				LeanTween.move(character_base.GetComponent<RectTransform>(), new Vector2(-30f, -6f), 0.6f).setEase(LeanTweenType.easeInOutSine);
			}

			// Queued messages arrive here while their own count is still included, so queue_cnt is
			// at least 1 and the box does not fade in again.
			if (queue_cnt == 0) {
				LeanTween.value(gameObject, setAlpha, 0f, 1f, .6f);
			}

			Character_dialog.SetActive(true);
			Dialog_text.text = string.Empty;

			if (character != 0) {
				character_icon.sprite = ANK_sprites[character - 1];
			}
			current_character = character;
			current_emotion = emotion;

			continue_icon.SetActive(false);
			StartCoroutine(TypeText(message));
		} else if (message != text_for_type) {
			StartCoroutine(WaitForTypingText(message, emotion, character));
		}
	}

	/// <summary>
	/// The count goes up before waiting and down only after TypeTextMessage has been called again.
	/// StartCoroutine runs TypeText up to its first yield at once, so b_typing_text is true again
	/// before any other waiter checks it, and each release starts only one queued message.
	/// </summary>
	IEnumerator WaitForTypingText(string message, int emotion = 0, int character = 0) {

		queue_cnt++;
		talking_characters_id.Add(character);
		while (b_typing_text)
        {
			yield return new WaitForEndOfFrame();
		}

		if (message != text_for_type)
			TypeTextMessage(message, emotion, character);
		// Always removes the oldest entry, whichever message this coroutine carried.
		talking_characters_id.RemoveAt(0);
		queue_cnt--;
	}

	/// <summary>
	/// The first 0.6 s wait matches the portrait slide-in. After that, each character waits at
	/// least 0.02 s, or a whole frame when frames are slower. A click during typing shows the full
	/// text; a second click dismisses the message.
	/// </summary>
	IEnumerator TypeText(string message) {

		int message_index = 0;
		char[] chs = message.ToCharArray();
		char ch;
		float last_time;

		// Clears a click left over from the previous message.
		b_next_click = false;
		b_typing_text = true;
		message_index = 0;
		yield return new WaitForSeconds(.6f);

		for (int i = 0; i < chs.Length; i++)
		{
			ch = chs[i];
			Dialog_text.text += ch;

			last_time = Time.time;
			while(Time.time- last_time<0.02f)
            {
				yield return new WaitForEndOfFrame();
			}

			message_index++;
			if (b_next_click)
			{
				Dialog_text.text = message;
				break;
			}
		}

		// Reset so the click that completed the text does not also dismiss it.
		b_next_click = false;
		continue_icon.SetActive(true);
		SoundManagerActivity.getInstance().PlaySound(SoundManagerActivity.click, 0f, false, 1f);

		while(!b_next_click)
        {
			yield return new WaitForEndOfFrame();
		}

		continue_icon.SetActive(false);
		// When no message is waiting, the portrait slides out and the box fades over 0.3 s before
		// the dialog is hidden. When the next speaker differs, only the portrait slides out.
		if (queue_cnt == 0)
		{
			LeanTween.move(character_base.GetComponent<RectTransform>(), new Vector2(-30f, -300f), 0.5f).setEase(LeanTweenType.easeOutSine);
			LeanTween.value(gameObject, setAlpha, 1f, 0f, .3f);
			yield return new WaitForSeconds(.5f);
			Character_dialog.SetActive(false);
		}else if (talking_characters_id[0]!=current_character)
		{
			LeanTween.move(character_base.GetComponent<RectTransform>(), new Vector2(-30f, -300f), 0.5f).setEase(LeanTweenType.easeOutSine);
			yield return new WaitForSeconds(.5f);
		}
		// Cleared last, so a queued message starts only after the closing animation.
		b_typing_text = false;
	}

	public void NextMessage()
    {
		b_next_click = true;
	}

	void setAlpha(float val) {
		box_dialog.alpha = val;
	}
    #endregion

    #region ITEMS PARAMS

    /// <summary>
    /// A full bar is 110 units wide and 6 high; for example, PV 50 with MAX_PV 100 gives a bar 55
    /// wide.
    /// </summary>
    public void updateCharacterStatus() {
		float pv = 110f * ItemsActivity.getInstance().getStatusParam("PV") / MainActivity.getInstance().character.MAX_PV;
		float pe = 110f * ItemsActivity.getInstance().getStatusParam("PE") / MainActivity.getInstance().character.MAX_PE;
		health_bar.GetComponent<RectTransform>().sizeDelta = new Vector2(pv, 6f);
		energy_bar.GetComponent<RectTransform>().sizeDelta = new Vector2(pe, 6f);
		updateExp();
		level_count.text = ItemsActivity.getInstance().getStatusParam("LEVEL").ToString();
	}

	/// <summary>
	/// Fills the wheel from 0.05 at the start of a level to 0.95 at the next. If calculateExp gives
	/// 100 for this level and 250 for the next, 175 points gives 75/150 = 0.5 and a fill of 0.5.
	/// </summary>
	public void updateExp() {
		int level_start_exp = Params.calculateExp(ItemsActivity.getInstance().getStatusParam("LEVEL"));
		int exp_in_level = ItemsActivity.getInstance().getStatusParam("EXP_POINTS") - level_start_exp;
		int level_span_exp = Params.calculateExp(ItemsActivity.getInstance().getStatusParam("LEVEL")+1) - level_start_exp;

		// If both levels need the same experience, level_span_exp is 0 and the float division gives
		// infinity or NaN rather than an exception.
		float percentage = (float)exp_in_level / (float)level_span_exp;
		experience_wheel.GetComponent<Image>().fillAmount = 0.05f +( percentage*0.9f);

		level_count.text = ItemsActivity.getInstance().getStatusParam("LEVEL").ToString();

	}

	/// <summary>
	/// The counter is shown only after the current one finishes; the coroutine checks once per
	/// frame.
	/// </summary>
	public void showCounter(string key, int quantity, int quantity_to_add) {
		StartCoroutine(showCounterWait(key,quantity,quantity_to_add));
	}
	IEnumerator showCounterWait(string key, int quantity, int quantity_to_add)
	{
		while (element_counter.b_showing)
		{
			yield return new WaitForEndOfFrame();
		}
		element_counter.showCounter(key, quantity, quantity_to_add, getItemIcon(key));
	}

    #endregion

    #region LANTERN

    /// <summary>
    /// Flips the flag and shows or hides the character's lantern to match, with a quieter sound at
    /// volume 0.3.
    /// </summary>
    public void toogleLantern() {
		b_lantern = !b_lantern;
		scenario_manager.character.lantern.SetActive(b_lantern);
		SoundManagerActivity.getInstance().PlaySound(SoundManagerActivity.lantern, 0f, false, .3f);
	}

    #endregion

    #region LOCKED OPTIONS

    /// <summary>
    /// Tools are moved 1000 units off to the side rather than deactivated, and the action timer
    /// appears in their place.
    /// </summary>
    public void hideLockOptions()
    {
		tools_group.GetComponent<RectTransform>().anchoredPosition = new Vector2(1000f, 0f);
		map_GO.SetActive(false);
		quest_GO.SetActive(false);
		bag_GO.SetActive(false);
		shop_GO.SetActive(false);
		action_time_GO.SetActive(true);
	}

	public void showLockOptions()
	{
		tools_group.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, 0f);
		// The map, shop, bag and quest buttons only come back once their tutorial is done,
		// matching what show() does.
		bool b_map_tuto = AppPlayerPrefs.getValue("map_tuto", AppPlayerPrefs.PARAM_TYPE.INT) == "1";
		// The buttons show only when the flag is exactly "1". show() hides them only on "0", so
		// any other value behaves differently in the two methods.
		map_GO.SetActive(b_map_tuto);
		shop_GO.SetActive(b_map_tuto);
		if (AppPlayerPrefs.getValue("quest_tuto", AppPlayerPrefs.PARAM_TYPE.INT) == "1")
			quest_GO.SetActive(true);
		bag_GO.SetActive(b_map_tuto);
		action_time_GO.SetActive(false);
	}

    #endregion

    #region ALTERATE STATES

    /// <summary>
    /// Keeps one slot per key, so repeated calls do nothing. A clone of the hidden template is
    /// activated, labelled from the lowercase key and given an icon by substring match.
    /// </summary>
    public void ShowAlterateState(string key) {
		if (getStateSlot(key) == null)
		{
			GameObject newSlot = Instantiate(alterateState_slot_ref);
			newSlot.SetActive(true);
			newSlot.transform.SetParent(alterate_states_parent);
			newSlot.GetComponent<StateSlot>().key = key;
			newSlot.GetComponent<StateSlot>().state_name.text = Language.Get(key.ToLower(), "General");
			newSlot.GetComponent<StateSlot>().icon.sprite = getStateIcon(key);

			state_slots.Add(newSlot.GetComponent<StateSlot>());
		}
	}

	/// <summary>
	/// An unknown key is ignored. The slot leaves the list at once, so getStateSlot no longer finds
	/// it even before Unity destroys the object at the end of the frame.
	/// </summary>
	public void HideAlterateState(string key) {
		StateSlot ss = getStateSlot(key);
		if (ss == null) return;
		Destroy(ss.gameObject);
		state_slots.Remove(ss);
	}

	StateSlot getStateSlot(string key) {
		for (int i = 0; i < state_slots.Count; i++) {
			if (state_slots[i].key == key) {
				return state_slots[i];
			}
		}
		return null;
	}
    #endregion

    #region ADS

	public void showAd()
    {
		MainActivity.getInstance().ShowRewardedAd();
	}

    #endregion

    #region CLEAN BUTTON
	/// <summary>
	/// The texts are localized again each time the panel opens.
	/// </summary>
	public void ShowConfirmation()
    {
		confirmation_panel.SetActive(true);
		confirmation_text.text =Language.Get("confirmation","General") ;
		confirmation_yes.text = Language.Get("yes", "General").ToUpper();
		confirmation_no.text = Language.Get("no", "General").ToUpper();
	}

	public void HideConfirmation()
	{
		confirmation_panel.SetActive(false);
	}

	/// <summary>
	/// Plays the device sound, sends the teleport message, teleports the scenario with the
	/// arguments 56 and false, and then closes the confirmation panel.
	/// </summary>
	public void ConfirmTeleport()
    {
		SoundManagerActivity.getInstance().PlaySound(SoundManagerActivity.explorer_device,0f,false,.4f);
		MainActivity.getInstance().TypeTextMessage(Language.Get("teleport", "Mun_dialog"), 0, 0);
		MainActivity.getInstance().scenario_manager.Teleport(56,false);
		HideConfirmation();
	}

	#endregion
}
