/*
 * Fills and sizes a panel for picking a structure to build. show() walks eight structure slots,
 * shows only the buttons whose craft recipe passes the check, and fills each with up to two
 * material costs from the builds manager. A cost is tinted red and its button disabled when the
 * inventory holds fewer items than it needs. Picking a slot hands the structure to the main GUI
 * and the scenario manager, then hides the panel.
 */
using UnityEngine;
using UnityEngine.UI;

public class StructuresGUI : Gui
{

    public MainGUI Main_GUI;
    public ScenarioManager scenario_manager;

    public Text[] structures_names;
    public Text title;
    public Text wood_cnt;
    public Text stone_cnt;
    public Text shop;

    public Text[] materials1;
    public Text[] materials2;

    Color32 enabled_color = new Color32(255, 255, 255, 255);
    Color32 disabled_color = new Color32(255, 100, 100, 255);

    public Button[] struct_buttons;

    public RectTransform background;

    public GameObject tuto_arrow;

    public void show()
    {
        base.show();

        // If the "stairs_tuto" preference reads "1", this panel's own tutorial arrow is turned
        // off; otherwise the main GUI's arrow is hidden instead.
        if (AppPlayerPrefs.getValue("stairs_tuto", AppPlayerPrefs.PARAM_TYPE.INT) == "1")
        {
            tuto_arrow.SetActive(false);
        }
        else
        {
            Main_GUI.hideTutoArrow();
        }

        LocalizateTexts();

        wood_cnt.text = ItemsActivity.getInstance().getInventoryNumObject("WOOD").ToString();
        stone_cnt.text = ItemsActivity.getInstance().getInventoryNumObject("STONE").ToString();

        int structures_allowed = 0;
        // comprobar los items de construccion que tenemos disponibles
        for (int i = 0; i < 8; i++)
        {
            if (MainActivity.getInstance().checkCraftRecipe(((Params.Structure)i).ToString()))
            {
                struct_buttons[i].gameObject.SetActive(true);
                structures_allowed++;

                Build b = MainActivity.getInstance().builds_manager.builds[i];

                materials1[i].text = b.materials[0].number.ToString();
                (materials1[i].transform.parent).GetComponent<Image>().sprite = MainActivity.getInstance().Main_GUI.getItemIcon(b.materials[0].key);

                //si tiene material 1
                struct_buttons[i].interactable = true;
                // The button is reset to interactable above, and each material check can only
                // switch it off. A shortfall in either material is therefore enough to block the
                // build.
                if (b.materials[0].number > ItemsActivity.getInstance().getInventoryNumObject(b.materials[0].key))
                {
                    materials1[i].color = disabled_color;
                    struct_buttons[i].interactable = false;
                }
                else
                {
                    materials1[i].color = enabled_color;
                }
                // Only the first two materials of a build are shown and checked. With a single
                // material, the second cost box is hidden.
                if (b.materials.Count > 1)
                {
                    materials2[i].text = b.materials[1].number.ToString();
                    (materials2[i].transform.parent).GetComponent<Image>().sprite = MainActivity.getInstance().Main_GUI.getItemIcon(b.materials[1].key);

                    materials2[i].transform.parent.gameObject.SetActive(true); //activamos el segundo material
                    if (b.materials[1].number > ItemsActivity.getInstance().getInventoryNumObject(b.materials[1].key))
                    {
                        materials2[i].color = disabled_color;
                        struct_buttons[i].interactable = false;
                    }
                    else
                    {
                        materials2[i].color = enabled_color;
                    }
                }
                else
                {
                    materials2[i].transform.parent.gameObject.SetActive(false);
                }
            }
            else //si no me lo puedo construir esta la caja desactivada
            {
                struct_buttons[i].gameObject.SetActive(false);
            }
        }

        //redimensionamos panel de estructuras
        int width = 650;
        int height = 445;
        // Only the width shrinks per missing slot, by 120 each. Two allowed gives 650 - 2*120 =
        // 410 by 270, and five or more keep 650 by 445. Zero allowed still yields 170 by 270.
        if (structures_allowed <= 4)
        {
            height = 270;
            width -= (4 - structures_allowed) * 120;
        }
        background.sizeDelta = new Vector2(width, height);
    }

    public void hide()
    {
        base.hide();
    }

    void Awake()
    {
        // The panel starts hidden, so it appears only after show() has filled it.
        base.hide();
    }

    void Start()
    {

    }

    public void selectStructure(int id_structure)
    {
        // The same id is cast for both calls. The main GUI and the scenario manager switch into
        // structure mode before the panel closes.
        Main_GUI.selectStructure((Params.Structure)id_structure);
        scenario_manager.enableStructureMode((Params.Structure)id_structure);
        hide();
    }

    public void LocalizateTexts()
    {
        title.text = Language.Get("structures", "Items").ToUpper();
        // These indices must follow the Params.Structure order used in show(), so each name sits
        // on its matching button.
        structures_names[0].text = Language.Get("wood_bridge", "Items");
        structures_names[1].text = Language.Get("wood_stairs", "Items");
        structures_names[2].text = Language.Get("stone_bridge", "Items");
        structures_names[3].text = Language.Get("stone_stairs", "Items");
        structures_names[4].text = Language.Get("campfire", "Items");
        structures_names[5].text = Language.Get("well", "Items");
        structures_names[6].text = Language.Get("table", "Items");
        structures_names[7].text = Language.Get("fence", "Items");

        shop.text = Language.Get("shop", "General").ToUpper();
    }

}
