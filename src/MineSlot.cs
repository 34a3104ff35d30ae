/*
 * One mine board tile: hideSlot clears an extracted tile, and Click starts extraction of this
 * tile's id and closes the board, ignoring clicks within a second of opening.
 */
using UnityEngine;

using UnityEngine.UI;

public class MineSlot : MonoBehaviour {

    public Image content_icon; //material

    public Image ground;

    public GameObject hide, border;

    public Text count;

    public MineGUI Mine_GUI;

    public int id;

    public void hideSlot()  //The hide effect from a Minesweeper game
    {
        ground.gameObject.SetActive(false);
        hide.SetActive(false);
        content_icon.transform.parent.gameObject.SetActive(false);
        border.SetActive(false);
    }

    public void Click()
    {
        if (Time.time - Mine_GUI.show_time < 1)
        {
            return;
        }

        Mine_GUI.IniExtraction(id);

        Mine_GUI.hide();
    }
}
