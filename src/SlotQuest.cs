/*
 * One accepted quest in the quest book: QuestGUI clones the template slot and fills these parts,
 * and keeps the quest's cells and id on it.
 */
using UnityEngine;
using UnityEngine.UI;

public class SlotQuest : MonoBehaviour {

	public Text quest_description;
	public Text map_btn_text;
	public Text detal_btn_text;

	public Image character_icon;
	public Image item_icon;

	public int id_cell;
	public int id_cell_dest;
	public int id_quest;
}
