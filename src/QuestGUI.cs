/*
 * Builds the quest book list and shows the tutorial hint only on the first open. show() plays a
 * sound, shows or hides the hint based on a stored flag, rebuilds the slots through LoadQuests,
 * scrolls back to the top and requests an ad. LoadQuests throws away the previous slots and clones
 * a template slot for each accepted quest. It fills in each slot's text, portrait and goal icon,
 * then resizes the content panel to fit all slots. Awake hides the screen at startup so it appears
 * only through show().
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
public class QuestGUI : Gui {
	public Text title;
	public Text tuto_text;
	public Transform quest_content;
	public GameObject slot_quest_ref;
	public List<GameObject> quests_slots= new List<GameObject>();
	public GameObject tuto;

	public QuestGUI(){}

	public void show(){
		base.show();
		SoundManagerActivity.getInstance ().PlaySound (SoundManagerActivity.book, 0,false,0.2f);
		// The flag is kept as an int pref but compared as the string "0"; recording "1" makes
		// every later open take the else branch and hide the hint.
		if (AppPlayerPrefs.getValue ("quest_tuto2", AppPlayerPrefs.PARAM_TYPE.INT) == "0") {
			AppPlayerPrefs.recordValue("quest_tuto2", "1", AppPlayerPrefs.PARAM_TYPE.INT);
			tuto_text.text = Language.Get ("quest_tuto", "Actions");
		} else {
			tuto.SetActive (false);
		}
		MainActivity.getInstance ().Main_GUI.hideTutoArrow ();
		title.text= Language.Get("quest","General").ToUpper();
		LoadQuests ();
		// Zeroing the anchored position returns the list to its top on every open.
		quest_content.GetComponent<RectTransform> ().anchoredPosition = new Vector2 (0, 0);
		Purchaser.loadAd (0);
	}

	public void hide(){
		base.hide();
		SoundManagerActivity.getInstance ().PlaySound (SoundManagerActivity.click, 0,false,1f);
	}

	void Awake () {
		base.hide();
	}

	// Use this for initialization
	void Start () {
		
	}

	private void LoadQuests(){
		// Destroying and clearing the old slots first stops repeated opens from stacking duplicate
		// rows.
		for (int i = 0; i < quests_slots.Count; i++) {
			Destroy (quests_slots [i]);
		}
		quests_slots.Clear ();
		for (int i = 0; i < QuestActivity.getInstance ().accepted_quests.Count; i++) {
			GameObject slot_quest = Instantiate (slot_quest_ref);
			// SetParent keeps the world transform by default, so the scale is reset to 1 to keep
			// each clone at the template's size.
			slot_quest.transform.SetParent (quest_content);
			slot_quest.transform.localScale = new Vector3 (1, 1, 1);
			slot_quest.SetActive (true);
			Quest quest = QuestActivity.getInstance ().accepted_quests [i];
			slot_quest.GetComponent<SlotQuest>().quest_description.text = Language.Get("quest"+quest.id_cell_orig+"_"+quest.id_quest+"_descrip","Quest");
			slot_quest.GetComponent<SlotQuest> ().id_cell_dest = quest.id_cell_dest;
			slot_quest.GetComponent<SlotQuest> ().id_cell = quest.id_cell_orig;
			slot_quest.GetComponent<SlotQuest> ().id_quest = quest.id_quest;
			// Character 0 uses the first MUN sprite; any other id n uses ANK_sprites[n-1], so id 3
			// picks index 2.
			if(quest.id_character==0){
				slot_quest.GetComponent<SlotQuest> ().character_icon.sprite = MainActivity.getInstance ().Main_GUI.MUN_sprites [0];
			}else{
				slot_quest.GetComponent<SlotQuest> ().character_icon.sprite = MainActivity.getInstance ().Main_GUI.ANK_sprites [quest.id_character-1];
			}
			slot_quest.GetComponent<SlotQuest>().map_btn_text.text = Language.Get("map","General").ToUpper();
			slot_quest.GetComponent<SlotQuest>().detal_btn_text.text = Language.Get("details","General").ToUpper();
			// The first matching branch sets the goal icon, checked in this order: build, make,
			// quest objects, given objects, plant, then aux_icon.
			if (quest.quest_type == Quest.Type.BUILD) {
				slot_quest.GetComponent<SlotQuest> ().item_icon.sprite =
					MainActivity.getInstance ().Main_GUI.getStructureIcon (quest.structure.ToString());
			}else if (quest.quest_type == Quest.Type.MAKE) {
				// The icon name is the tool name, "-", then the saved level plus one, so a saved
				// level of 2 looks up "-3".
				slot_quest.GetComponent<SlotQuest> ().item_icon.sprite =
					MainActivity.getInstance ().Main_GUI.getToolIcon (quest.tool.ToString() + "-"+(int.Parse( AppPlayerPrefs.getValue(quest.tool.ToString()+"_LV", AppPlayerPrefs.PARAM_TYPE.INT))+1));
				// If no sprite exists for the next level, the current level's icon is used
				// instead.
				if (slot_quest.GetComponent<SlotQuest> ().item_icon.sprite == null) {
					slot_quest.GetComponent<SlotQuest> ().item_icon.sprite =
						MainActivity.getInstance ().Main_GUI.getToolIcon (quest.tool.ToString() + "-"+(int.Parse( AppPlayerPrefs.getValue(quest.tool.ToString()+"_LV", AppPlayerPrefs.PARAM_TYPE.INT))).ToString());
				}
			}else if (quest.quest_objects.Count > 0) {
				slot_quest.GetComponent<SlotQuest> ().item_icon.sprite =
					MainActivity.getInstance ().Main_GUI.getItemIcon (quest.quest_objects [0].key);
			}else if (quest.quest_type == Quest.Type.GIVE_OBJECT && quest.pre_objects.Count > 0) {
				slot_quest.GetComponent<SlotQuest> ().item_icon.sprite =
					MainActivity.getInstance ().Main_GUI.getItemIcon (quest.pre_objects [0].key);
			}else if (quest.quest_type == Quest.Type.GET_OBJECT && quest.quest_objects.Count > 0) {
				slot_quest.GetComponent<SlotQuest> ().item_icon.sprite =
					MainActivity.getInstance ().Main_GUI.getItemIcon (quest.quest_objects[0].key);
			}else if (quest.quest_type == Quest.Type.PLANT) {
				slot_quest.GetComponent<SlotQuest> ().item_icon.sprite =
					MainActivity.getInstance ().Main_GUI.getHarvestIcon (quest.harvest_type.ToString());
			}else if (quest.aux_icon!=String.Empty) {
				slot_quest.GetComponent<SlotQuest> ().item_icon.sprite =
					MainActivity.getInstance ().Main_GUI.getItemIcon (quest.aux_icon);
			}else{
				// With no icon, the icon's grandparent container is hidden and the description is
				// widened to 600x130 to fill the space.
				slot_quest.GetComponent<SlotQuest> ().item_icon.transform.parent.parent.gameObject.SetActive(false);
				slot_quest.GetComponent<SlotQuest> ().quest_description.GetComponent<RectTransform> ().sizeDelta = new Vector2 (600, 130);
			}
			quests_slots.Add (slot_quest);
		}
		// Each slot takes 180 units of height, so four quests make the panel 800x720.
		quest_content.GetComponent<RectTransform> ().sizeDelta = new Vector2 (800, 180 * QuestActivity.getInstance ().accepted_quests.Count);
	}
}
