/*
 * One accepted quest in the quest book: QuestGUI clones the template slot and fills these parts,
 * and keeps the quest's cells and id on it. Its MAP button shows the quest's destination on the
 * map; its DETAILS button opens the quest's card.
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

	public void showMap() {
		MainActivity.getInstance().Map_GUI.ShowMap(MapGUI.Mode.QUEST, id_cell_dest);
	}

	public void showDetails() {
		MainActivity.getInstance().QuestDetail_GUI.showQuest(QuestActivity.getInstance().quests[id_cell][id_quest], false);
	}
}
