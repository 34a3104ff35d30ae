/*
 * Fills the quest detail panel from a Quest: a localized title, description and map label, the
 * quest giver's portrait and name, and up to three required-item slots with a check mark on each
 * one already met. showQuest picks the slot contents by quest type and stores the destination
 * cell, which showMap later passes to the map in quest mode.
 */
using UnityEngine;
using UnityEngine.UI;

public class QuestDetailGUI : Gui 
{
	public Text title, quest_description, map_text, character_name;
	public GameObject[] item_slots;
	public GameObject[] item_checks;
	public Image[] item_icons;
	public Text[] item_names, item_quantities;
	public Image ANK_icon;
	public int current_id_cell_dest;
	
	public void show()
	{
		base.show ();
	}
	
	/// <summary>
	/// Closing plays the click sound, while Awake calls base.hide directly so the panel starts
	/// hidden without a sound.
	/// </summary>
	public void hide()
	{
		base.hide ();
		SoundManagerActivity.getInstance().PlaySound(SoundManagerActivity.click, 0.0f, false, 1f);
	}
	
	void Awake()
	{
		base.hide ();
	}
	
	void Start () 
	{	
		
	}
	
	public void showQuest( Quest quest, bool b_title = true)
	{
		show ();
		this.current_id_cell_dest = quest.id_cell_dest;
		if ( b_title )
		{
			title.text = Language.Get ("new_quest", "General");
		}
		else
		{
			title.text = string.Empty;
		}
		map_text.text = Language.Get ("map", "General").ToUpper();
		// The key joins the origin cell and the quest id: origin 12 and quest 3 read
		// "quest12_3_descrip".
		quest_description.text = Language.Get ("quest"+quest.id_cell_orig+"_"+quest.id_quest+"_descrip", "Quest");
		if ( quest.id_character != 0 ) 
		{
			// id_character counts from one, while the sprite array and the name lookup count from
			// zero; 0 means no character.
			ANK_icon.sprite = MainActivity.getInstance().Main_GUI.completeANK_sprites[quest.id_character-1];
			character_name.text = MainActivity.getInstance().getANKName(quest.id_character-1);
		}
		else
		{
			ANK_icon.gameObject.SetActive(false);
			character_name.transform.parent.gameObject.SetActive(false);
		}
		// Clears all three slots and checks first, so nothing from an earlier quest stays visible.
		item_slots[0].SetActive ( false );
		item_slots[1].SetActive ( false );
		item_slots[2].SetActive ( false );
		item_checks[0].SetActive ( false );
		item_checks[1].SetActive ( false );
		item_checks[2].SetActive ( false );

		if ( quest.quest_type == Quest.Type.BUILD )
		{
			item_icons[0].sprite = MainActivity.getInstance().Main_GUI.getStructureIcon ( quest.structure.ToString() );
			item_names[0].text = Language.Get ( quest.structure.ToString().ToLower(), "Items");
			item_quantities[0].text = quest.condition_cnt.ToString();
			item_slots[0].SetActive ( true );
			// The check appears only when the saved count for the quest's origin cell reads
			// exactly "0".
			if ( AppPlayerPrefs.getValue("current_quest_"+quest.id_cell_orig+"_count", AppPlayerPrefs.PARAM_TYPE.INT ) == "0" )
			{
				item_checks[0].SetActive ( true );
			}
		}
		else if ( quest.quest_type == Quest.Type.MAKE )
		{
			// The icon name is the tool plus the level after the saved one, so saved level 1 gives
			// "-2". From level 2 on, the next line pins it to "-3".
			item_icons[0].sprite = MainActivity.getInstance().Main_GUI.getToolIcon ( quest.tool.ToString() +"-"+(int.Parse(AppPlayerPrefs.getValue(quest.tool.ToString() + "_LV", AppPlayerPrefs.PARAM_TYPE.INT))+1));
			if (int.Parse(AppPlayerPrefs.getValue(quest.tool.ToString() + "_LV", AppPlayerPrefs.PARAM_TYPE.INT))+1 >= 3)
			{
				item_icons[0].sprite = MainActivity.getInstance().Main_GUI.getToolIcon ( quest.tool.ToString() +"-3");
			}
			item_names[0].text = Language.Get ( quest.tool.ToString().ToLower(), "Items");
			item_quantities[0].text = quest.condition_cnt.ToString();
			item_slots[0].SetActive ( true );
			if ( AppPlayerPrefs.getValue("current_quest_"+quest.id_cell_orig+"_count", AppPlayerPrefs.PARAM_TYPE.INT ) == "0" )
			{
				item_checks[0].SetActive ( true );
			}
		}
		else if ( quest.quest_type == Quest.Type.GIVE_OBJECT && quest.pre_objects.Count > 0)
		{
			// The slot index follows the object index, so item_slots, item_checks, item_icons,
			// item_names and item_quantities each need an entry for every required object.
			for ( int i = 0; i < quest.pre_objects.Count; i++ )
			{
				item_icons[i].sprite = MainActivity.getInstance().Main_GUI.getItemIcon ( quest.pre_objects[i].key );
				item_names[i].text = Language.Get ( quest.pre_objects[i].key.ToLower(), "Items");
				item_quantities[i].text = quest.pre_objects[i].number.ToString();
				item_slots[i].SetActive ( true );
				// The check shows once the inventory holds at least the required number: 5 of 4
				// counts, 3 of 4 does not.
				if ( ItemsActivity.getInstance().getInventoryNumObject( quest.pre_objects[i].key ) >= quest.pre_objects[i].number )
				{
					item_checks[i].SetActive ( true );
				}
			}
		}
		else if ( quest.quest_type == Quest.Type.GET_OBJECT && quest.quest_objects.Count > 0 )
		{
			for ( int i = 0; i < quest.quest_objects.Count; i++ )
			{
				item_icons[i].sprite = MainActivity.getInstance().Main_GUI.getItemIcon ( quest.quest_objects[i].key );
				item_names[i].text = Language.Get ( quest.quest_objects[i].key.ToLower(), "Items");
				item_quantities[i].text = quest.quest_objects[i].number.ToString();
				item_slots[i].SetActive ( true );
				if ( ItemsActivity.getInstance().getInventoryNumObject( quest.quest_objects[i].key ) >= quest.quest_objects[i].number )
				{
					item_checks[i].SetActive ( true );
				}
			}
		}
		else if ( quest.quest_type == Quest.Type.PLANT )
		{
			item_icons[0].sprite = MainActivity.getInstance().Main_GUI.getItemIcon ( quest.harvest_type.ToString() );
			item_names[0].text = Language.Get ( quest.harvest_type.ToString().ToLower(), "Items");
			item_quantities[0].text = quest.condition_cnt.ToString();
			item_slots[0].SetActive ( true );
			if ( AppPlayerPrefs.getValue("current_quest_"+quest.id_cell_orig+"_count", AppPlayerPrefs.PARAM_TYPE.INT ) == "0" )
			{
				item_checks[0].SetActive ( true );
			}
		}
		else if ( quest.aux_icon != string.Empty )
		{
			// Other quest types show only the aux icon and hide the name and the quantity's
			// parent.
			item_icons[0].sprite = MainActivity.getInstance().Main_GUI.getItemIcon ( quest.aux_icon );
			item_names[0].gameObject.SetActive(false);
			item_quantities[0].transform.parent.gameObject.SetActive(false);
			item_slots[0].SetActive ( true );
		}
	}
	
	public void showMap()
	{
		// Uses the cell stored by the last showQuest call.
		MainActivity.getInstance().Map_GUI.ShowMap( MapGUI.Mode.QUEST, current_id_cell_dest );
	}
}
